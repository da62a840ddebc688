/*
 * Collects usage records in the database and sends them to the usage server. Adding a record
 * computes its key, maps it to a WartungsDatenEntity and stores it in one unit of work. Sending
 * reads the rows dated up to today and posts them through the provider. Those same rows are
 * deleted only when the server accepted them; otherwise they stay for a later attempt.
 * SendIfNecessaryAsync first weighs the age of the oldest row and asks ICalculateUrgency whether
 * to send at all.
 */
using CYLATRO.Database;
using CYLATRO.Database.Entities.Dbo;
using CYLATRO.Wawi.UsageData.BusinessLogic;
using CYLATRO.Wawi.UsageData.Contracts;
using CYLATRO.Wawi.UsageData.Contracts.BusinessLogic;
using CYLATRO.Wawi.UsageData.Contracts.Model.Web;
using CYLATRO.Wawi.UsageData.Contracts.Provider;
using CYLATRO.Wawi.UsageData.Contracts.Repository;
using CYLATRO.Wawi.UsageData.Domain;
using CYLATRO.Wawi.UsageData.Provider;
using CYLATRO.Wawi.UsageData.Repository;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CYLATRO.Wawi.UsageData
{
    /// <summary>
    /// Klasse zum Implementieren eines Services zum Senden von Nutzungsdaten
    /// </summary>
    public class UsageService : IUsageService
    {
        // Loggger-Instanz
        private static readonly Logger Logger = LogManager.GetLogger("UsageService");

        /// <summary>
        /// Matches the fallback day the oldest-day query returns for an empty table.
        /// </summary>
        private static readonly DateTime DefauldDate = new DateTime(1900, 1, 1);

        /// <summary>
        /// Built on first use by GetInstance with concrete dependencies; the public constructor
        /// serves the IoC registration instead.
        /// </summary>
        private static UsageService _instance = null;

        private readonly IDatabaseContext _databaseContext;

        private readonly IUsageDataProvider _usageDataProvider;

        private readonly ICalculateUrgency _calculateUrgency;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="databaseContext">Instanz des <c>databaseContext</c>, <see cref="IDatabaseContext"/></param>
        /// <param name="usageDataProvider">Instanz des <c>UsageDataProvider</c>, <see cref="IUsageDataProvider"/></param>
        /// <param name="calculateUrgency">Instanz der Implementierung von <c>ICalculateUrgency</c>, <see cref="ICalculateUrgency"/></param>
        public UsageService(IDatabaseContext databaseContext, IUsageDataProvider usageDataProvider, ICalculateUrgency calculateUrgency)
        {
            _databaseContext = databaseContext;
            _usageDataProvider = usageDataProvider;
            _calculateUrgency = calculateUrgency;
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        private UsageService()
        {
            _databaseContext = new DatabaseContext(new RepositoryContext(new UsageDataRepository()));
            _usageDataProvider = new UsageDataProvider(new HttpClientFactory());
            _calculateUrgency = new CalculateUrgency();
        }

        /// <inheritdoc cref="IUsageService"/>
        public static UsageService GetInstance()
        {
            // The first call creates the instance; later calls return that same object.
            return _instance ?? (_instance = new UsageService());
        }

        /// <inheritdoc cref="IUsageService"/>
        public async Task AddUsageAsync(UsageDataBase usageData)
        {
            if (usageData == null)
            {
                throw new ArgumentNullException(nameof(usageData));
            }

            // MakeKey must run before mapping, because the mapper reads Key to fill the entity Id;
            // a record whose MakeKey throws is never stored.
            usageData.MakeKey();
            var dbo = UsageDataMapper.Map(usageData);
            await _databaseContext.ExectueAsync(async (context, session) =>
            {
                await context.UsageDataRepository.AddUsageDataAsync(dbo, session);
            });
        }

        /// <inheritdoc cref="IUsageService"/>
        public void AddUsage(UsageDataBase usageData)
        {
            if (usageData == null)
            {
                throw new ArgumentNullException(nameof(usageData));
            }

            // Same order as AddUsageAsync: key first, then mapping, then the write in its own
            // batch.
            usageData.MakeKey();
            var dbo = UsageDataMapper.Map(usageData);
            _databaseContext.Exectue((context, session) => context.UsageDataRepository.AddUsageData(dbo, session));
        }

        /// <inheritdoc cref="IUsageService"/>
        public async Task SendAsync()
        {
            IList<WartungsDatenEntity> usageData = null;
            // The rows are captured by the closure and sent only after the connection is disposed,
            // so no connection stays open during the HTTP call.
            await _databaseContext.ExectueAsync(async (context, session) =>
            {
                usageData = await context.UsageDataRepository.GetUsageDataAsync(session);
            });
            await SendInternalAsync(usageData.ToList());
        }

        /// <inheritdoc cref="IUsageService"/>
        public async Task SendIfNecessaryAsync()
        {
            IList<WartungsDatenEntity> usageData = null;
            await _databaseContext.ExectueAsync(async (context, session) =>
            {
                DateTime day = await context.UsageDataRepository.GetDayOfOldestEntryAsync(session);
                // Nothing happens when the table is empty, which yields the fallback day, or when
                // the oldest row is dated today or later.
                if (day != DefauldDate && day < DateTime.Today)
                {
                    var today = DateTime.Today;
                    // Probability grows with the age of the oldest row. With today as day 10, an
                    // oldest row on day 9 keeps Default. Day 8 gives Doubled, since 8 < 9. Day 7
                    // or earlier gives Full, since 7 < 8.
                    var probability = Probability.Default;

                    // doubled probability
                    if (day.Date < today.AddDays(-1))
                        probability = Probability.Doubled;

                    // normal probability is reached, then send next starttime
                    if (day.Date < today.AddDays(-2))
                        probability = Probability.Full;


                    // sending is necessary
                    if (_calculateUrgency.IsSendNecessary(probability))
                    {
                        // The rows are read in the same unit of work as the age check.
                        usageData = await context.UsageDataRepository.GetUsageDataAsync(session);
                    }
                    else
                    {
                        Logger.Trace("sending is not necessary");
                    }
                }                
            });
            // usageData stays null when no send was needed, so the method returns without
            // contacting the server.
            if (usageData == null)
                return;

            await SendInternalAsync(usageData.ToList());
        }      

        /// <summary>
        /// führt das senden und löschnen aus
        /// </summary>
        private async Task SendInternalAsync(List<WartungsDatenEntity> usageData)
        {
            // Keine Objekte senden
            if (usageData == null || !usageData.Any())
            {
                Logger.Trace("no usageData to send.");
                return;
            }
            
            // Each entity is mapped back to a UsageDataBaseInternal, which parses the stored JSON
            // content again.
            var response = await _usageDataProvider.SendUsageDataAsnyc(usageData.Select(UsageDataMapper.Map));
            // Rows are deleted only after an accepted response; on failure they remain and the
            // next send picks them up.
            if (response.IsValid)
            {
                // Lösche alle gesendeten Objekte
                await _databaseContext.ExectueAsync(async (context, session) =>
                {
                    // Deletes the list that was sent, in a unit of work separate from the read.
                    await context.UsageDataRepository.DeleteUsageDataAsync(usageData, session);
                });
            }
            else
            {
                Logger.Error(response.Message);
            }
        }
    }
}
