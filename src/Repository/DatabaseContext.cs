/*
 * Runs a unit of work against a freshly opened database connection and batch session, and passes
 * it the repository context. Each call opens its own connection from DbConnectionManager.Current,
 * starts a batch, and runs or awaits the delegate. It then disposes the session and the
 * connection, whether the delegate returns or throws.
 */
using CYLATRO.Database;
using CYLATRO.Wawi.UsageData.Contracts.Repository;
using System;
using System.Threading.Tasks;

namespace CYLATRO.Wawi.UsageData.Repository
{
    public class DatabaseContext : IDatabaseContext
    {
        private readonly RepositoryContext _repositoryContext;

        public DatabaseContext(RepositoryContext repositoryContext)
        {
            _repositoryContext = repositoryContext;
        }

        public async Task ExectueAsync(Func<IRepositoryContext, IDatabaseConnection,Task> unitOfWork)
        {
            using (var connection = new DatabaseConnection(DbConnectionManager.Current.GetDbConnection(), true))
            {
                using (var session = connection.BeginBatch())
                {
                    // The await keeps the session and connection alive until the asynchronous work
                    // has finished.
                    await unitOfWork(_repositoryContext, session);
                }
            }
        }

        public void Exectue(Action<IRepositoryContext, IDatabaseConnection> unitOfWork)
        {
            using (var connection = new DatabaseConnection(DbConnectionManager.Current.GetDbConnection(), true))
            {
                using (var session = connection.BeginBatch())
                {
                    unitOfWork(_repositoryContext, session);
                }
            }
        }
    }
}
