using System;

namespace CYLATRO.Wawi.UsageData.Contracts.Exceptions
{
    /// <summary>
    /// Der Nutzungsdaten-Server hat die Daten nicht angenommen
    /// </summary>
    public class ServerUsageDataWebException : Exception
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public ServerUsageDataWebException(string message) : base(message)
        {
        }
    }
}
