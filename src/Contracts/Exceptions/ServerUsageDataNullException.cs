using System;

namespace CYLATRO.Wawi.UsageData.Contracts.Exceptions
{
    /// <summary>
    /// Der Nutzungsdaten-Server hat keine Response geliefert
    /// </summary>
    public class ServerUsageDataNullException : Exception
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public ServerUsageDataNullException(string message) : base(message)
        {
        }
    }
}
