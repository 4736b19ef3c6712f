/*
 * Projects domain events from an event store into SQL Server read tables for forms, submissions,
 * payments, form outputs, campaigns and form history. A static table maps each event's exact
 * runtime type to a handler that runs a Dapper statement inside a transaction it is given. Handle
 * applies a list of events in order on one new connection and, in the same transaction, records
 * the id of the last event in the LastEvent table, so the table changes and that marker commit
 * together or not at all. Replay keeps reading that marker, fetching the next batch from storage
 * and passing it to Handle until no events remain. Bootstrap applies EF Core migrations and then
 * creates the LastEvent table if it is absent.
 */
using System.Data;
using System.Diagnostics;
using Dapper;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Events.Campaign;
using PriraTor.WebApps.Forms.Domain.Events.Payments;
using PriraTor.WebApps.Forms.EF;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using Serilog;
using CampaignClosed = PriraTor.WebApps.Forms.Domain.Events.Campaign.CampaignClosed;
using CampaignCreated = PriraTor.WebApps.Forms.Domain.Events.Campaign.CampaignCreated;
using CampaignOpened = PriraTor.WebApps.Forms.Domain.Events.Campaign.CampaignOpened;
using FormDeleted = PriraTor.WebApps.Forms.Domain.Events.FormDeleted;
using FormHistoryAdded = PriraTor.WebApps.Forms.Domain.Events.History.FormHistoryAdded;
using FormRejected = PriraTor.WebApps.Forms.Domain.Events.Form.FormRejected;
using SubmissionCreated = PriraTor.WebApps.Forms.Domain.Events.Submission.SubmissionCreated;
using SubmissionPaymentRequired = PriraTor.WebApps.Forms.Domain.Events.Submission.SubmissionPaymentRequired;
using SubmissionPaymentSuccessful = PriraTor.WebApps.Forms.Domain.Events.Submission.SubmissionPaymentSuccessful;
using SubmissionPaymentFailed = PriraTor.WebApps.Forms.Domain.Events.Submission.SubmissionPaymentFailed;
using SubmissionManuallyReview = PriraTor.WebApps.Forms.Domain.Events.Submission.SubmissionManuallyReview;
using SubmissionAutomaticallyApprove = PriraTor.WebApps.Forms.Domain.Events.Submission.SubmissionAutomaticallyApprove;
namespace PriraTor.WebApps.Forms.ReadModel;

using System.Data.Common;
using Common.Domain;
using Domain.Events;
using Domain.Events.Outputs;
using Domain.Events.Form;
using System.Linq.Expressions;
using Domain.Events.History;
using Domain.Events.Submission;
using ReadModel.Dtos;
using Domain.Events.Payments;
using PaymentStatus = Domain.Entities.PaymentStatus;
using SubmissionStatus = Domain.Entities.SubmissionStatus;
using FormOutputStatus = Domain.Entities.FormOutputStatus;

public class FormsSqlReadProjector : IFormsProjector
{
    /// <summary>
    /// Used for every SqlConnection that handlers, Handle and LastEvent open; _readContext is used
    /// only for migrations and the LastEvent setup.
    /// </summary>
    private readonly string _connectionString;
    /// <summary>
    /// Filled once by the static constructor and shared by all instances. Keys are exact runtime
    /// types, so handle finds no entry for a subclass of a registered event. Registering the same
    /// type twice would make Dictionary.Add throw during type initialization.
    /// </summary>
    private static readonly IDictionary<Type, Func<IDbTransaction, IDomainEvent, Task>> Handlers = new Dictionary<Type, Func<IDbTransaction, IDomainEvent, Task>>();
    private readonly ILogger _logger = Log.ForContext<FormsSqlReadProjector>();
    private readonly IEventStorage<IDomainEvent> _storage;
    private readonly FormsReadContext _readContext;
    /// <summary>
    /// Upper limit on events fetched per Replay round; each round is one Handle call and so one
    /// transaction.
    /// </summary>
    private int BatchSize = 1000;

    public FormsSqlReadProjector(string connectionString, IEventStorage<IDomainEvent> storage, FormsReadContext readContext)
    {
        _connectionString = connectionString;
        _storage = storage;
        _readContext = readContext;
    }

