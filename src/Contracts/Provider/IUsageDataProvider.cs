using CYLATRO.Wawi.UsageData.Contracts.Model;
using CYLATRO.Wawi.UsageData.Domain;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CYLATRO.Wawi.UsageData.Contracts.Provider
{
    /// <summary>
    /// Sendet Nutzungsdaten an den Nutzungsdaten-Server
    /// </summary>
    public interface IUsageDataProvider
    {
        /// <summary>
        /// Sendet die Nutzungsdaten signiert; Fehler kommen als ungültige Response zurück.
        /// </summary>
        Task<ResponseUsageData> SendUsageDataAsnyc(IEnumerable<UsageDataBaseInternal> usageData);
    }
}
