/*
 * Tests the recording path through the module as the host uses it. xUnit runs the constructor for
 * each test, so each test gets a fresh TestDatabase, the seed set in WAWI_SEED, and a service
 * resolved from a newly initialized UsageDataModule. The tests check the stored rows and their
 * JSON content. They also cover replacing a row for the same use on the same day, the ids derived
 * from the seed, and the rejection of parameter names that clash with content fields.
 */
using CYLATRO.Infrastructure.Ioc;
using CYLATRO.Wawi.License.Domain;
using CYLATRO.Wawi.UsageData.Contracts;
using CYLATRO.Wawi.UsageData.Domain;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace CYLATRO.Wawi.UsageData.Tests
{
    public class RecordTests
    {
        private readonly IUsageService _service;

        public RecordTests()
        {
            TestDatabase.Create();
            // The seed is set before the service is built; the Theory below overrides it per case.
            Environment.SetEnvironmentVariable("WAWI_SEED", "1.2.34567.89012");
            var registrar = new TypeRegistrar();
            new UsageDataModule(registrar).Initialize();
            _service = registrar.Resolve<IUsageService>();
        }

        private static UsageDataLicense Use(string feature) => new UsageDataLicense(new LicenseInfoWawi(), new[] { new UsageParameter("Feature", feature) });

        [Fact]
        public async Task AddUsage_StoresARowPerUseThroughTheModule()
        {
            _service.AddUsage(new UsageDataLicense(new LicenseInfoConnector { ShopType = "shopware", Domain = "shop.test" }, new[] { new UsageParameter("Feature", "Export") }));
            await _service.AddUsageAsync(new UsageDataLicense(new LicenseInfoWawi()));

            var rows = TestDatabase.Rows();
            Assert.Equal(2, rows.Count);
            var content = JObject.Parse(rows.Single(row => row.Contains("ShopType")));
            // Assert.Equal on sequences also checks order: licence fields first, then parameters,
            // then the common fields.
            Assert.Equal(new[] { "LicenseId", "ShopType", "Domain", "Feature", "Timestamp", "Catalog", "ClientId", "InstallationId", "FullVersion", "Version" },
                content.Properties().Select(property => property.Name));
            // 2 is the value of LicenseApp.Connector in the licence types.
            Assert.Equal(2, (int)content["LicenseId"]);
            Assert.Equal("shop.test", (string)content["Domain"]);
            Assert.Equal("license-tracking", (string)content["Catalog"]);
        }

        [Fact]
        public void AddUsage_SameUseReplacesItsRow_OtherParametersOrDayAddOne()
        {
            _service.AddUsage(Use("Export"));
            _service.AddUsage(Use("Export"));
            Assert.Single(TestDatabase.Rows());

            _service.AddUsage(Use("Import"));
            var yesterday = Use("Export");
            // A day other than today makes a new row, as does the other feature "Import", so there
            // are 3 rows.
            yesterday.UsageDay = DateTime.Today.AddDays(-1);
            _service.AddUsage(yesterday);
            Assert.Equal(3, TestDatabase.Rows().Count);
        }

        [Theory]
        [InlineData("1.2.34567.89012", "123456789012", "1234567890")]
        [InlineData("1.2", "888888888888", "8888888888")]
        public void Content_TakesClientAndInstallationIdFromTheSeed(string seed, string clientId, string installationId)
        {
            Environment.SetEnvironmentVariable("WAWI_SEED", seed);

            var content = (IDictionary<string, object>)Use("Export").Content;

            Assert.Equal(clientId, content["ClientId"]);
            Assert.Equal(installationId, content["InstallationId"]);
        }

        [Fact]
        public void Parameter_NamedLikeAField_Throws()
        {
            // "Catalog" is a field of the content, so a parameter with that name is rejected.
            Assert.Throws<ArgumentException>(() => new UsageDataLicense(new LicenseInfoWawi(), new[] { new UsageParameter("Catalog", "x") }));
        }
    }
}
