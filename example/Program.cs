// The start: does the host's part for the module and reads one command a line from standard input.
using CYLATRO.Infrastructure.Ioc;
using CYLATRO.Wawi.License.Domain;
using CYLATRO.Wawi.UsageData.Contracts;
using CYLATRO.Wawi.UsageData.Domain;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CYLATRO.Wawi.UsageData.Example
{
    public static class Program
    {
        public static async Task Main()
        {
            // NLog is configured before anything else, and ForLogger() without a name matches
            // every logger, so any logging done while the module starts or runs goes to the
            // console.
            LogManager.Setup().LoadConfiguration(builder => builder.ForLogger().WriteToConsole());
            var registrar = new TypeRegistrar();
            var module = new UsageDataModule(registrar);
            module.Initialize();
            // The service is resolved only after Initialize, so that the registrations made there
            // are in the container; TypeRegistrar drops its built provider on every new
            // registration and rebuilds it here.
            var service = registrar.Resolve<IUsageService>();

            string line;
            // ReadLine gives null at the end of input, such as the end of a piped file, which ends
            // the loop and shuts the module down.
            while ((line = Console.ReadLine()) != null)
            {
                // Runs of spaces give no empty words, so "send   " becomes ["send"], and a blank
                // line becomes an empty array that is skipped.
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }

                // Any exception a command throws has its message printed, and the loop goes on;
                // "ok" is printed only after a command succeeds.
                try
                {
                    await RunAsync(service, words);
                    Console.WriteLine("ok");
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
            module.Shutdown();
        }

        private static async Task RunAsync(IUsageService service, string[] words)
        {
            // Example: "connector shopware shop.test Feature=Export" gives ShopType "shopware",
            // Domain "shop.test" and one parameter Feature=Export; a connector line with fewer
            // than three words throws IndexOutOfRangeException, which Main prints.
            switch (words[0])
            {
                case "license":
                    service.AddUsage(new UsageDataLicense(new LicenseInfoWawi(), Parameters(words.Skip(1))));
                    break;
                case "connector":
                    service.AddUsage(new UsageDataLicense(new LicenseInfoConnector { ShopType = words[1], Domain = words[2] }, Parameters(words.Skip(3))));
                    break;
                case "send":
                    await service.SendAsync();
                    break;
                case "send-if-necessary":
                    await service.SendIfNecessaryAsync();
                    break;
                default:
                    throw new ArgumentException($"Unbekannter Befehl: {words[0]}");
            }
        }

        /// <summary>
        /// Each word is split at its first '=' only, so "a=b=c" gives key "a" and value "b=c"; a
        /// word without '=' has no pair[1] and throws; values stay strings.
        /// </summary>
        private static UsageParameter[] Parameters(IEnumerable<string> words) =>
            words.Select(word => word.Split('=', 2)).Select(pair => new UsageParameter(pair[0], pair[1])).ToArray();
    }
}
