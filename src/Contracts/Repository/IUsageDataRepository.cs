using CYLATRO.Database;
using CYLATRO.Database.Entities.Dbo;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CYLATRO.Wawi.UsageData.Contracts.Repository
{
    /// <summary>
    /// Zugriff auf die Tabelle dbo.tWartungsDaten
    /// </summary>
    public interface IUsageDataRepository
    {
        /// <summary>
        /// Speichert den Eintrag oder ersetzt den mit derselben Id.
        /// </summary>
        Task AddUsageDataAsync(WartungsDatenEntity usageData, IDatabaseConnection session);

        /// <summary>
        /// Speichert den Eintrag oder ersetzt den mit derselben Id.
        /// </summary>
        void AddUsageData(WartungsDatenEntity usageData, IDatabaseConnection session);

        /// <summary>
        /// Liefert alle Einträge bis heute.
        /// </summary>
        Task<IList<WartungsDatenEntity>> GetUsageDataAsync(IDatabaseConnection session);

        /// <summary>
        /// Liefert den Tag des ältesten Eintrags, bei leerer Tabelle den 01.01.1900.
        /// </summary>
        Task<DateTime> GetDayOfOldestEntryAsync(IDatabaseConnection session);

        /// <summary>
        /// Löscht die Einträge anhand ihrer Ids.
        /// </summary>
        Task DeleteUsageDataAsync(IEnumerable<WartungsDatenEntity> usageDatas, IDatabaseConnection session);
    }
}
