// Stand-in for the usage-statistics server: takes what UsageDataProvider posts, checks its
// HMAC-SHA256 hash over the "content" part with the provider's key, answers 201 Created and
// prints each entry when it matches, else 400 Bad Request.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace CYLATRO.Wawi.UsageData.StatisticsServer
{
    /// <summary>
    /// Nutzungsdaten-Server auf einer Loopback-Adresse
    /// </summary>
    public class StatisticsServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        private readonly TextWriter _output;

        /// <summary>
        /// Startet den Server auf dem Präfix, etwa http://127.0.0.1:5080/.
        /// </summary>
        public StatisticsServer(string prefix, TextWriter output)
        {
            _output = output;
            _listener.Prefixes.Add(prefix);
            _listener.Start();
            _ = ServeAsync();
        }

        public static void Main(string[] args)
        {
            using (new StatisticsServer(args[0], Console.Out))
            {
                Console.WriteLine($"listening on {args[0]}");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose() => _listener.Close();

        private async Task ServeAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // Closed.
                    return;
                }

                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    context.Response.StatusCode = Accept(await reader.ReadToEndAsync()) ? 201 : 400;
                }
                context.Response.Close();
            }
        }

        private bool Accept(string body)
        {
            try
            {
                using (var document = JsonDocument.Parse(body))
                using (var hmac = new HMACSHA256(Encoding.ASCII.GetBytes("<USAGE_DATA_HMAC_KEY>")))
                {
                    // The hash covers the content array exactly as it was sent.
                    var content = document.RootElement.GetProperty("content");
                    var hash = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(content.GetRawText())));
                    if (hash != document.RootElement.GetProperty("hash").GetString())
                    {
                        return false;
                    }

                    foreach (var entry in content.EnumerateArray())
                    {
                        _output.WriteLine(entry.GetRawText());
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
