/*
 * Wraps one SQL Server connection and serializable transaction as the unit of work for process
 * manager handlers. Begin must be called first: it opens the connection, starts the transaction
 * and builds one repository on both, which the four repository properties all return.
 * SetLastHandled keeps an event id in memory. Commit writes that id to the LastEvent table in the
 * same transaction as the repository's changes, commits, and then may send the repository's
 * gathered commands through MediatR, while Rollback discards the batch.
 */
using Dapper;
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.ProcessManagers.PreProcessItem;
using PriraTor.WebApps.Indexing.ProcessManagers.CreateNewItem;
using PriraTor.WebApps.Indexing.ProcessManagers.ProcessItem;
using PriraTor.WebApps.Indexing.ProcessManagers.ProcessItemV2;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Data.SqlClient;
using Polly;
using Serilog;
using System.Transactions;

namespace PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers.SqlServer
{
    public class SqlServerIndexingManagerUnitOfWork : IIndexingManagerUnitOfWork
    {
        private readonly string _connectionString;
        private readonly IMediator _mediator;
        private SqlConnection _conn;
        private SqlTransaction _txn;
        private SqlServerManagerRepository _repository;
        private readonly ILogger _logger = Log.ForContext<SqlServerIndexingManagerUnitOfWork>();
        private Guid? _lastHandled = null;

        public SqlServerIndexingManagerUnitOfWork(string connectionString, IMediator mediator)
        {
            _connectionString = connectionString;
            _mediator = mediator;
        }

        /// <summary>
        /// If Begin did not complete, the transaction or connection may be null here.
        /// </summary>
        public void Dispose()
        {
            _txn?.Dispose();
            _conn?.Dispose();
        }

        public async Task Begin()
        {
            _conn = createConnection();
            await _conn.OpenAsync();
            // Serializable isolation holds read locks until commit or rollback, so another
            // transaction cannot change the position read here until this one ends.
            _txn = _conn.BeginTransaction(System.Data.IsolationLevel.Serializable);
            _repository = new SqlServerManagerRepository(_conn, _txn);
        }

        private SqlConnection createConnection()
        {
            return new SqlConnection(_connectionString);
        }

        public async Task Commit(bool publishCommands = true)
        {
            // Commands are read before the commit and sent only after it, so a failed commit
            // throws before any command is sent.
            var commands = _repository.Commands;

            // Update the last processed commit
            await updateLastPlayed();

            // Commit
            _txn.Commit();
            _conn.Close();

            // Dispatch commands
            // a) Make best effort to dispatch all commands
            if (publishCommands)
            {
                await runCommands(commands);
            }
        }

        /// <summary>
        /// Upserts the stored position. The MERGE updates the row whose lock column equals 'X' or
        /// inserts the id when none matches, and HOLDLOCK keeps the range locked so two writers
        /// cannot both take the insert branch. Nothing is written when no id was set.
        /// </summary>
        private async Task updateLastPlayed()
        {
            if (_lastHandled == null)
            {
                return;
            }

            // Need to upsert
            await _conn.ExecuteAsync(@"
MERGE [dbo].[LastEvent] with (HOLDLOCK) as target
USING (VALUES (@id)) AS source (id) on target.lock = 'X'
WHEN MATCHED THEN
UPDATE SET id = source.id
WHEN NOT MATCHED THEN
INSERT (id) VALUES (source.id);
", new { id = _lastHandled }, _txn);
        }

        public async Task Rollback()
        {
            _txn.Rollback();
            _conn.Close();
        }

        // Expose the repositories
        public IPreProcessingItemManagerRepository PreProcessing => _repository;
        public IProcessItemManagerRepository Processing => _repository;
        
        public ICreateItemManagerRepository CreateItem => _repository;
        public PriraTor.WebApps.Indexing.ProcessManagers.ProcessItemV2.IProcessItemV2ManagerRepository ProcessingV2 => _repository;

        public async Task<Guid?> GetLastHandled()
        {
            // An id set in this unit of work takes precedence. Otherwise the first LastEvent row
            // is read inside the transaction, and null comes back when the table is empty.
            return _lastHandled ?? await getLastHandledFromDb();
        }

        private async Task<Guid?> getLastHandledFromDb()
        {
            return await _conn.ExecuteScalarAsync<Guid?>("SELECT TOP 1 id FROM [dbo].[LastEvent]", null, _txn);
        }

        public void SetLastHandled(Guid eventId)
        {
            _lastHandled = eventId;
        }

        // Best effort to send for commands.
        private async Task runCommands(IEnumerable<IRequest> commands, CancellationToken cancellationToken = default(CancellationToken))
        {
            foreach (var command in commands)
            {
                // Only EventConcurrencyException is retried, up to three more times at 100 ms
                // intervals, so a command gets at most four attempts and about 300 ms of waiting.
                // Other exceptions go straight to the catch.
                try
                {
                    // Retry for at least 300ms
                    await Policy.Handle<EventConcurrencyException>()
                        .WaitAndRetryAsync(3, i => TimeSpan.FromMilliseconds(100), (exception, span) =>
                        {
                            _logger.Warning(exception, "Failed to execute command. Waiting {delay} to retry", span);
                        })
                        .ExecuteAsync(async () =>
                        {
                            await _mediator.Send(command, cancellationToken);
                        });
                }
                catch (Exception ex)
                {
                    // A failed command is logged and the loop moves on. The transaction has
                    // already committed, so the saved state and position stay.
                    _logger.Error(ex, "Failed to dispatch command for process manager. Continuing");
                    continue;
                }
                finally
                {
                    _logger.Debug("Executed command {commandType}", command.GetType());
                }
            }
        }
    }
}
