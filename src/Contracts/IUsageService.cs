using CYLATRO.Wawi.UsageData.Domain;
using System.Threading.Tasks;

namespace CYLATRO.Wawi.UsageData.Contracts
{
    /// <summary>
    /// Service zum Speichern und Senden von Nutzungsdaten
    /// </summary>
    public interface IUsageService
    {
        /// <summary>
        /// Speichert eine Nutzung; dieselbe Nutzung am selben Tag ersetzt ihren Eintrag.
        /// </summary>
        Task AddUsageAsync(UsageDataBase usageData);

        /// <summary>
        /// Speichert eine Nutzung; dieselbe Nutzung am selben Tag ersetzt ihren Eintrag.
        /// </summary>
        void AddUsage(UsageDataBase usageData);

        /// <summary>
        /// Sendet alle gespeicherten Nutzungen bis heute und löscht die angenommenen.
        /// </summary>
        Task SendAsync();

        /// <summary>
        /// Sendet die gespeicherten Nutzungen, wenn der älteste Eintrag es verlangt.
        /// </summary>
        Task SendIfNecessaryAsync();
    }
}
