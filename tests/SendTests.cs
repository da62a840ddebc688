/*
 * Tests sending against a local StatisticsServer. For each test, the constructor creates a fresh
 * database and starts the server on a free loopback port. It points USAGEDATA_SERVER there, which
 * HttpClientFactory prefers over the given address, and then resolves the service through the
 * module. The server writes one line per accepted entry into _received, so counting lines counts
 * the entries that were delivered. Dispose closes the listener after each test.
 */
using CYLATRO.Infrastructure.Ioc;
using CYLATRO.Wawi.License.Domain;
using CYLATRO.Wawi.UsageData.Contracts;
using CYLATRO.Wawi.UsageData.Contracts.Model.Web;
using CYLATRO.Wawi.UsageData.Domain;
using CYLATRO.Wawi.UsageData.Provider;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace CYLATRO.Wawi.UsageData.Tests
{
    public class SendTests : IDisposable
    {
        private readonly StringWriter _received = new StringWriter();

        private readonly StatisticsServer.StatisticsServer _server;

        private readonly IUsageService _service;

        public SendTests()
        {
            TestDatabase.Create();
            var address = FreeAddress();
            _server = new StatisticsServer.StatisticsServer(address, _received);
            // This is set after the server is listening. HttpClientFactory reads it on each
            // Create, so a test can point it elsewhere later.
            Environment.SetEnvironmentVariable("USAGEDATA_SERVER", address);
            var registrar = new TypeRegistrar();
            new UsageDataModule(registrar).Initialize();
            _service = registrar.Resolve<IUsageService>();
        }

        public void Dispose() => _server.Dispose();

        private static string FreeAddress()
        {
            // Port 0 lets the system choose a free port. The listener is stopped at once, so
            // HttpListener can bind the same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return $"http://127.0.0.1:{port}/";
        }

        private static UsageDataLicense Use(string feature, int daysAgo = 0) =>
            new UsageDataLicense(new LicenseInfoWawi(), new[] { new UsageParameter("Feature", feature) }) { UsageDay = DateTime.Today.AddDays(-daysAgo) };

        /// <summary>
        /// WriteLine may end lines with "\r\n". Splitting on '\n' still yields one piece per entry,
        /// and the trailing empty piece is removed. For example, two entries give 2.
        /// </summary>
        private int ReceivedEntries() => _received.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Length;

        [Fact]
        public async Task SendAsync_SendsTheStoredRowsAndDeletesThem()
        {
            _service.AddUsage(Use("Export"));
            _service.AddUsage(Use("Import"));

            await _service.SendAsync();

            Assert.Equal(2, ReceivedEntries());
            Assert.Empty(TestDatabase.Rows());
        }

        [Fact]
        public async Task SendIfNecessaryAsync_LeavesARowOfToday_SendsOnceARowIsThreeDaysOld()
        {
            _service.AddUsage(Use("Export"));
            await _service.SendIfNecessaryAsync();
            // A row of today does not make a send necessary, so nothing arrives and the row stays.
            Assert.Equal(0, ReceivedEntries());
            Assert.Single(TestDatabase.Rows());

            // A row three days old is on another day, so it is a separate row. Once it is added,
            // both rows are sent, which gives 2 entries and an empty table.
            _service.AddUsage(Use("Export", 3));
            await _service.SendIfNecessaryAsync();
            Assert.Equal(2, ReceivedEntries());
            Assert.Empty(TestDatabase.Rows());
        }

        [Fact]
        public async Task GetInstance_RecordsAndSendsThroughTheSameDatabaseAndServer()
        {
            // GetInstance bypasses the registrar, yet it reaches the same database and the server
            // named in USAGEDATA_SERVER.
            var service = UsageService.GetInstance();

            service.AddUsage(Use("Export"));
            Assert.Single(TestDatabase.Rows());
            await service.SendAsync();

            Assert.Equal(1, ReceivedEntries());
            Assert.Empty(TestDatabase.Rows());
        }

        [Fact]
        public async Task ServerUnreachable_KeepsTheRowsAndGivesAnInvalidResponse()
        {
            // This fresh free port has no listener, so the connection fails. SendAsync then
            // returns without throwing and keeps the row.
            Environment.SetEnvironmentVariable("USAGEDATA_SERVER", FreeAddress());
            _service.AddUsage(Use("Export"));

            await _service.SendAsync();
            // Called directly, the provider reports the failure as a response with IsValid false
            // and a message, not as an exception.
            var response = await new UsageDataProvider(new HttpClientFactory()).SendUsageDataAsnyc(new[] { new UsageDataBaseInternal("license-tracking", "Export") });

            Assert.Single(TestDatabase.Rows());
            Assert.False(response.IsValid);
            Assert.NotEmpty(response.Message);
        }

        [Fact]
        public async Task SendUsageDataAsnyc_Null_Throws()
        {
            // A null argument is the one case here that throws instead of returning an invalid
            // response.
            await Assert.ThrowsAsync<ArgumentNullException>(() => new UsageDataProvider(new HttpClientFactory()).SendUsageDataAsnyc(null));
        }
    }
}
