/*
 * Stores submission process managers in a SQLite Submission table through Dapper, and sends their
 * queued commands through MediatR after each Create or Save. Besides lookup by id, it can find the
 * single incomplete submission linked to a payment or a form. Bootstrap must create the table
 * before any other call. Each method opens its own connection from the stored connection string.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using FluentValidation;
using MediatR;
using Microsoft.Data.Sqlite;
using Polly;
using Serilog;

namespace PriraTor.WebApps.Forms.Process_Managers
{
    /// <summary>
    /// This manager can be used to orchestrate asynchronous submissions. It will keep track of the progress
    /// and executed commands in subsequent steps. For every step the manager is loaded from the database,
    /// commands are execute and the manager is stored with an updated state.
    /// </summary>
    public class SubmissionProcessManagerContext : ISubmissionProcessManagerContext, IManagerRepository<SubmissionProcessManager, SubmissionProcessManagerMomento>
    {
        private readonly IMediator _mediator;

        private readonly string _connectionString;

        /// <summary>
        /// Log entries are tagged with SubmissionProcessManager as their source context, not with
        /// this class.
        /// </summary>
        private readonly ILogger _logger = Log.ForContext<SubmissionProcessManager>();

        public SubmissionProcessManagerContext(IMediator mediator, string connectionString)
        {
            _mediator = mediator;
            _connectionString = connectionString;
        }

        /// <summary>
        /// QuerySingleAsync throws when no row has this id, so callers never receive null.
        /// </summary>
        public async Task<SubmissionProcessManager> Find(Guid id)
        {
            SubmissionProcessManagerMomento dto;
            using (var conn = new SqliteConnection(_connectionString))
            {
                dto = await conn.QuerySingleAsync<SubmissionProcessManagerMomento>(
                    "SELECT * from Submission WHERE id = @id LIMIT 1", new { id = id.ToString() });
            }

            return SubmissionProcessManager.Restore(dto);
        }

        /// <summary>
        /// Only rows with completed = 0 match. When none matches, QuerySingleAsync throws. When
        /// several match, LIMIT 1 returns one of them.
        /// </summary>
        public async Task<SubmissionProcessManager> FindByPaymentId(Guid paymentId)
        {
            SubmissionProcessManagerMomento dto;
            using (var conn = new SqliteConnection(_connectionString))
            {
                dto = await conn.QuerySingleAsync<SubmissionProcessManagerMomento>(
                    "SELECT * from Submission WHERE paymentId = @id AND completed = 0 LIMIT 1", new { id = paymentId.ToString() });
            }

            return SubmissionProcessManager.Restore(dto);
        }

        /// <summary>
        /// Unlike FindByPaymentId, this returns null when no incomplete submission exists for the
        /// form, so callers must check for null.
        /// </summary>
        public async Task<SubmissionProcessManager> FindByFormId(Guid formId)
        {
            SubmissionProcessManagerMomento dto;
            using (var conn = new SqliteConnection(_connectionString))
            {
                dto = await conn.QuerySingleOrDefaultAsync<SubmissionProcessManagerMomento>(
                    "SELECT * from Submission WHERE formId = @id AND completed = 0 LIMIT 1", new { id = formId.ToString() });
            }

            return dto == null ? null : SubmissionProcessManager.Restore(dto);
        }

        /// <summary>
        /// formId, completed and paymentId are written first, and the manager's commands are sent
        /// afterwards. A failing command therefore leaves the new state stored.
        /// </summary>
        public async Task Save(SubmissionProcessManager manager, CancellationToken cancellationToken)
        {
            using (var conn = new SqliteConnection(_connectionString))
            {
                await conn.ExecuteAsync(
                    "UPDATE Submission SET formId = @FormId, completed = @Completed, paymentId = @PaymentId WHERE id = @Id",
                    manager.CreateMomento());
            }
            
            // Commands are sent with CancellationToken.None, so the token passed to Save does not
            // cancel them.
            await runCommands(manager, CancellationToken.None);
        }

        /// <summary>
        /// The initial row is stored before any command runs, so handlers that look the manager up
        /// can already find it.
        /// </summary>
        public async Task Create(SubmissionProcessManager manager)
        {
            using (var conn = new SqliteConnection(_connectionString))
            {
                await conn.ExecuteAsync(
                    "INSERT INTO Submission (id, formId, completed, paymentId) VALUES (@Id, @FormId, @Completed, @PaymentId)",
                    manager.CreateMomento());
            }
            
            // Build and execute the initial commands
            await runCommands(manager, CancellationToken.None);
        }

        public Task<IEnumerable<SubmissionProcessManager>> FindIncomplete()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Commands run one at a time, in order. An EventConcurrencyException is retried up to 3
        /// times at 100 ms intervals, which makes 4 attempts at most. Any other exception, or a
        /// fourth failure, aborts the remaining commands.
        /// </summary>
        private async Task runCommands(IManager manager, CancellationToken cancellationToken)
        {
            foreach (var command in manager.Commands)
            {
                await Policy.Handle<EventConcurrencyException>().WaitAndRetryAsync(3, i => TimeSpan.FromMilliseconds(100), (exception, span) =>
                {
                    _logger.Warning(exception, "Failed to execute command. Waiting {delay} to retry", span);
                }).ExecuteAsync(async () => await _mediator.Send(command, cancellationToken: cancellationToken));
                
                _logger.Debug("Executed command {commandType}", command.GetType());
            }            
        }

        public async Task Bootstrap(CancellationToken cancellationToken)
        {
            using (var conn = new SqliteConnection(_connectionString))
            {
                // BeginTransaction requires an open connection, so it is opened before the
                // transaction starts.
                await conn.OpenAsync();

                using (var txn = conn.BeginTransaction())
                {
                    await conn.ExecuteAsync(@"
CREATE TABLE IF NOT EXISTS Submission (
id STRING PRIMARY KEY NOT NULL,
formId STRING,
paymentId STRING,
completed INTEGER NOT NULL
)
", transaction: txn);
                    txn.Commit();
                }
            }
        }
    }
}
