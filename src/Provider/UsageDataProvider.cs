/*
 * Sends stored usage records to a fixed statistics endpoint and reports the outcome as a
 * ResponseUsageData. SendUsageDataAsnyc builds a JSON body of all record contents plus an
 * HMAC-SHA256 signature and posts it through a client from the injected IHttpClientFactory. The
 * response is marked valid only when the server answers Created. Apart from a null argument, every
 * failure on this path, including a status other than Created, ends as a response with IsValid
 * false and the exception message, not as a thrown exception.
 */
using CYLATRO.Wawi.UsageData.Contracts.Exceptions;
using CYLATRO.Wawi.UsageData.Contracts.Model;
using CYLATRO.Wawi.UsageData.Contracts.Model.Web;
using CYLATRO.Wawi.UsageData.Contracts.Provider;
using CYLATRO.Wawi.UsageData.Domain;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace CYLATRO.Wawi.UsageData.Provider
{
    /// <summary>
    /// Klasse zum Implementieren des <c>UsageDataProvider</c>
    /// </summary>
    public class UsageDataProvider : IUsageDataProvider
    {
        private readonly IHttpClientFactory _clientFactory;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="clientFactory">Instanz der Implementierung von <c>IHttpClientFactory</c>, <see cref="IHttpClientFactory"/></param>
        public UsageDataProvider(IHttpClientFactory clientFactory) => _clientFactory = clientFactory;

        /// <inheritdoc cref="IUsageDataProvider"/>
        public async Task<ResponseUsageData> SendUsageDataAsnyc(IEnumerable<UsageDataBaseInternal> usageData)
        {
            if (usageData == null)
            {
                throw new ArgumentNullException(nameof(usageData));
            }

            try
            {
                var response = await RequestAsync(usageData);
                ValidateResponse(response);
                return response;
            }
            catch (Exception e)
            {
                // UsageService logs this message and keeps the records for a later send.
                return new ResponseUsageData
                {
                    IsValid = false,
                    Message = e.Message
                };
            }
        }

       

        private async Task<ResponseUsageData> RequestAsync(IEnumerable<UsageDataBaseInternal> usageData)
        {
            var response = new ResponseUsageData();
            IHttpClient client = _clientFactory.Create("https://stats.usage.example/",null);
            // The sequence is materialized once, so the body and its signature cover the same
            // records.
            var requestContent = CreateStringContent(usageData.ToList());
            try
            {
                using (var responseMessage = await client.SendAsync(requestContent))
                {
                    response.StatusCode = responseMessage.StatusCode;
                }
            }
            catch (WebException w)
            {
                // Only protocol errors carry a server response whose status can be read; other web
                // exceptions leave StatusCode at its initial value.
                if (w.Status == WebExceptionStatus.ProtocolError)
                {
                    response.StatusCode = ((HttpWebResponse)w.Response).StatusCode;
                }
            }
            catch (Exception)
            {
                // Any other failure is recorded as SeeOther, which is not Created, so
                // ValidateResponse turns it into an invalid result.
                response.StatusCode = HttpStatusCode.SeeOther;
            }
            return response;
        }

        internal static StringContent CreateStringContent(List<UsageDataBaseInternal> usageData)
        {
            string signature = CreateSignature(usageData);
            // The body has two properties: content, the array of record contents, and hash, the
            // signature of that array.
            var content = JsonConvert.SerializeObject(new { content = usageData.Select(x => x.Content), hash=signature });
            return new StringContent(content, Encoding.UTF8, "application/json");
        }

        internal static string CreateSignature(List<UsageDataBaseInternal> usageData)
        {
            // The signature covers only the serialized content sequence and not the hash property,
            // which is why it can be computed before the body exists.
            var content = JsonConvert.SerializeObject(usageData.Select(x => x.Content));
            // The HMAC key is a fixed ASCII string embedded in the code.
            byte[] secretKey = Encoding.ASCII.GetBytes("<USAGE_DATA_HMAC_KEY>");
            byte[] data = Encoding.UTF8.GetBytes(content);
            using (var hashAlgorithm = new HMACSHA256(secretKey))
            {
                var hashValue = hashAlgorithm.ComputeHash(data);
                return Convert.ToBase64String(hashValue);
            }
        }

        /// <summary>
        /// Diese Methode überprüft den Rückgabewert des Servers auf Gültigkeit zur Fehlerbehandlung.
        /// </summary>
        private static void ValidateResponse(ResponseUsageData response)
        {
            if (response == null)
            {
                throw new ServerUsageDataNullException("Keine Response vom Nutzungsdaten-Server.");
            }

            // Only 201 Created counts as success; any other code, including 200 OK, throws here
            // and is turned into an invalid response by SendUsageDataAsnyc.
            if (response.StatusCode != HttpStatusCode.Created)
            {
                throw new ServerUsageDataWebException($"Nutzungsdaten-Server meldet:{response.StatusCode.ToString()}");
            }

            response.IsValid = true;
        }
    }
}
