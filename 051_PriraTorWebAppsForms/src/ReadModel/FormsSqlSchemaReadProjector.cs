/*
 * Projects domain events into the [FormsRead] SQL Server read tables for forms, submissions,
 * payments, form outputs, campaigns, rejections and form history. A static map sends each event's
 * exact runtime type to a handler, and each handler runs Dapper SQL on a shared transaction.
 * Handle opens a connection, applies a batch of events in order through that map, writes the id of
 * the batch's final event to the LastEvent table and commits, so the projected rows and the
 * checkpoint move together. Replay reads that checkpoint over and over and pulls the next batch
 * from event storage until none remain. Bootstrap applies EF Core migrations and then creates the
 * LastEvent table if it is absent.
 */
using System.Data;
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
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using Serilog;

namespace PriraTor.WebApps.Forms.ReadModel;

public class FormsSqlSchemaReadProjector : IFormsProjector
{
    private readonly string _connectionString;
    /// <summary>
    /// Keyed by the exact event type. It is filled once in the static constructor and then shared,
    /// read-only, by every instance.
    /// </summary>
    private static readonly IDictionary<Type, Func<IDbTransaction, IDomainEvent, Task>> Handlers;
    private readonly IEventStorage<IDomainEvent> _storage;
    private readonly FormsReadContext _readContext;
    private readonly ILogger _logger = Log.ForContext<FormsSqlSchemaReadProjector>();
    /// <summary>
    /// The number of events Replay asks storage for on each pass.
    /// </summary>
    private int BatchSize = 1000;

    /// <summary>
    /// The connection string is used for the raw SqlConnections that handlers write through. The EF
    /// read context is used only for migrations and post-migration setup.
    /// </summary>
    public FormsSqlSchemaReadProjector(string connectionString, IEventStorage<IDomainEvent> storage,
        FormsReadContext readContext)
    {
        _connectionString = connectionString;
        _storage = storage;
        _readContext = readContext;
    }

    /// <summary>
    /// Fills the handler map once per process. Dictionary.Add throws on a duplicate key, so
    /// registering one event type twice makes type initialization fail.
    /// </summary>
    static FormsSqlSchemaReadProjector()
    {
        Handlers = new Dictionary<Type, Func<IDbTransaction, IDomainEvent, Task>>();
        registerHandlers();
    }

    /// <summary>
    /// Each pass starts from the checkpoint that the previous Handle committed, so progress comes
    /// from the database and not from an in-memory offset. The loop ends only when storage reports
    /// zero events after the checkpoint.
    /// </summary>
    public async Task Replay(CancellationToken cancellationToken)
    {
        _logger.Information("Starting [FormsRead].[Forms] Sql replay");
        var replayedEvents = 0L;
        long? totalEvents = null;
        var timer = new System.Diagnostics.Stopwatch();
        timer.Start();
        while (true)
        {
            // LastEvent returns null on an empty table, and that null is passed to storage as the
            // starting point.
            var lastEvent = await LastEvent();
            var count = await _storage.GetEventCountSince(lastEvent, cancellationToken);
            if (totalEvents is null)
                _logger.Information("Total events: {total}", count);
            // The total is fixed on the first pass only, so later passes report progress against
            // the backlog that existed at the start.
            totalEvents ??= count;
            if (count == 0)
                break;
            var batchEvents = (await _storage.GetEventsSince(lastEvent, BatchSize)).ToList();
            // No expected-previous id is passed here, so Handle skips its pre-check. setLastEvent
            // then receives a null CurrentId.
            await Handle(batchEvents);
            replayedEvents += batchEvents.LongCount();
            // Worked example: after 2000 events in 4 seconds, rate is 500/s, progress against a
            // total of 10000 is 20%, and remaining is (10000 - 2000) / 500 = 16 seconds.
            var rate = replayedEvents / timer.Elapsed.TotalSeconds;
            _logger.Information(
                "Replayed {events} of {totalEvents} ({progress:P2} @ {rate:F2}/s) Remaining {remaining}",
                replayedEvents, totalEvents, replayedEvents / (double)totalEvents, rate,
                TimeSpan.FromSeconds((totalEvents.Value - replayedEvents) / rate));
        }

        timer.Stop();
        _logger.Information("Replayed {events} events in {elapsed} ({rate:F2}/s)", replayedEvents, timer.Elapsed,
            replayedEvents / timer.Elapsed.TotalSeconds);
    }

