using System.Net.Http;
using System.Threading.Tasks;

namespace CYLATRO.Wawi.UsageData.Contracts.Model.Web
{
    /// <summary>
    /// Http-Client für eine Basisadresse
    /// </summary>
    public interface IHttpClient
    {
        /// <summary>
        /// Sendet den Inhalt per POST an die Basisadresse.
        /// </summary>
        Task<HttpResponseMessage> SendAsync(HttpContent content);
    }
}
