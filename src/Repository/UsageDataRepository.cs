/*
 * Reads, writes and deletes WartungsDatenEntity rows through a session supplied by the caller,
 * without opening connections itself, so every call runs inside the batch that DatabaseContext
 * opened.
 */
using CYLATRO.Database;
using CYLATRO.Database.Entities.Dbo;
using CYLATRO.Database.Extensions;
using CYLATRO.Wawi.UsageData.Contracts.Repository;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CYLATRO.Wawi.UsageData.Repository
{
    public class UsageDataRepository : IUsageDataRepository
    {
        /// <summary>
        /// MIN over an empty table yields NULL, which ISNULL turns into 1900-01-01; UsageService
        /// compares against that same day to detect an empty table.
        /// </summary>
        private const string SelectOldestDay = @"
SELECT 
    ISNULL(MIN(dWartungsDatenTag), '1900-01-01') AS NutzungsTag
FROM
    dbo.tWartungsDaten";
        /// <summary>
        /// Compares against today's date without time, so rows dated today or earlier are selected
        /// and later rows are left in place.
        /// </summary>
        private const string WhereGetUsageData = "tWartungsDaten.dWartungsDatenTag <= CONVERT(date, GETDATE())";

        // Akzeptiert bereits bestehende alle Objekte dieses Repositories
        public async Task AddUsageDataAsync(WartungsDatenEntity usageData, IDatabaseConnection session)
        {
            AddUsageData(usageData, session);
            // The write happens synchronously, so the returned task is already complete.
            await Task.CompletedTask;
        }

        // Akzeptiert bereits bestehende alle Objekte dieses Repositories
        public void AddUsageData(WartungsDatenEntity usageData, IDatabaseConnection session)
        {
            if (usageData == null)
            {
                throw new ArgumentNullException(nameof(usageData));
            }

            session.CreateOrUpdate(new[] { usageData });
        }

        public async Task<IList<WartungsDatenEntity>> GetUsageDataAsync(IDatabaseConnection session)
        {
            return await session.FindAllWhereAsync<WartungsDatenEntity>(WhereGetUsageData);
        }

        public async Task<DateTime> GetDayOfOldestEntryAsync(IDatabaseConnection session)
        {
            return await session.ExecuteScalarAsync<DateTime>(SelectOldestDay);
        }

        public async Task DeleteUsageDataAsync(IEnumerable<WartungsDatenEntity> usageDatas, IDatabaseConnection session)
        {
            // Deletes exactly the entities passed in, so rows added after they were read stay in
            // the table.
            await session.DeleteAsync(usageDatas);
        }
    }
}
