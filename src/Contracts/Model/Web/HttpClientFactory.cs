using System;
using System.Net.Http;

namespace CYLATRO.Wawi.UsageData.Contracts.Model.Web
{
    /// <summary>
    /// Klasse zum Implementieren von <see cref="IHttpClientFactory"/>
    /// </summary>
    public class HttpClientFactory : IHttpClientFactory
    {
        /// <inheritdoc cref="IHttpClientFactory"/>
        public IHttpClient Create(string baseAddress, HttpMessageHandler handler)
        {
            // The setting USAGEDATA_SERVER replaces the given address.
            var address = Environment.GetEnvironmentVariable("USAGEDATA_SERVER") ?? baseAddress;
            var client = handler == null ? new HttpClient() : new HttpClient(handler);
            client.BaseAddress = new Uri(address);
            return new HttpClientWrapper(client);
        }
    }
}
