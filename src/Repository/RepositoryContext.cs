/*
 * Holds the usage data repository that DatabaseContext hands to each unit of work along with the
 * session.
 */
using CYLATRO.Wawi.UsageData.Contracts.Repository;

namespace CYLATRO.Wawi.UsageData.Repository
{
    public class RepositoryContext : IRepositoryContext
    {
        public IUsageDataRepository UsageDataRepository { get; }

        public RepositoryContext(IUsageDataRepository usageDataRepository) => UsageDataRepository = usageDataRepository;
    }
}
