/*
 * Keeps one SQL Server connection and transaction that three process manager repositories share,
 * so their writes and the last-handled event id are saved or discarded together. Begin opens the
 * connection, starts the transaction and builds the repositories on it; until then the
 * Submissions, Payments and FormOutputs properties return null. Commit gathers the commands each
 * repository queued, stores the last-handled id if one was set, commits, closes the connection,
 * and only then sends the commands through MediatR. Rollback discards the work, and GetLastHandled
 * prefers the id set in this unit over the stored one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Process_Managers.FormOutput;
using MediatR;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Logging;
using Polly;

namespace PriraTor.WebApps.Forms.Process_Managers.SqlSchema
{
    public class SqlSchemaFormsManagerUnitOfWork : IFormsManagerUnitOfWork
    {
        private readonly SqlConnection _conn;
        private SqlTransaction _txn;
        private readonly ILogger<SqlSchemaFormsManagerUnitOfWork> _logger;
        private SqlSchemaSubmissionProcessManagerRepository _submissionRepository;
        private SqlSchemaPaymentProcessManagerRepository _paymentRepository;
        private SqlSchemaFormOutputProcessManagerRepository _formOutputRepository;
        private readonly ILoggerFactory _loggerFactory;
        private readonly IMediator _mediator;
        /// <summary>
        /// Set only by SetLastHandled; while it stays null, Commit leaves the stored LastEvent row
        /// untouched.
        /// </summary>
        private Guid? _lastHandled;

        public SqlSchemaFormsManagerUnitOfWork(string connectionString, ILoggerFactory loggerFactory, IMediator mediator)
        {
            _loggerFactory = loggerFactory;
            _mediator = mediator;
            _conn = new SqlConnection(connectionString);
            _logger = loggerFactory.CreateLogger<SqlSchemaFormsManagerUnitOfWork>();
        }

        public async Task Begin()
        {
            await _conn.OpenAsync();
            _txn = _conn.BeginTransaction();
            _submissionRepository = new SqlSchemaSubmissionProcessManagerRepository(_conn, _txn, _loggerFactory.CreateLogger<SqlSchemaSubmissionProcessManagerRepository>());
            _paymentRepository = new SqlSchemaPaymentProcessManagerRepository(_conn, _txn, _loggerFactory.CreateLogger<SqlSchemaPaymentProcessManagerRepository>());
            _formOutputRepository = new SqlSchemaFormOutputProcessManagerRepository(_conn, _txn, _loggerFactory.CreateLogger<SqlSchemaFormOutputProcessManagerRepository>());
        }

        public async Task Commit(bool publishCommands = true)
        {
            // This query is lazy, so the repositories' queues are read only when runCommands
            // enumerates it after the commit. Commands run in this order: payment, then
            // submission, then form output.
            var commands = new[] {
                _paymentRepository.Commands,
                _submissionRepository.Commands,
                _formOutputRepository.Commands
            }.SelectMany(c => c);
            await updateLastPlayed();
            // If the commit throws, runCommands is never reached, so no command is sent for work
            // that was not saved.
            _txn.Commit();
            _conn.Close();

            // With publishCommands false, the queued commands are dropped, not kept for a later
            // call.
            if (publishCommands)
            {
                await runCommands(commands, CancellationToken.None);
            }
        }

        private async Task updateLastPlayed()
        {
            // With no event marked in this unit, no row is written and the previous id stays in
            // place.
            if (_lastHandled is null) return;

            // HOLDLOCK stops two writers from both missing the single 'X' row and inserting twice.
            await _conn.ExecuteAsync(@"
                MERGE [FormsProcessManager].[LastEvent] with (HOLDLOCK) as target
                USING (VALUES (@id)) AS source (id) on target.lock = 'X'
                WHEN MATCHED THEN
                UPDATE SET id = source.id
                WHEN NOT MATCHED THEN
                INSERT (id) VALUES (source.id);", new
            {
                id = _lastHandled
            }, _txn);
        }

        private async Task runCommands(IEnumerable<IRequest> commands, CancellationToken cancellationToken)
        {
            foreach (var command in commands)
            {
                // Only EventConcurrencyException is retried: up to three retries 100 ms apart,
                // four attempts in all. A command that conflicts twice and then succeeds costs
                // about 200 ms and logs two warnings. Any other exception, or a fourth failure,
                // propagates and skips the remaining commands, although the transaction is already
                // committed.
                await Policy.Handle<EventConcurrencyException>()
                    .WaitAndRetryAsync(3, _ => TimeSpan.FromMilliseconds(100.0),
                        (exception, span) =>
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
            // Needs Begin to have run. It does not close the connection; Dispose does that.
            await _txn.RollbackAsync();
        }

        /// <summary>
        /// Returns the id set in this unit if there is one. Otherwise it reads the stored row
        /// inside the open transaction, so Begin must come first. The result is null when the table
        /// is empty.
        /// </summary>
        public async Task<Guid?> GetLastHandled()
        {
            var guid = _lastHandled;
            if (guid != null) return guid;
            return await getLastHandledFromDb();
        }
        private async Task<Guid?> getLastHandledFromDb()
        {
            // The bootstrap's CHECK constraint allows only the 'X' row, so this reads at most that
            // one row.
            return await _conn.ExecuteScalarAsync<Guid?>("SELECT top 1 id FROM [FormsProcessManager].[LastEvent]", transaction: _txn);
        }

        public void SetLastHandled(Guid eventId)
        {
            _lastHandled = eventId;
        }

        public ISubmissionProcessManagerRepository Submissions => _submissionRepository;
        public IPaymentProcessManagerRepository Payments => _paymentRepository;
        public IFormOutputProcessManagerRepository FormOutputs => _formOutputRepository;

        /// <summary>
        /// If Begin never ran, _txn is null and only the connection is disposed.
        /// </summary>
        public void Dispose()
        {
            _conn?.Dispose();
            _txn?.Dispose();
        }
    }
}
