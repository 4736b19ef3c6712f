/*
 * Runs SQLite process-manager work as one transaction. The unit of work owns a connection built
 * from the connection string. Begin opens it, starts the transaction and creates the three
 * repositories on it, so the repository properties stay null until Begin has run. Commit reads the
 * commands those repositories queued, stores the last handled event id, commits and closes the
 * connection. Only then does it send each command through MediatR, retrying on
 * EventConcurrencyException.
 */
using Dapper;
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Process_Managers.FormOutput;
using MediatR;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging;
using Polly;

namespace PriraTor.WebApps.Forms.Process_Managers.Sqlite;

public class SqliteFormsManagerUnitOfWork : IFormsManagerUnitOfWork
{
    private readonly SqliteConnection _conn;
    private SqliteTransaction? _txn;
    private readonly ILogger<SqliteFormsManagerUnitOfWork> _logger;
    private SqliteSubmissionProcessManagerRepository? _submissionRepository;
    private SqlitePaymentProcessManagerRepository? _paymentRepository;

    private readonly ILoggerFactory _loggerFactory;
    private readonly IMediator _mediator;
    private SqliteFormOutputProcessManagerRepository? _formOutputRepository;

    /// <summary>
    /// Set by SetLastHandled and kept only in memory until Commit writes it to LastEvent.
    /// </summary>
    private Guid? _lastHandled;

    public SqliteFormsManagerUnitOfWork(
        string connectionString,
        ILoggerFactory loggerFactory,
        IMediator mediator
    )
    {
        _loggerFactory = loggerFactory;
        _mediator = mediator;
        _conn = new SqliteConnection(connectionString);

        _logger = loggerFactory.CreateLogger<SqliteFormsManagerUnitOfWork>();
    }

    public async Task Begin()
    {
        await _conn.OpenAsync();

        _txn = _conn.BeginTransaction();

        _submissionRepository = new SqliteSubmissionProcessManagerRepository(_conn, _txn, _loggerFactory.CreateLogger<SqliteSubmissionProcessManagerRepository>());
        _paymentRepository = new SqlitePaymentProcessManagerRepository(_conn, _txn, _loggerFactory.CreateLogger<SqlitePaymentProcessManagerRepository>());
        _formOutputRepository = new SqliteFormOutputProcessManagerRepository(_conn, _txn, _loggerFactory.CreateLogger<SqliteFormOutputProcessManagerRepository>());
    }

    public async Task Commit(bool publishCommands = true)
    {

        // SelectMany is lazy, so the queues are read while runCommands iterates, after the commit.
        // Order is payments, then submissions, then form outputs, each in enqueue order.
        var commands = new [] { _paymentRepository.Commands, _submissionRepository.Commands, _formOutputRepository.Commands }
                .SelectMany(c => c);
        
        await updateLastPlayed();
        _txn.Commit();
        // Commands are sent only after the commit. A failure while sending therefore leaves the
        // saved state committed. Passing publishCommands = false skips sending entirely.
        _conn.Close();

        if (publishCommands)
        {
            await runCommands(commands, CancellationToken.None);
        }
    }

    private async Task updateLastPlayed()
    {
        // The constant lock key keeps LastEvent to one row, which REPLACE overwrites. A unit of
        // work that handled no events (the restart job's) keeps the stored position.
        if (_lastHandled is null) return;
        await _conn.ExecuteAsync("INSERT OR REPLACE INTO LastEvent(lock, id) VALUES ('X', @id)",
            new { id = _lastHandled.ToString() }, _txn);
    }

    private async Task runCommands(IEnumerable<IRequest> commands, CancellationToken cancellationToken)
    {
        foreach (var command in commands)
        {
            // A fresh policy is built per command. It retries only EventConcurrencyException, up
            // to three times, 100 ms apart. After the fourth failure the exception propagates and
            // the remaining commands are not sent.
            await Policy.Handle<EventConcurrencyException>()
                .WaitAndRetryAsync(3, i => TimeSpan.FromMilliseconds(100), (exception, span) =>
                {
                    _logger.LogWarning(exception, "Failed to execute command. Waiting {delay} to retry", span);
                
                })
                .ExecuteAsync(async () =>
                {
                    await _mediator.Send(command, cancellationToken);
                });

            _logger.LogDebug("Executed command {commandType}", command.GetType());
        }
    }
    
    public async Task Rollback()
    {
        await _txn.RollbackAsync();
    }
    
    /// <summary>
    /// Prefers the in-memory id. The stored value is not cached, so each call made before
    /// SetLastHandled queries LastEvent again.
    /// </summary>
    public async Task<Guid?> GetLastHandled()
    {
        return _lastHandled
                ?? await getLastHandledFromDb();
    }

    private async Task<Guid?> getLastHandledFromDb()
    {
        var raw = await _conn.ExecuteScalarAsync<string>("SELECT id FROM LastEvent LIMIT 1", transaction: _txn);

        // Returns null when LastEvent has no row. Guid.Parse throws if the stored text is not a
        // Guid.
        return raw == null ? null : Guid.Parse(raw);
    }

    public void SetLastHandled(Guid eventId)
    {
        _lastHandled = eventId;
    }
    
    public ISubmissionProcessManagerRepository Submissions => _submissionRepository;
    public IPaymentProcessManagerRepository Payments => _paymentRepository;
    public IFormOutputProcessManagerRepository FormOutputs => _formOutputRepository;

    public void Dispose()
    {
        _conn?.Dispose();
        _txn?.Dispose();
    }
}
