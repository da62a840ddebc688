namespace CYLATRO.Wawi.UsageData.Contracts.Repository
{
    /// <summary>
    /// Die Repositories einer Arbeitseinheit
    /// </summary>
    public interface IRepositoryContext
    {
        /// <summary>
        /// Repository der Nutzungsdaten
        /// </summary>
        IUsageDataRepository UsageDataRepository { get; }
    }
}