    static FormsSqlReadProjector()
    {
       // The static constructor runs before the class is first used, so every instance sees the
       // full handler table.
       registerHandlers();
    }

    public async Task Replay(CancellationToken cancellationToken)
    {
        _logger.Information("Starting Forms Sql replay");
        long replayedEvents = 0;
        long? totalEvents = null;

        var timer = new Stopwatch();
        timer.Start();

        // Each round resumes from the stored marker. For example, with 2500 pending events and a
        // batch size of 1000, the rounds apply 1000, 1000 and 500 events, and the fourth round
        // sees a count of zero and stops.
        while (true)
        {
            // Read again every round because Handle moves the marker forward after each committed
            // batch; without that the loop would fetch the same events again.
            var lastEvent = await LastEvent();
            var count = await _storage.GetEventCountSince(lastEvent, cancellationToken);

            if (totalEvents == null)
            {
                _logger.Information("Total events: {total}", count);
            }

            // Only the first round's count is kept as the total, so later progress is measured
            // against the backlog seen at the start.
            totalEvents ??= count;

            if (count == 0) break;

            var batchEvents = (await _storage.GetEventsSince(lastEvent, BatchSize)).ToList();
            // No expected last id is passed, so Handle skips its check of the marker before
            // applying the batch.
            await Handle(batchEvents);

            replayedEvents += batchEvents.LongCount();
            var rate = replayedEvents / timer.Elapsed.TotalSeconds;
            // Remaining time is the events still to go divided by the average rate: 3000 replayed
            // in 10 s gives 300/s, and with 9000 in total (9000 − 3000) / 300 = 20 s remain.
            _logger.Information("Replayed {events} of {totalEvents} ({progress:P2} @ {rate:F2}/s) Remaining {remaining}", replayedEvents, totalEvents, replayedEvents / (double?)totalEvents, rate, TimeSpan.FromSeconds(((double)totalEvents - replayedEvents) / rate));
        }

        timer.Stop();

        _logger.Information("Replayed {events} events in {elapsed} ({rate:F2}/s)", replayedEvents, timer.Elapsed, replayedEvents / timer.Elapsed.TotalSeconds);
    }

    private Task<IEnumerable<IDomainEvent>> getBatch(int batchSize, int batch, IEventStorage<IDomainEvent> storage)
    {
        return storage.GetEvents(batchSize*batch, batchSize);
    }

