using CYLATRO.Database;
using System;
using System.Threading.Tasks;

namespace CYLATRO.Wawi.UsageData.Contracts.Repository
{
    /// <summary>
    /// Führt Arbeitseinheiten in einer eigenen Datenbanksitzung aus
    /// </summary>
    public interface IDatabaseContext
    {
        /// <summary>
        /// Führt die Arbeitseinheit asynchron in einer Sitzung aus.
        /// </summary>
        Task ExectueAsync(Func<IRepositoryContext, IDatabaseConnection, Task> unitOfWork);

        /// <summary>
        /// Führt die Arbeitseinheit in einer Sitzung aus.
        /// </summary>
        void Exectue(Action<IRepositoryContext, IDatabaseConnection> unitOfWork);
    }
}
