using System.Net;

namespace CYLATRO.Wawi.UsageData.Contracts.Model
{
    /// <summary>
    /// Antwort des Nutzungsdaten-Servers
    /// </summary>
    public class ResponseUsageData
    {
        /// <summary>
        /// Wahr, wenn der Server die Daten angenommen hat
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// Fehlermeldung einer ungültigen Antwort
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Statuscode des Servers
        /// </summary>
        public HttpStatusCode StatusCode { get; set; }
    }
}
