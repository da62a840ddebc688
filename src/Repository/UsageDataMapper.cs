using CYLATRO.Database.Entities.Dbo;
using Newtonsoft.Json;
using USAGEDATA = CYLATRO.Wawi.UsageData.Domain.UsageDataBase;

namespace CYLATRO.Wawi.UsageData.Repository
{
    /// <summary>
    /// Mapperklasse für die UsageData.
    /// </summary>
    class UsageDataMapper
    {
        /// <summary>
        /// Statische Methode zum statischen Mappen von UsageData-Objekten
        /// auf Dbo-Objekte.
        /// </summary>
        public static WartungsDatenEntity Map(USAGEDATA usageData) => new WartungsDatenEntity(usageData.Key.GetHashCode(), 
            usageData.Catalog, JsonConvert.SerializeObject(usageData.Content), usageData.UsageDay);

        /// <summary>
        /// Statische Methode zum statischen Mappen von Dbo-Objekten auf
        /// UsageData-Objekte.
        /// </summary>
        public static CYLATRO.Wawi.UsageData.Domain.UsageDataBaseInternal Map(WartungsDatenEntity usageData) => new CYLATRO.Wawi.UsageData.Domain.UsageDataBaseInternal(new CYLATRO.Wawi.UsageData.Domain.UsageKey(usageData.Id),
            usageData.Katalog, usageData.Inhalt, usageData.NutzungsTag);
    }
}