    private Task<IEnumerable<IDomainEvent>> getBatch(int batchSize, int batch, IEventStorage<IDomainEvent> storage) =>
        storage.GetEvents(
            skip: batchSize * batch,
            take: batchSize);

    /// <summary>
    /// Every event type projected into the read model must appear here. An unregistered type is
    /// logged by handle and skipped, yet it still advances the checkpoint. Some registrations point
    /// at handlers that only return a completed task, so those events count as handled without
    /// changing any row.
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
        // Submission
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
        // Campaign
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
        // Outputs
        register<FormOutputCreated>(onFormOutputCreated);
        register<FormOutputStarted>(onFormOutputStarted);
        register<FormOutputFailed>(onFormOutputFailed);
        register<FormOutputCompleted>(onFormOutputCompleted);
        register<FormOutputRetry>(onFormOutputRetry);
        // History
        register<FormHistoryAdded>(onFormHistoryAdded);
    }

    /// <summary>
    /// A submission row begins in the Created status. Later submission events update this row by
    /// the event's AggregateId, so they match only if that equals the SubmissionId stored here.
    /// </summary>
    private static async Task onSubmissionCreated(IDbTransaction txn, SubmissionCreated e)
    {
        await txn.Connection.ExecuteAsync(@"
INSERT INTO [FormsRead].[Submissions] (id, formId, status, userId, timestamp, sessionId) VALUES (@id, @formId, @status, @userId, @timestamp, @sessionId)
",
            new
            {
                id = e.SubmissionId, 
                formId = e.FormId, 
                status = SubmissionStatus.Created, 
                userId = e.UserId, 
                timestamp = e.Timestamp, 
                sessionId = e.SessionId
            }, transaction: txn);
    }

    private static Task onSubmissionAutomaticallyApprove(IDbTransaction arg1, SubmissionAutomaticallyApprove arg2)
    {
        return Task.CompletedTask;
    }

    private static Task onSubmissionManualReview(IDbTransaction arg1, SubmissionManuallyReview arg2)
    {
        return Task.CompletedTask;
    }
    
    /// <summary>
    /// A failed payment marks the whole submission Failed, the same status that SubmissionFailed
    /// sets.
    /// </summary>
    private static async Task onSubmissionPaymentFailed(IDbTransaction txn, SubmissionPaymentFailed e)
    {
        await txn.Connection.ExecuteAsync(@"
UPDATE [FormsRead].[Submissions] SET status = @Status WHERE id = @Id
",
            new { Status = SubmissionStatus.Failed, Id = e.AggregateId }, transaction: txn);
    }

    private static Task onSubmissionPaymentSuccess(IDbTransaction txn, SubmissionPaymentSuccessful e)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Records which payment belongs to the submission and leaves its status unchanged.
    /// </summary>
    private static async Task onSubmissionPaymentStarted(IDbTransaction txn, SubmissionPaymentStarted e)
    {
        await txn.Connection.ExecuteAsync(@"
UPDATE [FormsRead].[Submissions] SET paymentId = @PaymentId WHERE id = @Id
",
            new { e.PaymentId, Id = e.AggregateId }, transaction: txn);
    }

    private static Task onSubmissionPaymentSkipped(IDbTransaction txn, SubmissionPaymentSkipped e)
    {
        return Task.CompletedTask;
    }

    private static Task onSubmissionPaymentRequired(IDbTransaction arg1, SubmissionPaymentRequired arg2)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Worked path: Created, then Running on SubmissionStarted, then Successful on
    /// SubmissionComplete or Failed on SubmissionFailed or SubmissionPaymentFailed. Each of these
    /// updates overwrites the status, so the last event applied wins.
    /// </summary>
    private static async Task onSubmissionFailed(IDbTransaction txn, SubmissionFailed e)
    {
        await txn.Connection.ExecuteAsync(@"
UPDATE [FormsRead].[Submissions] SET status = @Status WHERE id = @Id
",
            new { Status = SubmissionStatus.Failed, Id = e.AggregateId }, transaction: txn);
    }

    private static async Task onSubmissionComplete(IDbTransaction txn, SubmissionComplete e)
    {
        await txn.Connection.ExecuteAsync(@"
UPDATE [FormsRead].[Submissions] SET status = @Status WHERE id = @Id
",
            new { Status = SubmissionStatus.Successful, Id = e.AggregateId }, transaction: txn);
    }

    private static async Task onSubmissionStarted(IDbTransaction txn, SubmissionStarted e)
    {
        await txn.Connection.ExecuteAsync(@"
UPDATE [FormsRead].[Submissions] SET status = @Status WHERE id = @Id
",
            new { Status = SubmissionStatus.Running, Id = e.AggregateId }, transaction: txn);
    }

    private static async Task onPaymentFailed(IDbTransaction txn, PaymentFailed e)
    {
        await txn.Connection.ExecuteAsync(@"
UPDATE [FormsRead].[Payments] SET status = @Status WHERE id = @Id
",
            new { Id = e.AggregateId, Status = PaymentStatus.Failed }, transaction: txn);
    } 
    
    /// <summary>
    /// Status-only update. The transactionId from PaymentStarted is kept.
    /// </summary>
    private static async Task onPaymentSuccessful(IDbTransaction txn, PaymentSuccessful e)
    {
        await txn.Connection.ExecuteAsync(@"
UPDATE [FormsRead].[Payments] SET status = @Status WHERE id = @Id
",
            new { Id = e.AggregateId, Status = PaymentStatus.Successful}, transaction: txn);
    }

    /// <summary>
    /// Sets the transaction id and the Running status in one statement.
    /// </summary>
    private static async Task onPaymentStarted(IDbTransaction txn, PaymentStarted e)
    {
        await txn.Connection.ExecuteAsync(@"
UPDATE [FormsRead].[Payments] SET transactionId = @TransactionId, status = @Status WHERE id = @Id
",
            new { e.TransactionId, Status = PaymentStatus.Running, Id = e.AggregateId }, transaction: txn);
    }

    /// <summary>
    /// Payment rows are keyed by PaymentId and linked back to their submission.
    /// </summary>
    private static async Task onPaymentCreated(IDbTransaction txn, PaymentCreated e)
    {
        await txn.Connection.ExecuteAsync(@"
INSERT INTO [FormsRead].[Payments] (id, submissionId, status) VALUES (@Id, @SubmissionId, @Status)
",
            new { Id = e.PaymentId, SubmissionId = e.SubmissionId, Status = PaymentStatus.Created }, transaction: txn);
    }

    /// <summary>
    /// Failure and completion both set completed to true and stamp finished with the event time.
    /// They differ only in the status.
    /// </summary>
    private static async Task onFormOutputFailed(IDbTransaction txn, FormOutputFailed e)
    {
        await txn.Connection.ExecuteAsync(@"
UPDATE [FormsRead].[FormOutputs] SET status = @Status, completed = @Completed, finished = @Finished WHERE id = @Id
",
            new { Id = e.AggregateId, Completed = true,  Finished = e.Timestamp, Status = FormOutputStatus.Failed  }, transaction: txn);
    }

    private static async Task onFormOutputCompleted(IDbTransaction txn, FormOutputCompleted e)
    {
        await txn.Connection.ExecuteAsync(@"
UPDATE [FormsRead].[FormOutputs] SET status = @Status, completed = @Completed, finished = @Finished WHERE id = @Id
",
            new { Id = e.AggregateId, Completed = true,  Finished = e.Timestamp, Status = FormOutputStatus.Successful }, transaction: txn);
    }

    /// <summary>
    /// A retry puts the output back to Created and overwrites started with the retry time. It does
    /// not reset completed or finished.
    /// </summary>
    private static async Task onFormOutputRetry(IDbTransaction txn, FormOutputRetry e)
    {
        await txn.Connection.ExecuteAsync(@"
UPDATE [FormsRead].[FormOutputs] SET status = @Status, started = @Started WHERE id = @Id
",
            new { Status = FormOutputStatus.Created, Started = e.Timestamp, Id = e.AggregateId }, transaction: txn);
    }
    
    private static async Task onFormOutputStarted(IDbTransaction txn, FormOutputStarted e)
    {
        await txn.Connection.ExecuteAsync(@"
UPDATE [FormsRead].[FormOutputs] SET status = @Status, started = @Started WHERE id = @Id
",
            new { Status = FormOutputStatus.Running, Id = e.AggregateId, Started = e.Timestamp }, transaction: txn);
    }
    
    /// <summary>
    /// New outputs start as not completed, with no start or finish time written.
    /// </summary>
    private static async Task onFormOutputCreated(IDbTransaction txn, FormOutputCreated e)
    {
        await txn.Connection.ExecuteAsync(@"INSERT INTO [FormsRead].[FormOutputs] (id, formId, outputId, status, completed) VALUES (@Id, @FormId, @OutputId, @Status, @Completed)",
            new {
                Id = e.FormOutputId, FormId = e.FormId, OutputId = e.OutputId, Completed = false, Status =  FormOutputStatus.Created
            }, transaction: txn);
    }
    
    /// <summary>
    /// A new form is saved with created and modified both set to the event timestamp. Later
    /// handlers change modified only on approval, rejection, deletion, submission and submission
    /// failure.
    /// </summary>
    private static async Task onFormCreated(IDbTransaction txn, FormCreated e)
    {
        await txn.Connection.ExecuteAsync(@"
INSERT INTO [FormsRead].[Forms] (id, pageId, token, status, created, modified, verificationToken, email, userId) VALUES (@id, @pageId, @token, @status, @created, @modified, @verificationToken, @email, @userId)
",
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
            }, transaction: txn);
    }

    private static async Task onFormApproved(IDbTransaction txn, FormApproved e)
    {
        await txn.Connection.ExecuteAsync(@"
UPDATE [FormsRead].[Forms] SET status = @status, modified = @modified WHERE id = @id
",
            new { id = e.AggregateId, status = FormStatus.Approved, modified = e.Timestamp}, transaction: txn);
    }
    
    private static async Task onFormContactChanged(IDbTransaction txn, FormContactChanged e)
    {
        await txn.Connection.ExecuteAsync(@"
UPDATE [FormsRead].[Forms] SET email = @email, userId = @userId WHERE id = @id
", new { email = e.Email, id = e.AggregateId, userId = e.UserId }, transaction: txn);
    }

    /// <summary>
    /// Clears only email and keeps userId. onFormContactChanged, by contrast, sets both.
    /// </summary>
    private static async Task onFormContactRemoved(IDbTransaction txn, FormContactRemoved e) =>
        await txn.Connection.ExecuteAsync(
            @"UPDATE [FormsRead].[Forms] SET email = NULL WHERE id = @id", new { id = e.AggregateId }, transaction: txn);

    /// <summary>
    /// Approving updates the status but not modified. onFormApproved stamps modified.
    /// </summary>
    private static async Task onFormApproving(IDbTransaction txn, FormApproving e)
    {
        await txn.Connection.ExecuteAsync(@"
UPDATE [FormsRead].[Forms] SET status = @status WHERE id = @id
",
            new { id = e.AggregateId, status = FormStatus.Approving}, transaction: txn);
    }

    /// <summary>
    /// Two statements in one batch. The first inserts the rejection keyed by the event id, and the
    /// second points the form at that rejection and returns it to Saved. Both run on the same
    /// transaction, so they commit together with the rest of the batch.
    /// </summary>
    private static async Task onFormRejected(IDbTransaction txn, FormRejected e)
    {
        await txn.Connection.ExecuteAsync(@"
INSERT INTO [FormsRead].[Rejections] (id, formId, comments, userId, timestamp) VALUES (@id, @formId, @comments, @userId, @timestamp);
UPDATE [FormsRead].[Forms] SET rejectionId = @id, status = @status, modified = @timestamp WHERE id = @formId;
",
            new { id = e.Id, formId = e.AggregateId, comments = e.Comments, userId = e.UserId, status = FormStatus.Saved, timestamp = e.Timestamp },
            transaction: txn);
    }

    /// <summary>
    /// A soft delete: the row stays and only its status and modified time change.
    /// </summary>
    private static async Task onFormDeleted(IDbTransaction txn, FormDeleted e)
    {
        await txn.Connection.ExecuteAsync(@"
UPDATE [FormsRead].[Forms] SET status = @status, modified = @timestamp WHERE id = @id
", new { id = e.AggregateId, status = FormStatus.Deleted, e.Timestamp }, transaction: txn);
    }

    private static async Task onFormAssignedToCampaign(IDbTransaction txn, FormAssignedToCampaign e) =>
        await txn.Connection.ExecuteAsync(
            @"
UPDATE [FormsRead].[Forms] SET campaignId = @campaignId WHERE id = @id
", new {id = e.AggregateId, campaignId = e.CampaignId}, transaction: txn);
    
    private static async Task onFormUnassignedFromCampaign(IDbTransaction txn, FormUnassignedFromCampaign e) =>
        await txn.Connection.ExecuteAsync(
            @"UPDATE [FormsRead].[Forms] SET campaignId = NULL WHERE id = @id", new { id = e.AggregateId }, transaction: txn);

    /// <summary>
    /// Submitting clears rejectionId, so a form that was rejected and then resubmitted no longer
    /// links to the old rejection.
    /// </summary>
    private static async Task onFormSubmitted(IDbTransaction txn, FormSubmitted e)
    {
        await txn.Connection.ExecuteAsync(@"
UPDATE [FormsRead].[Forms] SET status = @status, rejectionId = null, modified = @timestamp WHERE id = @id
",
            new
            {
                id = e.AggregateId,
                status = FormStatus.Submitted,
                timestamp = e.Timestamp
            }, transaction: txn);
    }

    /// <summary>
    /// Records the submission id on the form while it is in progress. The status is later replaced
    /// by FormSubmitted or, through onFormSubmissionFailed, reset to Saved.
    /// </summary>
    private static async Task onFormSubmitting(IDbTransaction txn, FormSubmitting e)
    {
        await txn.Connection.ExecuteAsync(@"
UPDATE [FormsRead].[Forms] SET status = @status, submissionId = @submissionId WHERE id = @id
",
            new
            {
                id = e.AggregateId,
                status = FormStatus.Submitting,
                e.SubmissionId
            }, transaction: txn);
    }

    /// <summary>
    /// A failed submission sends the form back to Saved so it can be edited again. The submissionId
    /// written during Submitting is left in place.
    /// </summary>
    private static async Task onFormSubmissionFailed(IDbTransaction txn, FormSubmissionFailed e)
    {
        await txn.Connection.ExecuteAsync(@"
UPDATE [FormsRead].[Forms] SET status = @status, modified = @modified WHERE id = @id
",
            new
            {
                id = e.AggregateId,
                status = FormStatus.Saved,
                modified = e.Timestamp
            }, transaction: txn);
    }
    
    /// <summary>
    /// Campaigns start active. The name parameter is cast to TEXT in SQL before it is stored.
    /// </summary>
    private static async Task onCampaignCreated(IDbTransaction txn, CampaignCreated e)
    {
        await txn.Connection.ExecuteAsync(@"
INSERT INTO [FormsRead].[Campaigns] (id, pageId, active, name) VALUES (@id, @pageId, @active, CAST(@name AS TEXT))
", new { id = e.CampaignId, pageId = e.PageId, active = true, name = e.Name }, transaction: txn);
    }

    private static async Task onCampaignRenamed(IDbTransaction txn, CampaignRenamed e) =>
        await txn.Connection.ExecuteAsync(
            @"
UPDATE [FormsRead].[Campaigns] SET name = CAST(@name AS TEXT) WHERE id = @id
",
            new { id = e.AggregateId, name = e.Name }, transaction: txn);

    private static async Task onCampaignExpiryRemoved(IDbTransaction txn, CampaignExpiryRemoved e) =>
        await txn.Connection.ExecuteAsync(
            @"UPDATE [FormsRead].[Campaigns] SET expiry = NULL WHERE id = @id", new { id = e.AggregateId }, transaction: txn);

    /// <summary>
    /// Set and changed events store the same value: the expiry written as an ISO 8601 round-trip
    /// string ("o" format).
    /// </summary>
    private static async Task onCampaignExpiryChanged(IDbTransaction txn, CampaignExpiryChanged e) =>
        await txn.Connection.ExecuteAsync(
            @"UPDATE [FormsRead].[Campaigns] SET expiry = @expiry WHERE id = @id",
            new { id = e.AggregateId, expiry = e.Expiry.ToString("o") }, transaction: txn);

    private static async Task onCampaignExpirySet(IDbTransaction txn, CampaignExpirySet e) =>
        await txn.Connection.ExecuteAsync(
            @"UPDATE [FormsRead].[Campaigns] SET expiry = @expiry WHERE id = @id",
            new { id = e.AggregateId, expiry = e.Expiry.ToString("o") }, transaction: txn);

    /// <summary>
    /// Closing and reopening switch the active flag between 0 and 1. The flag starts as true in
    /// onCampaignCreated.
    /// </summary>
    private static async Task onCampaignClosed(IDbTransaction txn, CampaignClosed e) =>
        await txn.Connection.ExecuteAsync(
            @"UPDATE [FormsRead].[Campaigns] SET active = 0 WHERE id = @id", new { id = e.AggregateId }, transaction: txn);

    private static async Task onCampaignOpened(IDbTransaction txn, CampaignOpened e) =>
        await txn.Connection.ExecuteAsync(
            @"UPDATE [FormsRead].[Campaigns] SET active = 1 WHERE id = @id", new { id = e.AggregateId }, transaction: txn);

    private static async Task onFormHistoryAdded(IDbTransaction txn, FormHistoryAdded e)
    {
        // User is bracketed because USER is a reserved word in T-SQL. Apart from the event id,
        // every value comes from the event's HistoryDto.
        await txn.Connection.ExecuteAsync(@"INSERT INTO [FormsRead].[FormHistory] (Id, FormId, Type, [User], Payload, Timestamp) VALUES (@id, @formId, @type, @user, @payload, @timestamp)",
            new { e.Id, e.HistoryDto.FormId, e.HistoryDto.Type, e.HistoryDto.User, e.HistoryDto.Payload, e.HistoryDto.Timestamp }, transaction: txn);
    }
    
    /// <summary>
    /// Wraps a typed handler in an untyped one that casts the event back. The cast cannot fail,
    /// because handle looks up the map by the event's own runtime type.
    /// </summary>
    private static void register<TEvent>(Func<IDbTransaction, TEvent, Task> handler) where TEvent : class, IDomainEvent
    {
        Handlers.Add(typeof(TEvent), (transaction, e) => handler(transaction, (TEvent)e));
    }

    /// <summary>
    /// Each call opens a new connection, and the caller disposes it.
    /// </summary>
    private async Task<SqlConnection> createConnection()
    {
        var conn = new SqlConnection(_connectionString);
        await conn.OpenAsync();
        return conn;
    }

    /// <summary>
    /// A single event is handled as a one-item batch without an expected-previous id.
    /// </summary>
    public Task Handle(IDomainEvent @event) => Handle(new[] { @event });

    /// <summary>
    /// When last is given, the batch applies only if the stored checkpoint equals it.
    /// setLastEvent's SQL checks again inside the same transaction. Any handler failure propagates,
    /// the transaction is not committed, and no rows or checkpoint from the batch persist.
    /// </summary>
    public async Task Handle(IEnumerable<IDomainEvent> events, Guid? last = null)
    {
        var domainEvents = events.ToList();
        _logger.Debug("Handling {count} events", domainEvents.Count);
        // An empty batch returns before any connection is opened, so the checkpoint is left
        // unchanged.
        if (!domainEvents.Any())
        {
            _logger.Information("No events to be played");
            return;
        }

        await using var conn = await createConnection();
        // Every handler and the checkpoint update share this one transaction, which runs at
        // read-uncommitted isolation.
        await using var txn = conn.BeginTransaction(IsolationLevel.ReadUncommitted);
        IDomainEvent? currentEvent = null;
        try
        {
            IDomainEvent? lastEvent = null;
            if (last is not null)
            {
                _logger.Debug("Checking if last played event is as expected. Expecting {expectedEventId}", last);
                // Reads the checkpoint through the same transaction. A null result from an empty
                // table never equals a non-null expected id, so it takes the mismatch branch.
                var prevEvent = await txn.Connection.QueryFirstOrDefaultAsync<Guid?>("SELECT eventId FROM [FormsRead].[LastEvent]", transaction: txn);
                if (prevEvent == last)
                    _logger.Debug("Expected previous event {expectedEventId}", last);
                else
                {
                    _logger.Warning("Last played was {lastEventId} which is not as expected ({expectedEventId})",
                        prevEvent, last);
                    // Rolls back explicitly before throwing. The catch below then logs the failure
                    // and rethrows it.
                    txn.Rollback();
                    throw new Exception("Last event replayed is not as expected");
                }
            }

            // Events are applied strictly in list order. Later handlers update rows that earlier
            // ones inserted, such as a FormCreated insert followed by its status updates.
            foreach (var e in domainEvents)
            {
                currentEvent = e;
                _logger.Verbose("Handling event {eventId}", e.Id);
                await handle(txn, e);

                lastEvent = e;
            }

            // lastEvent is non-null here, because the list was checked to be non-empty and the
            // loop assigns it on every iteration.
            _logger.Information("Setting last event to {eventId}", lastEvent.Id);
            await setLastEvent(txn, lastEvent, last);
            txn.Commit();
            _logger.Information("Successfully played from previous event {startEventId} to {endEventId}",
                last, lastEvent.Id);
            // The delay is measured from the first event in the batch, so it is the largest lag in
            // the batch if its timestamps are in order.
            _logger.Information("Event projection delay {delay}", DateTimeOffset.UtcNow - domainEvents.First().Timestamp);
        }
        catch (Exception e)
        {
            // currentEvent identifies the event being processed when the failure occurred. It
            // stays null if the failure came from the checkpoint check.
            _logger.Error(e, "Projections failed for event {eventId}", currentEvent?.Id);
            throw;
        }
    }

    /// <summary>
    /// The lookup uses the exact runtime type, so a subclass of a registered event does not match
    /// its parent's handler. An unmatched event is only logged at verbose level and does not stop
    /// the batch.
    /// </summary>
    private async Task handle(SqlTransaction txn, IDomainEvent domainEvent)
    {
        var eventType = domainEvent.GetType();
        if (Handlers.TryGetValue(eventType, out var handler))
        {
            _logger.Verbose("Handler found for {type}", eventType);

            var sw = new System.Diagnostics.Stopwatch();
            try
            {
                sw.Start();
                await handler(txn, domainEvent);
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
    /// The order matters. The existence check only logs, migrations bring the EF schema up to date,
    /// and then the LastEvent table is ensured.
    /// </summary>
    public async Task Bootstrap(CancellationToken cancellationToken)
    {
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
        // Despite the variable name, this holds the boolean result of the database existence
        // check.
        var dbCreator = await _readContext.Database.GetService<IRelationalDatabaseCreator>().ExistsAsync();
        if(dbCreator)
            _logger.Debug("DB already exists");
    }

    private async Task postMigration()
    {
        _logger.Debug("Applying post-migration steps");

        // Runs the table creation through the EF context's own transaction, using its underlying
        // DbTransaction for Dapper.
        using var txn = await _readContext.Database.BeginTransactionAsync();
        await setupLastEvent(txn.GetDbTransaction());
        txn.Commit();
    }

    /// <summary>
    /// Uses its own connection outside any batch transaction, so it sees only committed
    /// checkpoints. It returns null when the table has no row.
    /// </summary>
    public async Task<Guid?> LastEvent()
    {
        using var conn = await createConnection();
        return await conn.QueryFirstOrDefaultAsync<Guid?>($@"
SELECT TOP 1 eventId FROM [FormsRead].[LastEvent]
");
    }

    /// <summary>
    /// Keeps LastEvent at one row: it inserts when the table is empty and otherwise updates the
    /// existing row, but only after the stored id matches currentId. A mismatch raises error 70001,
    /// which fails the batch. When currentId is null, the != comparison with NULL is not true under
    /// SQL null semantics, so the ELSE branch runs and the row is updated. The stored timestamp is
    /// the time of projection, not the event's time.
    /// </summary>
    private async Task setLastEvent(SqlTransaction txn, IDomainEvent last, Guid? currentId)
    {
        await txn.Connection.ExecuteAsync(
            @"
/*INSERT OR REPLACE INTO LastEvent (Key, EventId, Timestamp) VALUES ('event', @EventId, @Timestamp)*/
IF EXISTS (SELECT * FROM [FormsRead].[LastEvent])
    IF (SELECT TOP 1 eventId FROM [FormsRead].[LastEvent]) != @CurrentId
        THROW 70001, 'Event provided is not as expected. Failing update to read model', 1;
    ELSE
        UPDATE [FormsRead].[LastEvent] SET eventId = @EventId, timestamp = @Timestamp
ELSE
    INSERT INTO [FormsRead].[LastEvent] (eventId, timestamp) VALUES (@EventId, @Timestamp)
",
            new { EventId = last.Id, Timestamp = DateTimeOffset.UtcNow, CurrentId = currentId }, transaction: txn);
    }

    /// <summary>
    /// Idempotent: the table is created only if no user table with that name exists, so Bootstrap
    /// can run repeatedly. The table has no key column, and setLastEvent keeps it to a single row.
    /// </summary>
    private async Task setupLastEvent(System.Data.Common.DbTransaction txn)
    {
        _logger.Debug("Adding LastEvent table");
        await txn.Connection.ExecuteAsync(@"
    IF NOT EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[FormsRead].[LastEvent]') AND type in (N'U'))
    CREATE TABLE [FormsRead].[LastEvent]
    (
        eventId   UNIQUEIDENTIFIER NOT NULL, 
        timestamp DATETIME           NOT NULL
    )
", transaction: txn);
    }
}
