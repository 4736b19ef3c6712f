/*
 * Stores payment process managers in a SQLite Payment table through Dapper and sends their queued
 * commands through MediatR. Bootstrap must create the table before Find, Save or Create can work.
 * Create inserts the row built from the manager's memento and then sends each command the manager
 * holds. Save only writes the changed columns and sends no commands. Each method opens its own
 * short-lived connection from the stored connection string.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Repositories;
using FluentValidation;
using MediatR;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using Polly;
using Serilog;

namespace PriraTor.WebApps.Forms.Process_Managers
{
    public class PaymentProcessManagerContext : IPaymentProcessManagerContext, IManagerRepository<PaymentProcessManager, PaymentProcessManagerMomento>
    {
        private readonly string _connectionString;

        private readonly IMediator _mediator;

        /// <summary>
        /// Log entries carry this class as their source context.
        /// </summary>
        private readonly ILogger _logger = Log.ForContext<PaymentProcessManagerContext>();

        public PaymentProcessManagerContext(string connectionString, IMediator mediator)
        {
            _connectionString = connectionString;
            _mediator = mediator;
            _mediator = mediator;
        }

        /// <summary>
        /// QuerySingleAsync throws when no row matches, so a missing id fails rather than returning
        /// null. The Guid is passed as a string to match the STRING id column.
        /// </summary>
        public async Task<PaymentProcessManager> Find(Guid id)
        {
            PaymentProcessManagerMomento dto;
            using (var conn = new SqliteConnection(_connectionString))
            {
                dto = await conn.QuerySingleAsync<PaymentProcessManagerMomento>(
                    "SELECT * from Payment WHERE id = @id LIMIT 1", new { id = id.ToString() });
            }

            return PaymentProcessManager.Restore(dto);
        }

        /// <summary>
        /// Only transactionId, completed and status are written, keyed by the memento's Id. The
        /// manager's commands are not sent here.
        /// </summary>
        public async Task Save(PaymentProcessManager manager, CancellationToken cancellationToken)
        {
            using (var conn = new SqliteConnection(_connectionString))
            {
                await conn.ExecuteAsync("UPDATE Payment SET transactionId = @TransactionId, completed = @Completed, status = @Status WHERE id = @Id", manager.CreateMomento());
            }
        }

        /// <summary>
        /// The row is inserted before the commands are sent, so a failing command leaves the row
        /// stored.
        /// </summary>
        public async Task Create(PaymentProcessManager manager)
        {
            using (var conn = new SqliteConnection(_connectionString))
            {
                await conn.ExecuteAsync(
                    "INSERT INTO Payment (id, transactionId, completed, status) VALUES (@Id, @TransactionId, @Completed, @Status)",
                    manager.CreateMomento());
            }
            
            // Build and execute the initial commands
            await runCommands(manager, CancellationToken.None);
        }

        public Task<IEnumerable<PaymentProcessManager>> FindIncomplete()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Commands go out one at a time, in order. An EventConcurrencyException is retried up to 3
        /// times with 100 ms between tries, which makes at most 4 attempts and about 300 ms of
        /// waiting. Any other exception, or a fourth failure, stops the loop, and later commands
        /// are not sent.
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
                // BeginTransaction needs an open connection, so the connection is opened
                // explicitly here.
                await conn.OpenAsync();

                using (var txn = conn.BeginTransaction())
                {
                    await conn.ExecuteAsync(@"
CREATE TABLE IF NOT EXISTS Payment (
id STRING PRIMARY KEY NOT NULL,
transactionId STRING,
completed INTEGER NOT NULL,
status INTEGER NOT NULL
)
", transaction: txn);
                    txn.Commit();
                }
            }
        }
    }
}
