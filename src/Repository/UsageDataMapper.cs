using CYLATRO.Database.Entities.Dbo;
using CYLATRO.Wawi.UsageData.Domain;
using Newtonsoft.Json;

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
        public static WartungsDatenEntity Map(UsageDataBase usageData) => new WartungsDatenEntity(usageData.Key.GetHashCode(), 
            usageData.Catalog, JsonConvert.SerializeObject(usageData.Content), usageData.UsageDay);

        /// <summary>
        /// Statische Methode zum statischen Mappen von Dbo-Objekten auf
        /// UsageData-Objekte.
        /// </summary>
        public static UsageDataBaseInternal Map(WartungsDatenEntity usageData) => new UsageDataBaseInternal(new UsageKey(usageData.Id),
            usageData.Katalog, usageData.Inhalt, usageData.NutzungsTag);
    }
}