    /// <summary>
    /// Each call wraps a strongly typed handler and stores it under its event type; an event type
    /// not listed here is passed over by handle.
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
        register<Domain.Events.Form.FormSubmissionFailed>(onFormSubmissionFailed);
        register<SubmissionCreated>(onSubmissionCreated);
        register<Domain.Events.Submission.SubmissionStarted>(onSubmissionStarted);
        register<Domain.Events.Submission.SubmissionComplete>(onSubmissionComplete);
        register<Domain.Events.Form.SubmissionFailed>(onSubmissionFailed);
        register<SubmissionPaymentRequired>(onSubmissionPaymentRequired);
        register<SubmissionPaymentSkipped>(onSubmissionPaymentSkipped);
        register<Domain.Events.Submission.SubmissionPaymentStarted>(onSubmissionPaymentStarted);
        register<SubmissionPaymentSuccessful>(onSubmissionPaymentSuccess);
        register<SubmissionPaymentFailed>(onSubmissionPaymentFailed);
        register<SubmissionManuallyReview>(onSubmissionManualReview);
        register<SubmissionAutomaticallyApprove>(onSubmissionAutomaticallyApprove);
        register<CampaignCreated>(onCampaignCreated);
        register<CampaignRenamed>(onCampaignRenamed);
        register<CampaignExpirySet>(onCampaignExpirySet);
        register<CampaignExpiryChanged>(onCampaignExpiryChanged);
        register<CampaignExpiryRemoved>( onCampaignExpiryRemoved);
        register<CampaignClosed>(onCampaignClosed);
        register<CampaignOpened>(onCampaignOpened);
        register<Domain.Events.Payments.PaymentCreated>(onPaymentCreated);
        register<Domain.Events.Payments.PaymentStarted>(onPaymentStarted);
        register<Domain.Events.Payments.PaymentSuccessful>(onPaymentSuccessful);
        register<Domain.Events.Payments.PaymentFailed>(onPaymentFailed);
        register<Domain.Events.Outputs.FormOutputCreated>(onFormOutputCreated);
        register<Domain.Events.Outputs.FormOutputStarted>(onFormOutputStarted);
        register<Domain.Events.Outputs.FormOutputFailed>(onFormOutputFailed);
        register<Domain.Events.Outputs.FormOutputCompleted>(onFormOutputCompleted);
        register<Domain.Events.Outputs.FormOutputRetry>(onFormOutputRetry);
        register<FormHistoryAdded>(onFormHistoryAdded);
    }

    /// <summary>
    /// The row timestamp is the event time, so a replay keeps the submission's own time.
    /// </summary>
    private static async Task onSubmissionCreated(IDbTransaction txn, SubmissionCreated e)
    {
        // Every submission row starts at Created; paymentId is filled in later by
        // onSubmissionPaymentStarted, and status moves on through the Started, Complete and
        // failure handlers below.
        await txn.Connection.ExecuteAsync("INSERT INTO Submissions " +
                                              "(id, formId, status, userId, timestamp, sessionId) " +
                                              "VALUES (@id, @formId, @status, @userId, @timestamp, @sessionId)",
                                              new
                                              {
                                                  id = e.SubmissionId,
                                                  formId = e.FormId,
                                                  status = SubmissionStatus.Created,
                                                  userId = e.UserId,
                                                  timestamp = e.Timestamp,
                                                  sessionId = e.SessionId
                                              }, txn);
    }
    
     /// <summary>
     /// Registered so the event type has an entry, but it writes nothing; the same holds for the
     /// other handlers here that only return Task.CompletedTask.
     /// </summary>
     private static Task onSubmissionAutomaticallyApprove(IDbTransaction arg1, SubmissionAutomaticallyApprove arg2)
    {
        return Task.CompletedTask;
    }

    private static Task onSubmissionManualReview(IDbTransaction arg1, SubmissionManuallyReview arg2)
    {
        return Task.CompletedTask;
    }

    private static async Task onSubmissionPaymentFailed(IDbTransaction txn, SubmissionPaymentFailed e)
    {
        // A failed submission payment marks the submission itself Failed; the Payments row is
        // updated separately by onPaymentFailed when that event arrives.
        await txn.Connection.ExecuteAsync("UPDATE Submissions SET status = @Status WHERE id = @Id", new {Status = SubmissionStatus.Failed,  Id = e.AggregateId }, txn);
    }

    private static Task onSubmissionPaymentSuccess(IDbTransaction txn, SubmissionPaymentSuccessful e)
    {
        return Task.CompletedTask;
    }
    
    private static async Task onSubmissionPaymentStarted(IDbTransaction txn, Domain.Events.Submission.SubmissionPaymentStarted e)
    {
        // Only links the submission to its payment through paymentId; the submission's status is
        // left as it was.
        await txn.Connection.ExecuteAsync("UPDATE Submissions SET paymentId = @PaymentId WHERE id = @Id", new {PaymentId = e.PaymentId, Id = e.AggregateId }, txn);
    }

    private static Task onSubmissionPaymentSkipped(IDbTransaction txn, SubmissionPaymentSkipped e)
    {
        return Task.CompletedTask;
    }

    private static Task onSubmissionPaymentRequired(IDbTransaction arg1, SubmissionPaymentRequired arg2)
    {
        return Task.CompletedTask;
    }

    private static async Task onSubmissionFailed(IDbTransaction txn, Domain.Events.Form.SubmissionFailed e)
    {
        await txn.Connection.ExecuteAsync("UPDATE Submissions SET status = @Status WHERE id = @Id", new {Status = SubmissionStatus.Failed,  Id = e.AggregateId }, txn);
    }
    
    private static async Task onSubmissionComplete(IDbTransaction txn, Domain.Events.Submission.SubmissionComplete e)
    {
        await txn.Connection.ExecuteAsync("UPDATE Submissions SET status = @Status WHERE id = @Id", new {Status = SubmissionStatus.Successful,  Id = e.AggregateId }, txn);
    }
    
    private static async Task onSubmissionStarted(IDbTransaction txn, Domain.Events.Submission.SubmissionStarted e)
    {
        // Submission rows are keyed by the event's AggregateId and move Created → Running →
        // Successful here, or to Failed through either failure handler.
        await txn.Connection.ExecuteAsync("UPDATE Submissions SET status = @Status WHERE id = @Id", new {Status = SubmissionStatus.Running,  Id = e.AggregateId }, txn);
    }

    private static async Task onPaymentFailed(IDbTransaction txn, Domain.Events.Payments.PaymentFailed e)
    {
        await txn.Connection.ExecuteAsync("UPDATE Payments SET status = @Status WHERE id = @Id", new {Id = e.AggregateId, Status = PaymentStatus.Failed}, txn);
    }

    private static async Task onPaymentSuccessful(IDbTransaction txn, Domain.Events.Payments.PaymentSuccessful e)
    {
        await txn.Connection.ExecuteAsync("UPDATE Payments SET status = @Status WHERE id = @Id", new {Id = e.AggregateId, Status = PaymentStatus.Successful}, txn);
    }

    private static async Task onPaymentStarted(IDbTransaction txn, Domain.Events.Payments.PaymentStarted e)
    {
        // Records the transaction id from the payment provider and marks the payment Running in
        // one statement.
        await txn.Connection.ExecuteAsync("UPDATE Payments SET transactionId = @TransactionId, status = @Status WHERE id = @Id", new {TransactionId = e.TransactionId, Status = PaymentStatus.Running, Id = e.AggregateId}, txn);
    }

    private static async Task onPaymentCreated(IDbTransaction txn, Domain.Events.Payments.PaymentCreated e)
    {
        // The payment row is keyed by PaymentId and carries the submission it belongs to; later
        // payment events find it through their AggregateId.
        await txn.Connection.ExecuteAsync("INSERT INTO Payments (id, submissionId, status) VALUES (@Id, @SubmissionId, @Status)", new {Id = e.PaymentId, SubmissionId = e.SubmissionId, Status = PaymentStatus.Created}, txn);
    }

    private static async Task onFormOutputFailed(IDbTransaction txn, FormOutputFailed e)
    {
        // Both Failed and Completed set completed to true and stamp finished with the event time,
        // so completed marks that the output has ended rather than that it succeeded.
        await txn.Connection.ExecuteAsync("UPDATE FormOutputs SET status = @Status, completed = @Completed, finished = @Finished WHERE id = @Id", new {Id = e.AggregateId, Completed = true, Finished = e.Timestamp, Status = FormOutputStatus.Failed}, txn);
    }

    private static async Task onFormOutputCompleted(IDbTransaction txn, FormOutputCompleted e)
    {
        await txn.Connection.ExecuteAsync("UPDATE FormOutputs SET status = @Status, completed = @Completed, finished = @Finished WHERE id = @Id", new {Id = e.AggregateId, Completed = true, Finished = e.Timestamp, Status = FormOutputStatus.Successful}, txn);
    }
    
    private static async Task onFormOutputRetry(IDbTransaction txn, FormOutputRetry e)
    {
        // A retry puts the output back to Created and overwrites started with the retry time;
        // completed and finished are left untouched.
        await txn.Connection.ExecuteAsync("UPDATE FormOutputs SET status = @Status, started = @Started WHERE id = @Id", new {Status = FormOutputStatus.Created, Started = e.Timestamp, Id = e.AggregateId}, txn);
    }

    private async static Task onFormOutputStarted(IDbTransaction txn, FormOutputStarted e)
    {
        await txn.Connection.ExecuteAsync("UPDATE FormOutputs SET status = @Status, started = @Started WHERE id = @Id", new {Status = FormOutputStatus.Running, Id = e.AggregateId, Started = e.Timestamp}, txn);
    }

    private static async Task onFormOutputCreated(IDbTransaction txn, FormOutputCreated e)
    {
        // Inserted with completed false; started and finished are filled in later by the Started,
        // Completed and Failed handlers.
        await txn.Connection.ExecuteAsync("INSERT INTO FormOutputs (id, formId, outputId, status, completed) VALUES (@Id, @FormId, @OutputId, @Status, @Completed)", new {Id = e.FormOutputId, FormId = e.FormId, OutputId = e.OutputId, Completed=false, Status = FormOutputStatus.Created}, txn);
    }

    private static async Task onFormCreated(IDbTransaction txn, FormCreated e)
    { 
        // New forms start as Saved with created and modified both set to the event time.
        await txn.Connection.ExecuteAsync("INSERT INTO Forms " +
                                              "(id, pageId, token, status, created, modified, verificationToken, email, userId) " +
                                              "VALUES (@id, @pageId, @token, @status, @created, @modified, @verificationToken, @email, @userId)", 
                                                new
                                                {
                                                    id = e.FormId,
                                                    pageId = e.PageId,
                                                    token = e.Token,
                                                    status = FormStatus.Saved,
                                                    created = e.Timestamp,
                                                    modified = e.Timestamp,
                                                    verificationToken = e.VerificationToken,
                                                    email = e.Email,
                                                    userId = e.UserId
                                                }, txn);
    }

    private static async Task onFormApproved(IDbTransaction txn, FormApproved e)
    {
        // Approved updates modified, whereas Approving, Submitting, contact and campaign changes
        // leave modified unchanged.
        await txn.Connection.ExecuteAsync("UPDATE Forms SET status = @status, modified = @modified WHERE id = @id", new
        {
            status = FormStatus.Approved, 
            id = e.AggregateId,
            modified = e.Timestamp
        }, txn);
    }
    
     private static async Task onFormContactChanged(IDbTransaction txn, FormContactChanged e)
    {
            await txn.Connection.ExecuteAsync("UPDATE Forms SET email = @email, userId = @userId WHERE id = @id", new
                                              {
                                                  email = e.Email, 
                                                  id = e.AggregateId,
                                                  userId = e.UserId,
                                              }, txn);
    }

    private static async Task onFormContactRemoved(IDbTransaction txn, FormContactRemoved e)
    {
        // Clears only the email; userId keeps its last value.
        await txn.Connection.ExecuteAsync("UPDATE Forms SET email = NULL WHERE id = @id", new
                                          {
                                              id = e.AggregateId,
                                          }, txn);
    }

    private static async Task onFormApproving(IDbTransaction txn, FormApproving e)
    {
        // Intermediate state between a submit and an approval; modified is not touched.
        await txn.Connection.ExecuteAsync("UPDATE Forms SET status = @status WHERE id = @id", new
                                          {
                                              id = e.AggregateId,
                                              status = FormStatus.Approving
                                          }, txn);
    }

    private static async Task onFormRejected(IDbTransaction txn, FormRejected e)
    {
        // Two statements in one batch: the rejection row is inserted, and the form points to it
        // through rejectionId and returns to Saved. The event's Id becomes the rejection's id, and
        // AggregateId is the form.
        await txn.Connection.ExecuteAsync("INSERT INTO Rejections (id, formId, comments, userId, timestamp) VALUES (@id, @formId, @comments, @userId, @timestamp); " +
                                              "UPDATE Forms SET rejectionId = @id, status = @status, modified = @timestamp WHERE id = @formId;", 
                                              new
                                              {
                                                  id = e.Id,
                                                  formId = e.AggregateId,
                                                  comments = e.Comments,
                                                  userId = e.UserId,
                                                  status = FormStatus.Saved,
                                                  timestamp = e.Timestamp
                                              }, txn);
    }

    private static async Task onFormDeleted(IDbTransaction txn, PriraTor.WebApps.Forms.Domain.Events.FormDeleted e)
    {
        // The form row is kept and only marked Deleted, so later events for the same id still find
        // it.
        await txn.Connection.ExecuteAsync("UPDATE Forms SET status = @status, modified = @timestamp WHERE id = @id", new
                                          {
                                              id = e.AggregateId,
                                              status = FormStatus.Deleted,
                                              timestamp = e.Timestamp
      
                                          }, txn);
    }
    
    private static async Task onFormAssignedToCampaign(IDbTransaction txn, Domain.Events.Form.FormAssignedToCampaign e)
    {
        await txn.Connection.ExecuteAsync("UPDATE Forms SET campaignId = @campaignId WHERE id = @id", new
        {
            id = e.AggregateId,
            campaignId = e.CampaignId
        }, txn);
    }
    
    private static async Task onFormUnassignedFromCampaign(IDbTransaction txn, FormUnassignedFromCampaign e)
    {
        await txn.Connection.ExecuteAsync("UPDATE Forms SET campaignId = NULL WHERE id = @id", new
                                          {
                                              id = e.AggregateId,
                                          }, txn);
    }
    
    private static async Task onFormSubmitted(IDbTransaction txn, Domain.Events.Form.FormSubmitted e)
    {
        // Clears rejectionId so a resubmitted form no longer points at an earlier rejection.
        await txn.Connection.ExecuteAsync("UPDATE Forms SET status = @status, rejectionId = null, modified = @timestamp WHERE id = @id", new
                                          {
                                              id = e.AggregateId,
                                              status = FormStatus.Submitted,
                                              timestamp = e.Timestamp
                                          }, txn);
    }
    
    private static async Task onFormSubmitting(IDbTransaction txn, FormSubmitting e)
    {
        // Stores the submission id, which links the form to the Submissions row created by
        // onSubmissionCreated.
        await txn.Connection.ExecuteAsync("UPDATE Forms SET status = @status, submissionId = @submissionId WHERE id = @id", new
                                          {
                                              id = e.AggregateId, 
                                              status = FormStatus.Submitting,
                                              submissionId = e.SubmissionId
                                          }, txn);
    }

    private static async Task onFormSubmissionFailed(IDbTransaction txn, PriraTor.WebApps.Forms.Domain.Events.Form.FormSubmissionFailed e)
    {
        // A failed form submission returns the form to Saved and updates modified; submissionId
        // keeps its value.
        await txn.Connection.ExecuteAsync("UPDATE Forms SET status = @status, modified = @modified WHERE id = @id", new
                                          {
                                              id = e.AggregateId,
                                              status = FormStatus.Saved,
                                              modified = e.Timestamp
                                          }, txn);
    }

    private static async Task onCampaignCreated(IDbTransaction txn, CampaignCreated e)
    {
        // New campaigns are inserted as active; Closed and Opened later set active to 0 and 1.
        await txn.Connection.ExecuteAsync("INSERT INTO Campaigns (id, pageId, active, name) VALUES (@id, @pageId, @active, CAST(@name AS TEXT))", new
        {
            id = e.CampaignId,
            pageId = e.PageId,
            active = true,
            name = e.Name
        }, txn);
    }

    private static async Task onCampaignRenamed(IDbTransaction txn, CampaignRenamed e)
    {
        await txn.Connection.ExecuteAsync("UPDATE Campaigns SET name = CAST(@name AS TEXT) WHERE id = @id", new
        {
            id = e.AggregateId,
            name = e.Name
        }, txn);
    }

    private static async Task onCampaignExpiryRemoved(IDbTransaction txn, CampaignExpiryRemoved e)
    {
        await txn.Connection.ExecuteAsync("UPDATE Campaigns SET expiry = NULL WHERE id = @id", new { id = e.AggregateId}, txn);
    }

    private static async Task onCampaignExpiryChanged(IDbTransaction txn, CampaignExpiryChanged e)
    {
        // Expiry is written as an ISO 8601 round-trip string ("o" format) rather than as a date
        // parameter; Set and Changed write it the same way.
        await txn.Connection.ExecuteAsync("UPDATE Campaigns SET expiry = @expiry WHERE id = @id", new
        {
            id = e.AggregateId,
            expiry = e.Expiry.ToString("o")
        }, txn);
    }

    private static async Task onCampaignExpirySet(IDbTransaction txn, CampaignExpirySet e)
    {
        await txn.Connection.ExecuteAsync("UPDATE Campaigns SET expiry = @expiry WHERE id = @id", new
        {
            id = e.AggregateId,
            expiry = e.Expiry.ToString("o")
        }, txn);
    }

    private static async Task onCampaignClosed(IDbTransaction txn, CampaignClosed e)
    {
        await txn.Connection.ExecuteAsync("UPDATE Campaigns SET active = 0 WHERE id = @id", new
        {
            id = e.AggregateId
        }, txn);
    }

    private static async Task onCampaignOpened(IDbTransaction txn, CampaignOpened e)
    {
        await txn.Connection.ExecuteAsync("UPDATE Campaigns SET active = 1 WHERE id = @id", new
        {
            id = e.AggregateId
        }, txn);
    }

    private async static Task onFormHistoryAdded(IDbTransaction txn, FormHistoryAdded e)
    {
        // User is bracketed because USER is a reserved word in T-SQL. The row id comes from the
        // event and every other column from its HistoryDto.
        await txn.Connection.ExecuteAsync("INSERT INTO FormHistory (Id, FormId, Type, [User], Payload, Timestamp) VALUES (@id, @formId, @type, @user, @payload, @timestamp)", 
                                              new {id = e.Id, formId = e.HistoryDto.FormId, type = e.HistoryDto.Type, user = e.HistoryDto.User, payload = e.HistoryDto.Payload, timestamp = e.HistoryDto.Timestamp}, txn);
    }
     
    private static void register<TEvent>(Func<IDbTransaction, TEvent, Task> handler) where TEvent : class, IDomainEvent
    {
        // The lambda casts the stored IDomainEvent back to TEvent; handle looks it up by the
        // event's exact runtime type, so the cast matches what was registered.
        Handlers.Add(typeof(TEvent), (transaction, e) => handler(transaction, (TEvent)e));
    }
    
    private async Task<SqlConnection> createConnection()
    {
        // Every call opens a new connection, and the caller owns it and must dispose it.
        var conn = new SqlConnection(_connectionString);
        await conn.OpenAsync();
        return conn;
    }

    public async Task Handle(IDomainEvent @event)
    {
        // A single event goes through the batch path with no expected last id, so no marker check
        // is made.
        await Handle(new[] { @event});
    }
    
    public async Task Handle(IEnumerable<IDomainEvent> events, Guid? last = null)
    {
        // Materialized once so the events are enumerated a single time and can be counted, looped
        // over and read for the first timestamp.
        var domainEvents = events.ToList();
        _logger.Debug("Handling {count} events", domainEvents.Count());
        
        // An empty batch returns before any connection is opened, so the marker stays unchanged.
        if (!domainEvents.Any())
        {
            _logger.Information("No events to be played");
            return;
        }

        await using var conn = await createConnection();
        // The transaction and connection are disposed on every exit; disposing a SqlTransaction
        // that was not committed rolls it back, so a failed handler leaves no partial writes.
        await using var txn = conn.BeginTransaction(IsolationLevel.ReadUncommitted);

        IDomainEvent? currentEvent = null;
        
        try
        {
            IDomainEvent? lastEvent = null;
            // When the caller expects a particular last event, a missing marker or a different id
            // aborts the batch before any handler runs.
            if (last != null)
            {
                _logger.Debug("Checking if last played event is as expected. Expecting {expectedEventId}", last);
                var lastDbEvent = await conn.QueryFirstOrDefaultAsync<Guid?>("SELECT eventId FROM LastEvent", transaction: txn);

                if (lastDbEvent == null || lastDbEvent != last.Value)
                {
                    _logger.Warning("Last played was {lastEventId} which is not as expected ({expectedEventId})", lastDbEvent, last);
                    await txn.RollbackAsync();
                    
                    throw new Exception("Last event replayed is not as expected");                    
                }
            }
          
            foreach (var e in domainEvents)
            {
                // Kept outside the try block's scope so the catch can log which event was being
                // handled when it failed.
                currentEvent = e;
                _logger.Verbose("Handling event {eventId}", e.Id);
                await handle(txn, e);
                // Set for every event, even those with no registered handler, so the marker moves
                // past unhandled types too.
                lastEvent = e;
            }

            _logger.Information("Setting last event to {eventId}", lastEvent.Id);
            // Runs in the same transaction as the handlers, so the marker only advances if every
            // event in the batch was applied.
            await setLastEvent(txn, lastEvent, last);
            await txn.CommitAsync();

            _logger.Information("Successfully played from previous event {startEventId} to {endEventId}", last, lastEvent.Id);            
            // The delay is measured from the first event in the batch, so it is the largest delay
            // in that batch.
            _logger.Information("Event projection delay {delay}", DateTimeOffset.UtcNow - domainEvents.First().Timestamp);
        }
        catch (Exception e)
        {
            // Logs the failing event id, which is null if the failure happened before the first
            // event, then rethrows so the caller sees the error.
            _logger.Error(e, "Projections failed for event {eventId}", currentEvent?.Id);
            throw;    
        }
    }

    private async Task handle(SqlTransaction txn, IDomainEvent domainEvent)
    {
        var eventType = domainEvent.GetType();

        // Types with no entry are logged at verbose level and skipped without error.
        if (Handlers.TryGetValue(eventType, out var handler))
        {
            _logger.Verbose("Handler found for {type}", eventType);
            var sw = new Stopwatch();
            try
            {
                sw.Start();
                await handler(txn, domainEvent);
                sw.Stop();
                _logger.Verbose("Handler for {type} called successfully in {elapsed}", eventType, sw.Elapsed);
            }
            catch (Exception e)
            {
                // The handler's exception is logged with its event type and rethrown, so Handle's
                // transaction is not committed.
                _logger.Error(e, "Handler for {type} failed", eventType);
                
                throw;
            }
        }
        else
        {
            _logger.Verbose("Non handler for {type} found", eventType);
        }
    }


    public async Task Bootstrap(CancellationToken cancellationToken)
    {
        // Order matters: migrations create the schema, and postMigration then adds LastEvent,
        // which Handle, Replay and LastEvent depend on.
        await preMigration();
        await migrate();
        await postMigration();
    }

    private async Task migrate()
    {
        _logger.Debug("Migrating Db from current state");
        await _readContext.Database.MigrateAsync();
    }

    private async Task preMigration()
    {
        var creator = _readContext.Database.GetService<IRelationalDatabaseCreator>();
        if (await creator.ExistsAsync())
        {
            _logger.Debug("DB already exists");
            return;
        }
    }

    private async Task postMigration()
    {
        _logger.Debug("Applying post-migration steps");

        // The LastEvent setup runs through the EF context's own connection and transaction, not
        // through createConnection.
        var txn = await _readContext.Database.BeginTransactionAsync();
        try
        {
            await setupLastEvent(txn.GetDbTransaction());
            txn.Commit();
        }
        finally
        {
            txn.Dispose();
        }
 
    }

    /// <summary>
    /// Returns the stored marker, or null when LastEvent has no row; Replay passes this as the
    /// point to resume from.
    /// </summary>
    public async Task<Guid?> LastEvent()
    {
        await using var conn = await createConnection();
        return await conn.QueryFirstOrDefaultAsync<Guid?>("SELECT TOP 1 eventId FROM LastEvent");
    }

    private async Task setLastEvent(SqlTransaction txn, IDomainEvent last, Guid? currentId)
    {
        // When a row exists, its eventId must equal CurrentId or error 70001 aborts the batch;
        // otherwise that row is updated. An empty table gets its first row inserted, so this code
        // keeps LastEvent to a single row.
        await txn.Connection.ExecuteAsync(@"
/*INSERT OR REPLACE INTO LastEvent (Key, EventId, Timestamp) VALUES ('event', @EventId, @Timestamp)*/
IF EXISTS (SELECT * FROM LastEvent)
    IF (SELECT TOP 1 eventId FROM LastEvent) != @CurrentId
        THROW 70001, 'Event provided is not as expected. Failing update to read model', 1;
    ELSE
        UPDATE LastEvent SET eventId = @EventId, timestamp = @Timestamp
ELSE
    INSERT INTO LastEvent (eventId, timestamp) VALUES (@EventId, @Timestamp)
", new {EventId = last.Id, Timestamp = DateTimeOffset.UtcNow, CurrentId = currentId}, txn);
    }
    private async Task setupLastEvent(DbTransaction txn)
    {
        _logger.Debug("Adding LastEvent table");
        // Creates the table only if it does not already exist, so repeated Bootstrap runs keep the
        // stored marker.
        await txn.Connection.ExecuteAsync(@"
    IF NOT EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[LastEvent]') AND type in (N'U'))
    CREATE TABLE [dbo].[LastEvent]
    (
        eventId   UNIQUEIDENTIFIER NOT NULL, 
        timestamp DATETIME           NOT NULL
    )
", transaction: txn);
   }
}
