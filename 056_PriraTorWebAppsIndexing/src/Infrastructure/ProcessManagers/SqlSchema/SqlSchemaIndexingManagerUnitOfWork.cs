/*
 * Wraps one serializable SQL Server transaction in which the process manager repositories read and
 * write their state, along with a single-row record of the last handled event id. Begin opens the
 * connection and transaction and builds one repository that shares them, and all four repository
 * properties return that same object, so they only work after Begin. Commit takes the commands the
 * repository has queued, stores the last handled id if one was set, commits and closes, and then
 * may send each command through MediatR. GetLastHandled prefers the id set in memory by
 * SetLastHandled and otherwise reads the stored row inside the current transaction.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using PriraTor.WebApps.Indexing.Domain.ProcessManagers.PreProcessItem;
using PriraTor.WebApps.Indexing.ProcessManagers.ProcessItem;
using PriraTor.WebApps.Indexing.ProcessManagers.ProcessItemV2;
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using MediatR;
using Microsoft.Data.SqlClient;
using Polly;
using Serilog;
using ILogger = Serilog.ILogger;

namespace PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers.SqlSchema;

public class SqlSchemaIndexingManagerUnitOfWork : IIndexingManagerUnitOfWork, IManagerUnitOfWork
{
    private readonly string _connectionString;
    private readonly IMediator _mediator;
    private readonly ILogger _logger;

    /// <summary>
    /// Assigned by Begin and null until then, which Dispose tolerates.
    /// </summary>
    private SqlConnection _conn = null!;
    private SqlTransaction _txn = null!;
    /// <summary>
    /// Set only by SetLastHandled. While it is null, Commit leaves the stored row untouched.
    /// </summary>
    private Guid? _lastHandled;

    private SqlSchemaManagerRepository _repository = null!;

    public SqlSchemaIndexingManagerUnitOfWork(string connectionString, IMediator mediator)
    {
        _connectionString = connectionString;
        _mediator = mediator;
        _logger = Log.ForContext<SqlSchemaIndexingManagerUnitOfWork>();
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
        // Serializable isolation keeps range locks on everything the repository reads until commit
        // or rollback, so concurrent units touching the same rows block each other instead of
        // interleaving.
        _txn = _conn.BeginTransaction(System.Data.IsolationLevel.Serializable);
        _repository = new SqlSchemaManagerRepository(_conn, _txn);
    }

    private SqlConnection createConnection()
    {
        return new SqlConnection(_connectionString);
    }

    public async Task Commit(bool publishCommands = true)
    {
        // The commands are read before the transaction ends and sent only after it commits, so a
        // failure in updateLastPlayed or Commit sends nothing.
        var commands = _repository.Commands;
        await updateLastPlayed();
        _txn.Commit();
        _conn.Close();

        // Handlers run after the connection is closed, outside this transaction. Passing false
        // commits the state without sending the commands.
        if (publishCommands) await runCommands(commands, CancellationToken.None);
    }

    private async Task updateLastPlayed()
    {
        if (_lastHandled == null)
        {
            return;
        }

        // MERGE on the fixed key lock = 'X' keeps the table at no more than one row. HOLDLOCK
        // keeps that key range locked, so two concurrent commits cannot both take the INSERT
        // branch.
        await _conn.ExecuteAsync("""

                                 MERGE [IndexingProcessManager].[LastEvent] with (HOLDLOCK) as target
                                 USING (VALUES (@id)) AS source (id) on target.lock = 'X'
                                 WHEN MATCHED THEN
                                 UPDATE SET id = source.id
                                 WHEN NOT MATCHED THEN
                                 INSERT (id) VALUES (source.id);

                                 """, new { id = _lastHandled }, _txn);
    }

    public async Task Rollback()
    {
        _txn.Rollback();
        _conn.Close();
    }

    public IPreProcessingItemManagerRepository PreProcessing => _repository;
    public IProcessItemManagerRepository Processing => _repository;
    public ICreateItemManagerRepository CreateItem => _repository;
    public IProcessItemV2ManagerRepository ProcessingV2 => _repository;

    public async Task<Guid?> GetLastHandled()
    {
        var lastHandled = _lastHandled;
        // After SetLastHandled(e) this returns e without querying. Before that, the value comes
        // from the table, or null if the table is empty.
        return lastHandled ?? await getLastHandledFromDb();
    }

    private async Task<Guid?> getLastHandledFromDb()
    {
        // TOP 1 without ORDER BY depends on the table holding at most one row.
        return await _conn.ExecuteScalarAsync<Guid?>(
            "SELECT TOP 1 id FROM [IndexingProcessManager].[LastEvent]", null, _txn);
    }

    public void SetLastHandled(Guid eventId)
    {
        _lastHandled = eventId;
    }
    
    /// <summary>
    /// Each command is retried on EventConcurrencyException three times with 100 ms between tries,
    /// so it gets at most four attempts. Exhausted retries and any other exception are logged, and
    /// the loop moves on to the next command.
    /// </summary>
    private async Task runCommands(IEnumerable<IRequest> commands, CancellationToken cancellationToken = default)
    {
        foreach (var command in commands)
        {
            try
            {
                await Policy
                    .Handle<EventConcurrencyException>()
                    .WaitAndRetryAsync(3, i => TimeSpan.FromMilliseconds(100),
                        (exception, span) =>
                        {
                            _logger.Warning(exception, "Failed to execute command. Waiting {delay} to retry", span);
                        })
                    .ExecuteAsync(async () =>
                    {
                        await _mediator.Send(command, cancellationToken);
                    });
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to dispatch command for process manager. Continuing");
            }

            // This is logged whether or not the send succeeded.
            _logger.Debug("Executed command {commandType}", command.GetType());
        }
    }
}
