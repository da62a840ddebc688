// Stand-in for the Wawi's assembly CYLATRO.Wawi.License: the licence types and the app each one
// belongs to. It holds licence information only; it checks no licence.
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Domain;
using System;

namespace CYLATRO.Wawi.License.Contracts
{
    /// <summary>
    /// Die lizenzierten Anwendungen
    /// </summary>
    public enum LicenseApp
    {
        Wawi = 1,
        Connector = 2
    }
}

namespace CYLATRO.Wawi.License.Domain
{
    /// <summary>
    /// Basis der Lizenzinformationen
    /// </summary>
    public abstract class LicenseInfoBase
    {
    }

    /// <summary>
    /// Lizenz der Wawi selbst
    /// </summary>
    public class LicenseInfoWawi : LicenseInfoBase
    {
    }

    /// <summary>
    /// Lizenz eines Shop-Connectors
    /// </summary>
    public class LicenseInfoConnector : LicenseInfoBase
    {
        public string ShopType { get; set; }

        public string Domain { get; set; }
    }
}

namespace CYLATRO.Wawi.License
{
    /// <summary>
    /// Erweiterungen für Lizenztypen
    /// </summary>
    public static class LicenseTypeExtensions
    {
        /// <summary>
        /// Liefert die Anwendung eines Lizenztyps.
        /// </summary>
        public static LicenseApp GetLicenseApp(this Type licenseType)
        {
            if (licenseType == typeof(LicenseInfoWawi))
            {
                return LicenseApp.Wawi;
            }

            if (licenseType == typeof(LicenseInfoConnector))
            {
                return LicenseApp.Connector;
            }

            throw new ArgumentOutOfRangeException(nameof(licenseType), licenseType, "Unbekannter Lizenztyp");
        }
    }
}
