/*
 * Projects domain events from an event store into a SQLite read database through Dapper SQL
 * against the Forms, Submissions, Payments, FormOutputs, Campaigns, Rejections and FormHistory
 * tables. A static table maps each event type to a handler. Handle opens a new connection per
 * call, applies a sequence of events in one transaction and records the id of the last one in a
 * single-row LastEvent table. Replay reads that marker, asks the store for the events after it and
 * feeds them through Handle in batches until none remain. Bootstrap runs the EF migrations and
 * then creates LastEvent, so it has to run before anything queries that table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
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
using PriraTor.WebApps.Forms.Domain.Events.History;
using PriraTor.WebApps.Forms.Domain.Events.Outputs;
using PriraTor.WebApps.Forms.Domain.Events.Payments;
using PriraTor.WebApps.Forms.Domain.Events.Submission;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.ReadModel.Dtos;
using FormStatus = PriraTor.WebApps.Forms.ReadModel.Dtos.FormStatus;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using Serilog;

namespace PriraTor.WebApps.Forms.ReadModel
{
    /// <summary>
    /// Each Handle call has its own connection and transaction, so a batch of events is committed
    /// or discarded as a whole.
    /// </summary>
    public class FormsSqliteReadProjector:IFormsProjector
    {
        private readonly string _connectionString;
        /// <summary>
        /// Static and filled once by the static constructor, so every instance shares one table. It
        /// is keyed by the exact runtime type, so a subclass of a registered event finds no
        /// handler.
        /// </summary>
        private static readonly IDictionary<Type, Func<IDbConnection, IDomainEvent, Task>> Handlers = new Dictionary<Type, Func<IDbConnection, IDomainEvent, Task>>();

        private readonly IEventStorage<IDomainEvent> _storage;
        private readonly FormsReadContext _readContext;
        private readonly ILogger _logger = Log.ForContext<FormsSqliteReadProjector>();
        /// <summary>
        /// Upper bound on how many events Replay requests from the store per loop pass.
        /// </summary>
        private int BatchSize = 1000;

        public FormsSqliteReadProjector(
            string connectionString,
            IEventStorage<IDomainEvent> storage,
            FormsReadContext readContext)
        {
            _connectionString = connectionString;
            _storage = storage;
            _readContext = readContext;
        }

        /// <summary>
        /// Runs before first use of the type, so Handlers is complete before any instance can
        /// handle an event.
        /// </summary>
        static FormsSqliteReadProjector()
        {
            registerHandlers();
        }

        /// <summary>
        /// Loops until the store reports no events after the stored marker. Each batch goes through
        /// Handle, which advances the marker, so the next pass starts after the batch just written.
        /// </summary>
        public async Task Replay(CancellationToken cancellationToken)
        {
            _logger.Information("Starting Forms Sqlite replay");
            var replayedEvents = 0L;
            long? totalEvents = null;
            var timer = new System.Diagnostics.Stopwatch();
            timer.Start();
            while (true)
            {
                // The marker is re-read every pass instead of being kept in memory, so progress
                // always follows what was actually committed.
                var lastEvent = await LastEvent();
                // Only the first pass sets totalEvents; later counts shrink as the marker advances
                // and are used only to decide whether to stop.
                var eventCount = await _storage.GetEventCountSince(lastEvent, cancellationToken);
                if (totalEvents == null)
                {
                    _logger.Information("Total events: {total}", eventCount);
                }
                totalEvents ??= eventCount;

                if (eventCount == 0)
                {
                    break;
                }
                
                // A batch may be shorter than BatchSize when fewer events remain.
                var batchEvents = (await _storage.GetEventsSince(lastEvent, BatchSize))
                    .ToList();

                // No expected last id is passed, so Handle does not check the stored marker
                // against one here.
                await Handle(batchEvents);
                replayedEvents += batchEvents.LongCount();

                // Events per second since start. For example, 3000 events replayed in 6 seconds
                // gives 500/s; with a total of 10000 the logged remaining time is (10000 - 3000) /
                // 500 = 14 seconds.
                var rate = replayedEvents / timer.Elapsed.TotalSeconds;
                _logger.Information(
                    "Replayed {events} of {totalEvents} ({progress:P2} @ {rate:F2}/s) Remaining {remaining}",
                    replayedEvents,
                    totalEvents,
                    (double)replayedEvents / totalEvents,
                    rate,
                    TimeSpan.FromSeconds((totalEvents.Value - replayedEvents) / rate));
            }
            
            timer.Stop();

            _logger.Information("Replayed {events} events in {elapsed} ({rate:F2}/s)",
                replayedEvents,
                timer.Elapsed,
                replayedEvents / timer.Elapsed.TotalSeconds);
        }
        
        /// <summary>
        /// Offset paging: the start index is batchSize * batch, so batch 2 with size 1000 asks for
        /// events from index 2000.
        /// </summary>
        Task<IEnumerable<IDomainEvent>> getBatch(int batchSize, int batch, IEventStorage<IDomainEvent> storage)
        {
            return storage.GetEvents(batchSize * batch, batchSize);
        }

         /// <summary>
         /// Each event type is registered once, and Dictionary.Add throws on a second registration.
         /// Event types without an entry are logged and skipped by handle.
         /// </summary>
         private static void registerHandlers()
         {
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
             register<FormSubmissionFailed>(onFormSubmissionFailed);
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
             register<CampaignCreated>(onCampaignCreated);
             register<CampaignRenamed>(onCampaignRenamed);
             register<CampaignExpirySet>(onCampaignExpirySet);
             register<CampaignExpiryChanged>(onCampaignExpiryChanged);
             register<CampaignExpiryRemoved>(onCampaignExpiryRemoved);
             register<CampaignClosed>(onCampaignClosed);
             register<CampaignOpened>(onCampaignOpened);
             register<PaymentCreated>(onPaymentCreated);
             register<PaymentStarted>(onPaymentStarted);
             register<PaymentSuccessful>(onPaymentSuccessful);
             register<PaymentFailed>(onPaymentFailed);
             register<FormOutputCreated>(onFormOutputCreated);
             register<FormOutputStarted>(onFormOutputStarted);
             register<FormOutputFailed>(onFormOutputFailed);
             register<FormOutputCompleted>(onFormOutputCompleted);
             register<FormOutputRetry>(onFormOutputRetry);
             register<FormHistoryAdded>(onFormHistoryAdded);
         }
         
         /// <summary>
         /// The row timestamp is the event time, so a replay keeps the submission's own time.
         /// </summary>
         private static async Task onSubmissionCreated(IDbConnection conn, SubmissionCreated e)
         {
             await conn.ExecuteAsync(
                 @"INSERT INTO Submissions (id, formId, status, userId, timestamp, sessionId) VALUES (@id, @formId, @status, @userId, @timestamp, @sessionId)",
                 new { id = e.SubmissionId, formId = e.FormId, status = SubmissionStatus.Created, userId = e.UserId, timestamp = e.Timestamp, sessionId = e.SessionId});
         }

         /// <summary>
         /// Registered with no SQL, so these events are recognised and still count toward the
         /// last-event marker but change no rows.
         /// </summary>
         private static Task onSubmissionAutomaticallyApprove(IDbConnection arg1, SubmissionAutomaticallyApprove arg2)
         {
             return Task.CompletedTask;
         }

         private static Task onSubmissionManualReview(IDbConnection arg1, SubmissionManuallyReview arg2)
         {
             return Task.CompletedTask;
         }

         /// <summary>
         /// A failed payment marks the whole submission Failed, the same status that
         /// onSubmissionFailed writes.
         /// </summary>
         private static async  Task onSubmissionPaymentFailed(IDbConnection conn, SubmissionPaymentFailed e)
         {
             await conn.ExecuteAsync(@"UPDATE Submissions SET status = @Status WHERE id = @Id",
                 new {Status = SubmissionStatus.Failed, Id = e.AggregateId});
         }

         private static Task onSubmissionPaymentSuccess(IDbConnection conn, SubmissionPaymentSuccessful e)
         {
             return Task.CompletedTask;
         }

         private static async Task onSubmissionPaymentStarted(IDbConnection conn, SubmissionPaymentStarted e)
         {
             // Only links the payment to the submission; the submission status is left as it was.
             await conn.ExecuteAsync(@"UPDATE Submissions SET paymentId = @PaymentId WHERE id = @Id",
                 new {PaymentId = e.PaymentId, Id = e.AggregateId});
         }

         private static Task onSubmissionPaymentSkipped(IDbConnection conn, SubmissionPaymentSkipped e)
         {
             return Task.CompletedTask;
         }

         private static Task onSubmissionPaymentRequired(IDbConnection arg1, SubmissionPaymentRequired arg2)
         {
             return Task.CompletedTask;
         }

         /// <summary>
         /// Like the other UPDATE handlers, this affects zero rows without error if no row with
         /// that id exists yet.
         /// </summary>
         private static async Task onSubmissionFailed(IDbConnection conn, SubmissionFailed e)
         {
             await conn.ExecuteAsync(@"UPDATE Submissions SET status = @Status WHERE id = @Id",
                 new {Status = SubmissionStatus.Failed, Id = e.AggregateId});
         }

         private static async Task onSubmissionComplete(IDbConnection conn, SubmissionComplete e)
         {
             await conn.ExecuteAsync(@"UPDATE Submissions SET status = @Status WHERE id = @Id",
                 new { Status = SubmissionStatus.Successful, Id = e.AggregateId });
         }
         
         private static async Task onSubmissionStarted(IDbConnection conn, SubmissionStarted e)
         {
             await conn.ExecuteAsync(@"UPDATE Submissions SET status = @Status WHERE id = @Id",
                 new { Status = SubmissionStatus.Running, Id = e.AggregateId });
         }

         /// <summary>
         /// Payment handlers key on the event's AggregateId, which has to match the PaymentId that
         /// onPaymentCreated inserted.
         /// </summary>
         private static async Task onPaymentFailed(IDbConnection conn, PaymentFailed e)
         {
             await conn.ExecuteAsync(@"UPDATE Payments SET status = @Status WHERE id = @Id", new {Id = e.AggregateId, Status = PaymentStatus.Failed});
         }

         private static async Task onPaymentSuccessful(IDbConnection conn, PaymentSuccessful e)
         {
             await conn.ExecuteAsync(@"UPDATE Payments SET status = @Status WHERE id = @Id", new {Id = e.AggregateId, Status = PaymentStatus.Successful});
         }

         /// <summary>
         /// Sets the transaction id and the Running status in one statement, so the two cannot be
         /// seen apart.
         /// </summary>
         private static async Task onPaymentStarted(IDbConnection conn, PaymentStarted e)
         {
             await conn.ExecuteAsync(@"UPDATE Payments SET transactionId = @TransactionId, status = @Status WHERE id = @Id",
                 new {TransactionId = e.TransactionId, Status = PaymentStatus.Running, Id = e.AggregateId});
         }

         /// <summary>
         /// The row starts in Created with no transactionId; onPaymentStarted fills that in later.
         /// </summary>
         private static async Task onPaymentCreated(IDbConnection conn, PaymentCreated e)
         {
             await conn.ExecuteAsync(@"INSERT INTO Payments (id, submissionId, status) VALUES (@Id, @SubmissionId, @Status)",
                 new {Id = e.PaymentId, SubmissionId = e.SubmissionId, Status = PaymentStatus.Created});
         }

         /// <summary>
         /// Failure and completion both set completed to true and stamp finished; only the status
         /// column tells them apart.
         /// </summary>
         private static async Task onFormOutputFailed(IDbConnection conn, FormOutputFailed e)
         {
             await conn.ExecuteAsync(@"UPDATE FormOutputs SET status = @Status, completed = @Completed, finished = @Finished WHERE id = @Id",
                 new {Id = e.AggregateId, Completed = true, Finished = e.Timestamp, Status = FormOutputStatus.Failed});
         }

         private static async Task onFormOutputCompleted(IDbConnection conn, FormOutputCompleted e)
         {
             await conn.ExecuteAsync(
                 @"UPDATE FormOutputs SET status = @Status, completed = @Completed, finished = @Finished WHERE id = @Id",
                 new {Id = e.AggregateId, Completed = true, Finished = e.Timestamp, Status = FormOutputStatus.Successful});
         }

         private static async Task onFormOutputStarted(IDbConnection conn, FormOutputStarted e)
         {
             await conn.ExecuteAsync(@"UPDATE FormOutputs SET status = @Status, started = @Started WHERE id = @Id",
                 new {Status = FormOutputStatus.Running, Started = e.Timestamp, Id = e.AggregateId });
         }

         /// <summary>
         /// Starts with completed false and leaves started and finished unset until the output is
         /// started or finishes.
         /// </summary>
         private static async Task onFormOutputCreated(IDbConnection conn, FormOutputCreated e)
         {
             await conn.ExecuteAsync(@"INSERT INTO FormOutputs (id, formId, outputId, status, completed) VALUES (@Id, @FormId, @OutputId, @Status, @Completed)", 
                 new {Id = e.FormOutputId, FormId = e.FormId, OutputId = e.OutputId, Completed = false, Status = FormOutputStatus.Created});
         }

         /// <summary>
         /// A retry moves the row back to Created and overwrites started with the retry time, while
         /// completed and finished keep their earlier values.
         /// </summary>
         private static async Task onFormOutputRetry(IDbConnection conn, FormOutputRetry e)
         {
             await conn.ExecuteAsync(@"UPDATE FormOutputs SET status = @Status, started = @Started WHERE id = @Id", 
                 new {Id = e.AggregateId, Status = FormOutputStatus.Created, Started = e.Timestamp});
         }

        /// <summary>
        /// created and modified both take the event time, and a new form starts in the Saved
        /// status.
        /// </summary>
        private static async Task onFormCreated(IDbConnection conn, FormCreated e)
        {
            await conn.ExecuteAsync(
                @"INSERT INTO Forms (id, pageId, token, status, created, modified, verificationToken, email, userId) VALUES (@id, @pageId, @token, @status, @created, @modified, @verificationToken, @email, @userId)",
                new { id = e.FormId, pageId = e.PageId, token = e.Token, status = FormStatus.Saved, created = e.Timestamp, modified = e.Timestamp, verificationToken = e.VerificationToken, email = e.Email, userId = e.UserId});
        }

        /// <summary>
        /// Approval updates modified, while the earlier Approving step in onFormApproving leaves it
        /// unchanged.
        /// </summary>
        private static async Task onFormApproved(IDbConnection conn, FormApproved e)
        {
            await conn.ExecuteAsync(
                @"UPDATE Forms SET status = @status, modified = @modified WHERE id = @id",
                new { id = e.AggregateId, status = FormStatus.Approved, modified = e.Timestamp});
        }

        private static async Task onFormContactChanged(IDbConnection conn, FormContactChanged e)
        {
            await conn.ExecuteAsync(@"UPDATE Forms SET email = @email, userId = @userId WHERE id = @id", new {email = e.Email, id = e.AggregateId, userId = e.UserId});
        }

        /// <summary>
        /// Only the email is cleared; userId keeps whatever onFormContactChanged last wrote.
        /// </summary>
        private static async Task onFormContactRemoved(IDbConnection conn, FormContactRemoved e)
        {
            await conn.ExecuteAsync(@"UPDATE Forms SET email = NULL WHERE id = @id", new {id = e.AggregateId});
        }

        private static async Task onFormApproving(IDbConnection conn, FormApproving e)
        {
            await conn.ExecuteAsync(
                @"UPDATE Forms SET status = @status WHERE id = @id",
                new { id = e.AggregateId, status = FormStatus.Approving});
        }

        /// <summary>
        /// Two statements in one command: insert the rejection row, then point the form at it and
        /// return it to Saved. onFormSubmitted later clears rejectionId again.
        /// </summary>
        private static async Task onFormRejected(IDbConnection conn, FormRejected e)
        {
            await conn.ExecuteAsync(
                @"INSERT INTO Rejections (id, formId, comments, userId, timestamp) VALUES (@id, @formId, @comments, @userId, @timestamp); UPDATE Forms SET rejectionId = @id, status = @status, modified = @timestamp WHERE id = @formId;",
                new { id = e.Id, formId = e.AggregateId, comments = e.Comments, userId = e.UserId, status = FormStatus.Saved, timestamp = e.Timestamp});
        }

        /// <summary>
        /// The row is kept and marked Deleted through its status, not removed.
        /// </summary>
        private static async Task onFormDeleted(IDbConnection conn, FormDeleted e)
        {
            await conn.ExecuteAsync(
                @"UPDATE Forms SET status = @status, modified = @timestamp WHERE id = @id",
                new { id = e.AggregateId, status = FormStatus.Deleted, timestamp = e.Timestamp });
        }

        private static async Task onFormAssignedToCampaign(IDbConnection conn, FormAssignedToCampaign e)
        {
            await conn.ExecuteAsync(@"UPDATE Forms SET campaignId = @campaignId WHERE id = @id", new {id = e.AggregateId, campaignId = e.CampaignId});
        }
        
        private static async Task onFormUnassignedFromCampaign(IDbConnection conn, FormUnassignedFromCampaign e)
        {
            await conn.ExecuteAsync(@"UPDATE Forms SET campaignId = NULL WHERE id = @id", new {id = e.AggregateId});
        }

        /// <summary>
        /// Resubmission clears any earlier rejection link along with setting the status.
        /// </summary>
        private static async Task onFormSubmitted(IDbConnection conn, FormSubmitted e)
        {
            await conn.ExecuteAsync(@"UPDATE Forms SET status = @status, rejectionId = null, modified = @timestamp WHERE id = @id", new {id = e.AggregateId, status = FormStatus.Submitted, timestamp = e.Timestamp});
        }

        /// <summary>
        /// Records which submission the form is waiting on; modified is not touched until the
        /// outcome event.
        /// </summary>
        private static async Task onFormSubmitting(IDbConnection conn, FormSubmitting e)
        {
            await conn.ExecuteAsync(@"UPDATE Forms SET status = @status, submissionId = @submissionId WHERE id = @id", new {status = FormStatus.Submitting, id = e.AggregateId, submissionId = e.SubmissionId});
        }

        /// <summary>
        /// A failed submission puts the form back to Saved, the same status a rejection leads to.
        /// </summary>
        private static async Task onFormSubmissionFailed(IDbConnection conn, FormSubmissionFailed e)
        {
            await conn.ExecuteAsync(
                @"UPDATE Forms SET status = @status, modified = @modified WHERE id = @id",
                new { id = e.AggregateId, status = FormStatus.Saved, modified = e.Timestamp});
        }

        /// <summary>
        /// The name is cast to TEXT in SQL so it is stored with text affinity, and new campaigns
        /// start active.
        /// </summary>
        private static async Task onCampaignCreated(IDbConnection conn, CampaignCreated e)
        {
            await conn.ExecuteAsync(@"INSERT INTO Campaigns (id, pageId, active, name) VALUES (@id, @pageId, @active, CAST(@name AS TEXT))", new {id = e.CampaignId, pageId = e.PageId, active = true, name = e.Name});
        }
        
        private static async Task onCampaignRenamed(IDbConnection conn, CampaignRenamed e)
        {
            await conn.ExecuteAsync(@"UPDATE Campaigns SET name = CAST(@name AS TEXT) WHERE id = @id", new { id = e.AggregateId, name = e.Name });
        }

        private static async Task onCampaignExpiryRemoved(IDbConnection conn, CampaignExpiryRemoved e)
        {
            await conn.ExecuteAsync(@"UPDATE Campaigns SET expiry = NULL WHERE id = @id", new { id = e.AggregateId });
        }

        private static async Task onCampaignExpiryChanged(IDbConnection conn, CampaignExpiryChanged e)
        {
            // The expiry is stored as a string in the round-trip "o" format, the same format
            // onCampaignExpirySet uses.
            await conn.ExecuteAsync(@"UPDATE Campaigns SET expiry = @expiry WHERE id = @id", new { id = e.AggregateId, expiry = e.Expiry.ToString("o")});
        }

        private static async Task onCampaignExpirySet(IDbConnection conn, CampaignExpirySet e)
        {
            await conn.ExecuteAsync(@"UPDATE Campaigns SET expiry = @expiry WHERE id = @id", new { id = e.AggregateId, expiry = e.Expiry.ToString("o")});
        }
        
        /// <summary>
        /// active is stored as 0 or 1; onCampaignOpened reverses this.
        /// </summary>
        private static async Task onCampaignClosed(IDbConnection conn, CampaignClosed e)
        {
            await conn.ExecuteAsync(@"UPDATE Campaigns SET active = 0 WHERE id = @id", new { id = e.AggregateId });
        }

        private static async Task onCampaignOpened(IDbConnection conn, CampaignOpened e)
        {
            await conn.ExecuteAsync(@"UPDATE Campaigns SET active = 1 WHERE id = @id", new { id = e.AggregateId });
        }
        
        /// <summary>
        /// All columns except id come from the event's HistoryDto, including the timestamp, so the
        /// row carries the history entry's own time.
        /// </summary>
        private static async Task onFormHistoryAdded(IDbConnection conn, FormHistoryAdded e)
        {
            await conn.ExecuteAsync(@"INSERT INTO FormHistory (id, formId, Type, User, Payload, Timestamp) VALUES (@id, @formId, @type, @user, @payload, @timestamp)", new {id=e.Id, formId = e.HistoryDto.FormId, type = e.HistoryDto.Type, user= e.HistoryDto.User, payload = e.HistoryDto.Payload, timestamp = e.HistoryDto.Timestamp});
        }

        /// <summary>
        /// Wraps the typed handler in an untyped delegate that casts the event. The cast matches
        /// because handle looks a delegate up by the event's exact type.
        /// </summary>
        private static void register<TEvent>(Func<IDbConnection, TEvent, Task> handler) where TEvent : class, IDomainEvent
        {
            Handlers.Add(typeof(TEvent), (connection, e) => handler(connection, (TEvent) e));
        }

        /// <summary>
        /// Every call opens a new connection that the caller disposes. WAL journal mode is set on
        /// each open connection before it is returned.
        /// </summary>
        private async Task<SqliteConnection> createConnection()
        {
            var conn = new SqliteConnection(_connectionString);
            await conn.OpenAsync();
            await conn.ExecuteAsync("PRAGMA journal_mode = wal");

            return conn;
        }

        /// <summary>
        /// A single event goes through the batch path, so it gets the same transaction and marker
        /// update.
        /// </summary>
        public Task Handle(IDomainEvent @event)
        {
            return Handle(new[] {@event});
        }

        /// <summary>
        /// All events and the marker update share one transaction. If anything throws before
        /// Commit, the exception is logged and rethrown, and the transaction is disposed without
        /// being committed.
        /// </summary>
        public async Task Handle(IEnumerable<IDomainEvent> events, Guid? last = null)
        {
            using var conn = await createConnection();
            using var txn = conn.BeginTransaction();
            try
            {
                // Foreign key checks wait until commit, so events within one batch can write rows
                // in any order as long as the final state is consistent.
                await conn.ExecuteAsync("PRAGMA defer_foreign_keys = TRUE");

                IDomainEvent lastEvent = null;
                
                // When an expected last id is given, the stored marker has to equal it. A missing
                // row, an unparseable id or a different id all roll back and throw before any
                // event is applied.
                if (last != null)
                {
                    var eventIdStr = await conn.QueryFirstOrDefaultAsync<string>("SELECT EventId FROM LastEvent LIMIT 1");

                    if (eventIdStr == null || !Guid.TryParse(eventIdStr, out var eventId) || eventId != last.Value)
                    {
                        // stop replay
                        txn.Rollback();
                        throw new Exception("Last event replayed is not as expected");
                    }
                }
                
                // Events are applied in the order given, and the marker takes the id of the last
                // one enumerated, whether or not it had a handler.
                foreach (var e in events)
                {
                    await handle(conn, e);
                    lastEvent = e;
                }

                // An empty sequence leaves the stored marker unchanged.
                if (lastEvent != null)
                {
                    await setLastEvent(conn, lastEvent);
                }
                
                txn.Commit();
            }
            catch (Exception e)
            {
                _logger.Error(e, "Projections failed");
                throw;
            }
        }

        /// <summary>
        /// Looks up the exact runtime type. An event with no handler is only logged at Verbose
        /// level and skipped without error.
        /// </summary>
        private async Task handle(SqliteConnection conn, IDomainEvent domainEvent)
        {
            var eventType = domainEvent.GetType();
            if (Handlers.TryGetValue(eventType, out var handler))
            {
                _logger.Verbose("Handler found for {type}", eventType);
                            
                // Times the handler for Verbose logging only. A handler failure is logged with its
                // type and rethrown, so Handle abandons the whole transaction.
                var sw = new System.Diagnostics.Stopwatch();
                try
                {
                    sw.Start();
                    await handler(conn, domainEvent);
                    sw.Stop();
                    _logger.Verbose("Handler for {type} called successfully in {elapsed}", eventType, sw.Elapsed);
                }
                catch (Exception e)
                {
                    _logger.Error(e, "Handler for {type} failed", eventType);
                    throw;
                }
            }
            else
            {
                _logger.Verbose("Non handler for {type} found", eventType);
            }
        }

        /// <summary>
        /// The order matters: migrations create the read tables, and only afterwards does
        /// PostMigration add LastEvent.
        /// </summary>
        public async Task Bootstrap(CancellationToken cancellationToken)
        {
            await preMigration();
            
            await _readContext.Database.MigrateAsync();

            await PostMigration();
        }

        private async Task PostMigration()
        {
            await setupLastEvent();
        }

        /// <summary>
        /// Only checks whether the database exists and logs it; nothing changes either way.
        /// </summary>
        private async Task preMigration()
        {
            var exists = await _readContext.Database.GetService<IRelationalDatabaseCreator>().ExistsAsync();
            if(exists)
            {
                _logger.Debug("Forms DB already exists. ");
            }
        }

        /// <summary>
        /// CREATE TABLE IF NOT EXISTS makes this harmless to repeat on each bootstrap. Errors are
        /// logged and rolled back but not rethrown, so Bootstrap still completes.
        /// </summary>
        private async Task setupLastEvent()
        {
            using var conn = await createConnection();
            using var txn = conn.BeginTransaction();
            try
            {
                _logger.Debug("Adding LastEvent table");
                await conn.ExecuteAsync(@"CREATE TABLE IF NOT EXISTS LastEvent (
                    Key STRING PRIMARY KEY,
                    EventId TEXT NOT NULL,
                    Timestamp TEXT NOT NULL
                    )");
                
                await txn.CommitAsync();
            }
            catch(Exception e)
            {
                _logger.Error(e, "An error occured when adding LastEvent table");
                await txn.RollbackAsync();
            }
        }

        /// <summary>
        /// The key is always 'event', so INSERT OR REPLACE keeps exactly one row. Timestamp is the
        /// wall-clock time of projection, not the event's time.
        /// </summary>
        private async Task setLastEvent(SqliteConnection conn, IDomainEvent last)
        {
            await conn.ExecuteAsync(
                @"INSERT OR REPLACE INTO LastEvent (Key, EventId, Timestamp)
                     VALUES ('event', @EventId, @Timestamp)",
                new
                {
                    EventId = last.Id,
                    Timestamp = DateTimeOffset.UtcNow
                });
        }

        /// <summary>
        /// Returns null when no row exists or the stored id does not parse as a Guid; a missing
        /// LastEvent table makes the query throw instead.
        /// </summary>
        public async Task<Guid?> LastEvent()
        {
            using var conn = await createConnection();
            var eventIdStr = await conn.QueryFirstOrDefaultAsync<string>("SELECT EventId FROM LastEvent LIMIT 1");

            if (Guid.TryParse(eventIdStr, out var eventId))
            {
                return eventId;
            }

            return default;
        }
    }
}
