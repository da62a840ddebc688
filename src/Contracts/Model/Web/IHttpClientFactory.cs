using System.Net.Http;

namespace CYLATRO.Wawi.UsageData.Contracts.Model.Web
{
    /// <summary>
    /// Erzeugt Http-Clients für eine Basisadresse
    /// </summary>
    public interface IHttpClientFactory
    {
        /// <summary>
        /// Erzeugt einen Client; ohne Handler wird der Standard-Handler verwendet.
        /// </summary>
        IHttpClient Create(string baseAddress, HttpMessageHandler handler);
    }
}
