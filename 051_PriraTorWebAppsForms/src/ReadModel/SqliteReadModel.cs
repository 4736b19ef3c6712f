/*
 * Rebuilds and maintains a SQLite read model of forms, submissions, campaigns, rejections and
 * payments from domain events. A static table, filled once by the static constructor, maps each
 * event type to a handler that turns that event into one SQL statement through Dapper, and some
 * events map to handlers that write nothing. Handle opens a connection, applies a batch of events
 * in order inside one transaction and commits only if every handler succeeds. Bootstrap creates
 * the schema and has to run before Handle or Replay, because the handlers assume the tables exist.
 * Replay pages through the whole event store and feeds each page to Handle while it logs progress.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Forms.Domain.Events;
using PriraTor.WebApps.Forms.Domain.Events.Campaign;
using PriraTor.WebApps.Forms.Domain.Events.Form;
using PriraTor.WebApps.Forms.Domain.Events.Payments;
using PriraTor.WebApps.Forms.Domain.Events.Submission;
using Microsoft.Data.Sqlite;
using Serilog;

namespace PriraTor.WebApps.Forms.ReadModel
{
    public class SqliteReadModel
    {
        private readonly string _connectionString;
        /// <summary>
        /// Shared by every instance and keyed by the exact runtime event type, so an event whose
        /// type is a subclass of a registered type finds no handler. Each value wraps a typed
        /// handler in an untyped delegate (see register).
        /// </summary>
        private static readonly IDictionary<Type, Func<IDbConnection, IDomainEvent, Task>> Handlers = new Dictionary<Type, Func<IDbConnection, IDomainEvent, Task>>();
        private readonly IEventStorage<IDomainEvent> _storage;
        private readonly ILogger _logger = Log.ForContext<SqliteReadModel>();
        /// <summary>
        /// Page size for Replay, used both as the number of events fetched per call and as the
        /// stride between page offsets.
        /// </summary>
        private int BatchSize = 1000;

        public SqliteReadModel(string connectionString, IEventStorage<IDomainEvent> storage)
        {
            _connectionString = connectionString;
            _storage = storage;
        }

        /// <summary>
        /// Runs once, before the first use of the type, so Handlers is complete before any instance
        /// can dispatch an event; an exception here, such as a duplicate registration, makes the
        /// type unusable.
        /// </summary>
        static SqliteReadModel()
        {
            registerHandlers();
        }

        /// <summary>
        /// True when the SQLite file named by the connection string's Data Source exists; a
        /// relative path is resolved against the process's current directory.
        /// </summary>
        public bool Exists => System.IO.File.Exists(DbFile);

        public string DbFile => new SqliteConnectionStringBuilder(_connectionString).DataSource;

        public async Task Replay(CancellationToken cancellationToken)
        {
            _logger.Information("Starting event replay");

            var batchNumber = 0;
            long replayedEvents = 0;
            // Used only for progress logging; the loop's end is decided by an empty page, not by
            // this count.
            var totalEvents = await _storage.GetEventCount(CancellationToken.None);

            var timer = new Stopwatch();

            // Page 0 is awaited, then page 1 is requested at once, so the store read for the next
            // page overlaps with applying the current one.
            var batchEvents = (await getBatch(BatchSize, batchNumber++, _storage)).ToList();
            var nextBatchTask = getBatch(BatchSize, batchNumber, _storage);

            _logger.Information("Total events: {total}", totalEvents);
            // The clock starts after the first page has arrived, so the rates below measure
            // handling plus later fetches, not the first fetch.
            timer.Start();

            // Replay ends at the first empty page. With 2500 events and BatchSize 1000, pages at
            // offsets 0, 1000 and 2000 return 1000, 1000 and 500 events, and the page at offset
            // 3000 comes back empty.
            while (batchEvents.LongCount() != 0)
            {
                // Each page is applied in its own transaction, so a failing event rolls back only
                // its page; pages already committed stay in the database and the exception leaves
                // Replay.
                await Handle(batchEvents);

                replayedEvents += batchEvents.LongCount();
                // Average rate since the clock started. Example: 1000 events after 2 seconds gives
                // 500/s; with 4000 in total the log shows 25.00% and a remaining time of 3000 /
                // 500 = 6 seconds.
                var eventsPerSec = (double)replayedEvents / timer.Elapsed.TotalSeconds;

                _logger.Information(
                    "Replayed {events} of {totalEvents} ({progress:P2} @ {rate:F2}/s) Remaining {remaining}",
                    replayedEvents,
                    totalEvents,
                    (double)replayedEvents / totalEvents,
                    eventsPerSec,
                    TimeSpan.FromSeconds(((double)totalEvents - replayedEvents) / eventsPerSec));

                // Swaps in the page that was prefetched, then at once starts the fetch after it,
                // keeping one read in flight while the next page is handled.
                batchEvents = (await nextBatchTask).ToList();
                nextBatchTask = getBatch(BatchSize, ++batchNumber, _storage);
            }

            timer.Stop();
            _logger.Information(
                "Replayed {events} events in {elapsed} ({rate:F2}/s)",
                replayedEvents,
                timer.Elapsed,
                (double)replayedEvents / timer.Elapsed.TotalSeconds);
        }

        /// <summary>
        /// Turns a page number into an offset: page 2 with size 1000 asks for 1000 events starting
        /// at offset 2000.
        /// </summary>
        private Task<IEnumerable<IDomainEvent>> getBatch(int batchSize, int batch, IEventStorage<IDomainEvent> storage)
            => storage.GetEvents(batchSize * batch, batchSize);

        /// <summary>
        /// Each event type can be registered only once, because Dictionary.Add throws on a
        /// duplicate key. Event types with no entry here are skipped by handle and only logged.
        /// </summary>
        private static void registerHandlers()
        {
            // Forms
            register<FormCreated>(onFormCreated);
            register<FormSubmitting>(onFormSubmitting);
            register<FormSubmitted>(onFormSubmitted);
            register<FormAssignedToCampaign>(onFormAssignedToCampaign);
            register<FormUnassignedFromCampaign>(onFormUnassignedFromCampaign);
            register<FormDeleted>(onFormDeleted);
            register<FormRejected>(onFormRejected);
            register<FormApproving>(onFormApproving);
            register<FormApproved>(onFormApproved);
            register<FormContactChanged>(onFormContactChanged);
            register<FormContactRemoved>(onFormContactRemoved);

            // Submissions
            register<SubmissionCreated>(onSubmissionCreated);
            register<SubmissionStarted>(onSubmissionStarted);
            register<SubmissionComplete>(onSubmissionComplete);
            register<SubmissionFailed>(onSubmissionFailed);
            register<SubmissionPaymentRequired>(onSubmissionPaymentRequired);
            register<SubmissionPaymentSkipped>(onSubmissionPaymentSkipped);
            register<SubmissionPaymentStarted>(onSubmissionPaymentStarted);
            register<SubmissionPaymentSuccessful>(onSubmissionPaymentSuccess);
            register<SubmissionPaymentFailed>(onSubmissionPaymentFailed);
            register<SubmissionManuallyReview>(onSubmissionManualReview);
            register<SubmissionAutomaticallyApprove>(onSubmissionAutomaticallyApprove);

            // Campaigns
            register<CampaignCreated>(onCampaignCreated);
            register<CampaignRenamed>(onCampaignRenamed);
            register<CampaignExpirySet>(onCampaignExpirySet);
            register<CampaignExpiryChanged>(onCampaignExpiryChanged);
            register<CampaignExpiryRemoved>(onCampaignExpiryRemoved);
            register<CampaignClosed>(onCampaignClosed);
            register<CampaignOpened>(onCampaignOpened);

            // Payments
            register<PaymentCreated>(onPaymentCreated);
            register<PaymentStarted>(onPaymentStarted);
            register<PaymentSuccessful>(onPaymentSuccessful);
            register<PaymentFailed>(onPaymentFailed);
        }

        /// <summary>
        /// Inserts the submission row with status Created; later submission events update this row
        /// by its id, so it has to be inserted before them, which replaying in stream order gives.
        /// </summary>
        private static async Task onSubmissionCreated(IDbConnection conn, SubmissionCreated e)
        {
            await conn.ExecuteAsync(
                "INSERT INTO Submissions (id, formId, status, userId) VALUES (@id, @formId, @status, @userId)",
                new
                {
                    id = e.SubmissionId.ToString(),
                    formId = e.FormId.ToString(),
                    status = SubmissionStatus.Created,
                    userId = e.UserId
                });
        }

        private static Task onSubmissionAutomaticallyApprove(IDbConnection arg1, SubmissionAutomaticallyApprove arg2)
        {
            return Task.CompletedTask;
        }

        private static Task onSubmissionManualReview(IDbConnection arg1, SubmissionManuallyReview arg2)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Uses the same Failed status as onSubmissionFailed, so the Submissions row alone does not
        /// show whether the payment or the submission failed.
        /// </summary>
        private static async Task onSubmissionPaymentFailed(IDbConnection conn, SubmissionPaymentFailed e)
        {
            await conn.ExecuteAsync(
                "UPDATE Submissions SET status = @Status WHERE id = @Id",
                new
                {
                    Id = e.AggregateId.ToString(),
                    Status = SubmissionStatus.Failed
                });
        }

        private static Task onSubmissionPaymentSuccess(IDbConnection conn, SubmissionPaymentSuccessful e)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Links the submission to its payment by storing the payment id; the status of the
        /// submission is left unchanged.
        /// </summary>
        private static async Task onSubmissionPaymentStarted(IDbConnection conn, SubmissionPaymentStarted e)
        {
            await conn.ExecuteAsync(
                "UPDATE Submissions SET paymentId = @PaymentId WHERE id = @Id",
                new
                {
                    Id = e.AggregateId.ToString(),
                    PaymentId = e.PaymentId.ToString()
                });
        }

        private static Task onSubmissionPaymentSkipped(IDbConnection conn, SubmissionPaymentSkipped e)
        {
            return Task.CompletedTask;
        }

        private static Task onSubmissionPaymentRequired(IDbConnection arg1, SubmissionPaymentRequired arg2)
        {
            return Task.CompletedTask;
        }

        private static async Task onSubmissionFailed(IDbConnection conn, SubmissionFailed e)
        {
            await conn.ExecuteAsync(
                "UPDATE Submissions SET status = @Status WHERE id = @Id",
                new
                {
                    Id = e.AggregateId.ToString(),
                    Status = SubmissionStatus.Failed
                });
        }

        private static async Task onSubmissionComplete(IDbConnection conn, SubmissionComplete e)
        {
            await conn.ExecuteAsync(
                "UPDATE Submissions SET status = @Status WHERE id = @Id",
                new
                {
                    Id = e.AggregateId.ToString(),
                    Status = SubmissionStatus.Successful
                });
        }

        private static async Task onSubmissionStarted(IDbConnection conn, SubmissionStarted e)
        {
            await conn.ExecuteAsync(
                "UPDATE Submissions SET status = @Status WHERE id = @Id",
                new
                {
                    Id = e.AggregateId.ToString(),
                    Status = SubmissionStatus.Running
                });
        }

        /// <summary>
        /// Payment status updates match on the aggregate id, which is expected to equal the
        /// PaymentId written by onPaymentCreated.
        /// </summary>
        private static async Task onPaymentFailed(IDbConnection conn, PaymentFailed e)
        {
            await conn.ExecuteAsync(
                "UPDATE Payments SET status = @Status WHERE id = @Id",
                new
                {
                    Id = e.AggregateId.ToString(),
                    Status = PaymentStatus.Failed
                });
        }

        private static async Task onPaymentSuccessful(IDbConnection conn, PaymentSuccessful e)
        {
            await conn.ExecuteAsync(
                "UPDATE Payments SET status = @Status WHERE id = @Id",
                new
                {
                    Id = e.AggregateId.ToString(),
                    Status = PaymentStatus.Successful
                });
        }

        /// <summary>
        /// Records the transaction id together with the Running status in a single statement, so
        /// the row never holds one without the other.
        /// </summary>
        private static async Task onPaymentStarted(IDbConnection conn, PaymentStarted e)
        {
            await conn.ExecuteAsync(
                "UPDATE Payments SET transactionId = @TransactionId, status = @Status WHERE id = @Id",
                new
                {
                    Id = e.AggregateId.ToString(),
                    TransactionId = e.TransactionId.ToString(),
                    Status = PaymentStatus.Running
                });
        }

        private static async Task onPaymentCreated(IDbConnection conn, PaymentCreated e)
        {
            await conn.ExecuteAsync(
                "INSERT INTO Payments (id, submissionId, status) VALUES (@Id, @SubmissionId, @Status)",
                new
                {
                    Id = e.PaymentId.ToString(),
                    @SubmissionId = e.SubmissionId.ToString(),
                    Status = PaymentStatus.Created
                });
        }

        /// <summary>
        /// New forms start as Saved, and created and modified are both taken from the event
        /// timestamp, so the two columns are equal until a later event changes modified.
        /// </summary>
        private static async Task onFormCreated(IDbConnection conn, FormCreated e)
        {
            await conn.ExecuteAsync(
                "INSERT INTO Forms (id, pageId, token, status, created, modified) VALUES (@id, @pageId, @token, @status, @created, @modified)",
                new
                {
                    id = e.FormId.ToString(),
                    pageId = e.PageId,
                    token = e.Token,
                    status = Dtos.FormStatus.Saved,
                    created = e.Timestamp.ToString(),
                    modified = e.Timestamp.ToString()
                });
        }

        private static async Task onFormApproved(IDbConnection conn, FormApproved e)
        {
            await conn.ExecuteAsync(
                "UPDATE Forms SET status = @status, modified = @modified WHERE id = @id",
                new
                {
                    id = e.AggregateId.ToString(),
                    status = Dtos.FormStatus.Approved,
                    modified = e.Timestamp.ToString()
                });
        }

        /// <summary>
        /// Overwrites email and userId together; onFormContactRemoved later clears only email and
        /// leaves userId as it was.
        /// </summary>
        private static async Task onFormContactChanged(IDbConnection conn, FormContactChanged e)
        {
            await conn.ExecuteAsync(
                "UPDATE Forms SET email = @email, userId = @userId WHERE id = @id",
                new
                {
                    email = e.Email,
                    id = e.AggregateId.ToString(),
                    userId = e.UserId
                });
        }

        private static async Task onFormContactRemoved(IDbConnection conn, FormContactRemoved e)
        {
            await conn.ExecuteAsync(
                "UPDATE Forms SET email = NULL WHERE id = @id",
                new
                {
                    id = e.AggregateId.ToString()
                });
        }

        /// <summary>
        /// Only the status changes here; modified keeps its value until the FormApproved event sets
        /// it.
        /// </summary>
        private static async Task onFormApproving(IDbConnection conn, FormApproving e)
        {
            await conn.ExecuteAsync(
                "UPDATE Forms SET status = @status WHERE id = @id",
                new
                {
                    id = e.AggregateId.ToString(),
                    status = Dtos.FormStatus.Approving
                });
        }

        /// <summary>
        /// Runs two statements in one command: it inserts the rejection, then points the form at
        /// it, sets the form back to Saved and stamps modified. Both run inside the caller's
        /// transaction, so if the update fails the rollback also undoes the insert.
        /// </summary>
        private static async Task onFormRejected(IDbConnection conn, FormRejected e)
        {
            await conn.ExecuteAsync(@"INSERT INTO Rejections (id, formId, comments, userId, timestamp) VALUES (@id, @formId, @comments, @userId, @timestamp); UPDATE Forms SET rejectionId = @id, status = @status, modified = @timestamp WHERE id = @formId;",
                new
            {
                id = e.Id.ToString(),
                formId = e.AggregateId.ToString(),
                comments = e.Comments,
                userId = e.UserId,
                status = Dtos.FormStatus.Saved,
                timestamp = e.Timestamp.ToString()
            });
        }

        private static async Task onFormDeleted(IDbConnection conn, FormDeleted e)
        {
            await conn.ExecuteAsync(
                "UPDATE Forms SET status = @status, modified = @timestamp WHERE id = @id",
                new
                {
                    id = e.AggregateId.ToString(),
                    status = Dtos.FormStatus.Deleted,
                    timestamp = e.Timestamp.ToString()
                });
        }

        /// <summary>
        /// Stores the campaign id as text; the form is updated whether or not a Campaigns row with
        /// that id exists yet.
        /// </summary>
        private static async Task onFormAssignedToCampaign(IDbConnection conn, FormAssignedToCampaign e)
        {
            await conn.ExecuteAsync(
                "UPDATE Forms SET campaignId = @campaignId WHERE id = @id",
                new
                {
                    id = e.AggregateId.ToString(),
                    campaignId = e.CampaignId.ToString()
                });
        }

        private static async Task onFormUnassignedFromCampaign(IDbConnection conn, FormUnassignedFromCampaign e)
        {
            await conn.ExecuteAsync(
                "UPDATE Forms SET campaignId = NULL WHERE id = @id",
                new
                {
                    id = e.AggregateId.ToString()
                });
        }

        /// <summary>
        /// Clearing rejectionId means a resubmitted form no longer points at its last rejection,
        /// while the row in Rejections is kept.
        /// </summary>
        private static async Task onFormSubmitted(IDbConnection conn, FormSubmitted e)
        {
            await conn.ExecuteAsync(
                "UPDATE Forms SET status = @status, rejectionId = null, modified = @timestamp WHERE id = @id",
                new
                {
                    id = e.AggregateId.ToString(),
                    status = Dtos.FormStatus.Submitted,
                    timestamp = e.Timestamp.ToString()
                });
        }

        /// <summary>
        /// Records which submission is in progress for the form; FormSubmitted later sets the final
        /// status but leaves submissionId as it is.
        /// </summary>
        private static async Task onFormSubmitting(IDbConnection conn, FormSubmitting e)
        {
            await conn.ExecuteAsync(
                "UPDATE Forms SET status = @status, submissionId = @submissionId WHERE id = @id",
                new
                {
                    id = e.AggregateId.ToString(),
                    status = Dtos.FormStatus.Submitting,
                    submissionId = e.SubmissionId.ToString()
                });
        }

        /// <summary>
        /// New campaigns start active, with no expiry until a CampaignExpirySet event arrives.
        /// </summary>
        private static async Task onCampaignCreated(IDbConnection conn, CampaignCreated e)
        {
            await conn.ExecuteAsync(
                        "INSERT INTO Campaigns (id, pageId, active, name) VALUES (@id, @pageId, @active, CAST(@name AS TEXT))",
                        new
                        {
                            id = e.CampaignId.ToString(),
                            pageId = e.PageId,
                            active = true,
                            name = e.Name
                        });
        }

        private static async Task onCampaignRenamed(IDbConnection conn, CampaignRenamed e)
        {
            await conn.ExecuteAsync(
                "UPDATE Campaigns SET name = CAST(@name AS TEXT) WHERE id = @id",
                new
                {
                    id = e.AggregateId.ToString(),
                    name = e.Name
                });
        }

        private static async Task onCampaignExpiryRemoved(IDbConnection conn, CampaignExpiryRemoved e)
        {
            await conn.ExecuteAsync(
                "UPDATE Campaigns SET expiry = NULL WHERE id = @id",
                new
                {
                    id = e.AggregateId.ToString()
                });
        }

        /// <summary>
        /// Stores the expiry in the round-trip "o" format. This handler and onCampaignExpirySet run
        /// the same statement, so the last expiry event wins.
        /// </summary>
        private static async Task onCampaignExpiryChanged(IDbConnection conn, CampaignExpiryChanged e)
        {
            await conn.ExecuteAsync(
                "UPDATE Campaigns SET expiry = @expiry WHERE id = @id",
                new
                {
                    id = e.AggregateId.ToString(),
                    expiry = e.Expiry.ToString("o")
                });
        }

        private static async Task onCampaignExpirySet(IDbConnection conn, CampaignExpirySet e)
        {
            await conn.ExecuteAsync(
                "UPDATE Campaigns SET expiry = @expiry WHERE id = @id",
                new
                {
                    id = e.AggregateId.ToString(),
                    expiry = e.Expiry.ToString("o")
                });
        }

        /// <summary>
        /// SQLite has no boolean type; active holds 0 or 1 and is written as an integer here and in
        /// onCampaignOpened.
        /// </summary>
        private static async Task onCampaignClosed(IDbConnection conn, CampaignClosed e)
        {
            await conn.ExecuteAsync(
                "UPDATE Campaigns SET active = 0 WHERE id = @id",
                new
                {
                    id = e.AggregateId.ToString()
                });
        }

        private static async Task onCampaignOpened(IDbConnection conn, CampaignOpened e)
        {
            await conn.ExecuteAsync(
                "UPDATE Campaigns SET active = 1 WHERE id = @id",
                new
                {
                    id = e.AggregateId.ToString()
                });
        }

        /// <summary>
        /// Adapts a handler that takes a concrete event type to the untyped form kept in Handlers.
        /// The cast inside always succeeds in practice, because handle looks the delegate up by the
        /// event's exact runtime type.
        /// </summary>
        private static void register<TEvent>(Func<IDbConnection, TEvent, Task> handler) where TEvent : class, IDomainEvent
        {
            Handlers.Add(typeof(TEvent), (IDbConnection connection, IDomainEvent e) =>
            {
                return handler(connection, (TEvent)e);
            });
        }

        /// <summary>
        /// Returns an already opened connection that the caller owns and has to dispose. Under
        /// Microsoft.Data.Sqlite's default mode, opening creates the database file if it does not
        /// exist.
        /// </summary>
        private async Task<SqliteConnection> createConnection()
        {
            var conn = new SqliteConnection(_connectionString);
            await conn.OpenAsync();
            return conn;
        }

        /// <summary>
        /// Wraps a single event in a one-element batch, so it gets its own connection and
        /// transaction.
        /// </summary>
        public Task Handle(IDomainEvent @event)
        {
            return Handle(new[] { @event });
        }

        /// <summary>
        /// All events in the call share one connection and one transaction, and they are applied in
        /// the order given. If a handler throws, Commit is never reached and disposing the
        /// transaction rolls back every change from this call. An empty sequence opens a connection
        /// and commits an empty transaction.
        /// </summary>
        public async Task Handle(IEnumerable<IDomainEvent> events)
        {
            using (var conn = await createConnection())
            {
                using (var txn = conn.BeginTransaction())
                {
                    foreach (var e in events)
                    {
                        // Handlers run one after another and are never run in parallel, because
                        // they share one connection and later events can depend on rows written by
                        // earlier ones.
                        await handle(conn, e);
                    }
                    txn.Commit();
                }
            }
        }

        private async Task handle(SqliteConnection conn, IDomainEvent domainEvent)
        {
            // Lookup uses the concrete runtime type and not the declared IDomainEvent, which is
            // how the Handlers keys were registered.
            var eventType = domainEvent.GetType();

            if (Handlers.TryGetValue(eventType, out var handler))
            {
                _logger.Verbose("Handler found for {type}", eventType);
                var sw = new Stopwatch();

                try
                {
                    sw.Start();
                    await handler(conn, domainEvent);
                    sw.Stop();

                    _logger.Verbose("Handler for {type} called successfully in {elapsed}", eventType, sw.Elapsed);
                }
                catch (Exception e)
                {
                    // The failure is logged with the event type, then rethrown with throw; so the
                    // original stack trace is kept and the caller's transaction rolls back.
                    _logger.Error(e, "Handler for {type} failed", eventType);
                    throw;
                }
            }
            else
            {
                // Events without a registered handler are skipped without an error, which lets the
                // stream hold event types the read model ignores.
                _logger.Verbose("Non handler for {type} found", eventType);
            }
        }

        /// <summary>
        /// Every statement uses IF NOT EXISTS, so running Bootstrap on an existing database changes
        /// nothing; the whole script runs in one transaction and is committed together.
        /// </summary>
        public async Task Bootstrap(CancellationToken cancellationToken)
        {
            using (var conn = await createConnection())
            {
                using (var txn = conn.BeginTransaction())
                {
                    await conn.ExecuteAsync(
                        @"
CREATE TABLE IF NOT EXISTS Forms
(
id STRING PRIMARY KEY,
pageId STRING NOT NULL,
token STRING,
status INTEGER NOT NULL,
submissionId STRING REFERENCES Submissions(id),
campaignId STRING REFERENCES Campaigns(id),
rejectionId STRING REFERENCES Rejections(id),
modified STRING NOT NULL,
created STRING NOT NULL,
email STRING,
userId STRING
);

CREATE TABLE IF NOT EXISTS Submissions
(
id STRING PRIMARY KEY,
formId STRING NOT NULL REFERENCES Forms(id),
status INTEGER NOT NULL,
paymentId STRING REFERENCES Payments(id),
userId STRING
);

CREATE TABLE IF NOT EXISTS Campaigns
(
id STRING PRIMARY KEY,
pageId STRING NOT NULL,
active INTEGER NOT NULL,
name STRING NOT NULL,
expiry STRING
);

CREATE TABLE IF NOT EXISTS Rejections
(
id STRING PRIMARY KEY,
formId STRING NOT NULL REFERENCES Forms(id),
comments STRING,
userId STRING NOT NULL,
timestamp STRING NOT NULL
);

CREATE TABLE IF NOT EXISTS Payments
(
id STRING PRIMARY KEY,
transactionId STRING,
submissionId STRING NOT NULL REFERENCES Submissions(id),
status INTEGER NOT NULL
);

CREATE INDEX IF NOT EXISTS idx_forms_pageId ON Forms (pageId);
CREATE INDEX IF NOT EXISTS idx_forms_token ON Forms (token);
CREATE INDEX IF NOT EXISTS idx_campaign_pageId ON Campaigns (pageId);
", transaction: txn);

                    txn.Commit();
                }
            }
        }
    }
}
