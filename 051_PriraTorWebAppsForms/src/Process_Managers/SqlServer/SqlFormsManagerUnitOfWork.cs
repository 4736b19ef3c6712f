/*
 * Wraps one SQL Server connection and transaction in a unit of work for the submission, payment
 * and form-output repositories. Begin must be called first: it opens the connection, starts the
 * transaction and builds all three repositories on it, and until then the repository properties
 * are null. Commit records the last handled event id in the same transaction, commits, closes the
 * connection, and only then sends the queued commands through MediatR. The last handled id is held
 * in memory once set, and otherwise read from the database.
 */
using Dapper;
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Process_Managers.FormOutput;
using MediatR;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Logging;
using Polly;

namespace PriraTor.WebApps.Forms.Process_Managers.SqlServer;

public class SqlFormsManagerUnitOfWork : IFormsManagerUnitOfWork
{
    private readonly SqlConnection _conn;
    private SqlTransaction? _txn;
    private readonly ILogger<SqlFormsManagerUnitOfWork> _logger;
    private SqlSubmissionProcessManagerRepository? _submissionRepository;
    private SqlPaymentProcessManagerRepository? _paymentRepository;
    private SqlFormOutputProcessManagerRepository? _formOutputRepository;
    private readonly ILoggerFactory _loggerFactory;
    private readonly IMediator _mediator;
    /// <summary>
    /// Set by SetLastHandled and written to LastEvent on Commit. While it is set it takes
    /// precedence over the stored value.
    /// </summary>
    private Guid? _lastHandled;

    public SqlFormsManagerUnitOfWork(string connectionString, ILoggerFactory loggerFactory, IMediator mediator)
    {
        _loggerFactory = loggerFactory;
        _mediator = mediator;
        _conn = new SqlConnection(connectionString);
        _logger = loggerFactory.CreateLogger<SqlFormsManagerUnitOfWork>();
    }

    public async Task Begin()
    {
        await _conn.OpenAsync();
        _txn = _conn.BeginTransaction();
        _submissionRepository = new SqlSubmissionProcessManagerRepository(_conn, _txn, _loggerFactory.CreateLogger<SqlSubmissionProcessManagerRepository>());
        _paymentRepository = new SqlPaymentProcessManagerRepository(_conn, _txn, _loggerFactory.CreateLogger<SqlPaymentProcessManagerRepository>());
        _formOutputRepository = new SqlFormOutputProcessManagerRepository(_conn, _txn, _loggerFactory.CreateLogger<SqlFormOutputProcessManagerRepository>());
    }

    public async Task Commit(bool publishCommands = true)
    {
        // SelectMany is lazy, so the repositories' queues are read when runCommands enumerates
        // them after the commit, not at this point.
        var commands = new [] { _paymentRepository!.Commands, _submissionRepository!.Commands, _formOutputRepository!.Commands }.SelectMany(c => c);
            
        await updateLastPlayed();
        _txn!.Commit();
        _conn.Close();

        // Commands run outside the committed transaction. If one of them fails, the state saved
        // above is not rolled back.
        if (publishCommands)  await runCommands(commands, CancellationToken.None);
    }

    private async Task updateLastPlayed()
    {
        // A null id means nothing was handled in this unit of work, and the stored value is left
        // unchanged.
        if (_lastHandled is null) return;

        // Upserts the only row of LastEvent, whose lock column is always 'X'. HOLDLOCK keeps the
        // match and the insert atomic, so two concurrent commits cannot both insert.
        var sql = @"
                MERGE [dbo].[LastEvent] with (HOLDLOCK) as target
                USING (VALUES (@id)) AS source (id) on target.lock = 'X'
                WHEN MATCHED THEN
                UPDATE SET id = source.id
                WHEN NOT MATCHED THEN
                INSERT (id) VALUES (source.id);";

        await _conn.ExecuteAsync(sql, new {id = _lastHandled}, _txn);
    }

    private async Task runCommands(IEnumerable<IRequest> commands, CancellationToken cancellationToken)
    {
        foreach (var command in commands)
        {
            // Each command gets up to 3 retries, 100 ms apart, but only on
            // EventConcurrencyException. Any other exception stops the loop, and the commands
            // after it are not sent.
            await Policy
                .Handle<EventConcurrencyException>()
                .WaitAndRetryAsync(3, i => TimeSpan.FromMilliseconds(100), (exception, span) =>
                    {
                        _logger.LogWarning(exception, "Failed to execute command. Waiting {delay} to retry", span);
                    })
                .ExecuteAsync(async () => await _mediator.Send(command, cancellationToken));

            _logger.LogDebug("Executed command {commandType}", command.GetType());
        }
    }
        
    public async Task Rollback()
    {
        await _txn!.RollbackAsync();
    }

    public async Task<Guid?> GetLastHandled()
    {
        return _lastHandled ?? await getLastHandledFromDb();
    }

    private async Task<Guid?> getLastHandledFromDb()
    {
        const string sql = "SELECT top 1 id FROM LastEvent";

        return await _conn.ExecuteScalarAsync<Guid?>(sql, transaction: _txn);
    }

    public void SetLastHandled(Guid eventId)
    {
        _lastHandled = eventId;
    }

    public ISubmissionProcessManagerRepository Submissions => _submissionRepository!;
    public IPaymentProcessManagerRepository Payments => _paymentRepository!;
    public IFormOutputProcessManagerRepository FormOutputs => _formOutputRepository!;

    /// <summary>
    /// Disposes the connection first, then the transaction if Begin created one.
    /// </summary>
    public void Dispose()
    {
        _conn.Dispose();
        _txn?.Dispose();
    }
}
