// Stand-in for the Wawi's assemblies cylatroDatabase (the installed version) and cylatroTools
// (the machine check), read from this machine and the settings WAWI_SEED and WAWI_VERSION.
using System;
using System.Reflection;

namespace cylatroDatabase
{
    /// <summary>
    /// Seed und Version der installierten Wawi
    /// </summary>
    public static class WawiVersion
    {
        public static string WawiSeed => Environment.GetEnvironmentVariable("WAWI_SEED");

        /// <summary>
        /// WAWI_VERSION, sonst die Version des Host-Programms.
        /// </summary>
        public static Version Version => Environment.GetEnvironmentVariable("WAWI_VERSION") is string version
            ? Version.Parse(version)
            : Assembly.GetEntryAssembly().GetName().Version;
    }
}

namespace cylatroTools
{
    /// <summary>
    /// Angaben zur Maschine
    /// </summary>
    public static class EnvironmentHelper
    {
        /// <summary>
        /// Wahr nur in der Benutzerdomäne CYLATRO.
        /// </summary>
        public static bool IsCYLATROMachine => string.Equals(Environment.UserDomainName, "CYLATRO", StringComparison.OrdinalIgnoreCase);
    }
}
