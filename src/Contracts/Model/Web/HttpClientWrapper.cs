using System.Net.Http;
using System.Threading.Tasks;

namespace CYLATRO.Wawi.UsageData.Contracts.Model.Web
{
    /// <summary>
    /// Klasse zum Implementieren von <see cref="IHttpClient"/> über <see cref="HttpClient"/>
    /// </summary>
    public class HttpClientWrapper : IHttpClient
    {
        private readonly HttpClient _client;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public HttpClientWrapper(HttpClient client) => _client = client;

        /// <inheritdoc cref="IHttpClient"/>
        public Task<HttpResponseMessage> SendAsync(HttpContent content) => _client.PostAsync(_client.BaseAddress, content);
    }
}
