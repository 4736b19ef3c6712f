/*
 * Projects domain events into SQL Server read-model tables through Dapper. A static table maps
 * each event's exact runtime type to a handler that runs INSERT, UPDATE or DELETE statements on
 * the transaction it is given. Handle applies a batch of events inside a single read-committed
 * transaction. It can first check that the stored last-event id matches the caller's expected
 * starting point. It then records the batch's final event id in LastEvent and commits, so the
 * tables and the checkpoint move together or not at all. UpdateFiles refreshes file details,
 * LastEvent reads the checkpoint and Clean removes indexed items, each on its own connection.
 */
using System.Data;
using System.Diagnostics;
using Dapper;

using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain;
using PriraTor.WebApps.Indexing.ReadModel.Enums;

using Microsoft.Data.SqlClient;

using Microsoft.Extensions.Options;


using Newtonsoft.Json;

using Serilog;

namespace PriraTor.WebApps.Indexing.ReadModel.SqlServer;

// The metadata library's namespace, which 056's own PriraTor.WebApps.Indexing.Metadata would hide.
using Metadata = PriraTor.WebApps.Metadata;

/// <summary>
/// Holds no open connection between calls: every public method opens its own through
/// createConnection and disposes it before returning. An instance keeps only its options and a
/// logger.
/// </summary>
public class SqlServerProjector : IReadProjector
{
    /// <summary>
    /// Keyed by exact event type and shared by all instances. The static constructor fills it once,
    /// and it is only read afterwards. Each value is a wrapper made by register that casts the
    /// event back to its concrete type.
    /// </summary>
    private static readonly IDictionary<Type, Func<IDbTransaction, IDomainEvent, Task>> Handlers;
    private readonly IOptions<SqlServerOptions> _options;

    /// <summary>
    /// Serilog logger tagged with this class as its source context; every log line from the
    /// projector goes through it.
    /// </summary>
    private readonly ILogger _logger = Log.ForContext<SqlServerProjector>();

    static SqlServerProjector()
    {
        Handlers = new Dictionary<Type, Func<IDbTransaction, IDomainEvent, Task>>();
        // registerHandlers uses Dictionary.Add, so registering the same event type twice would
        // throw here. The type initializer would then fail, and every later use of the class would
        // throw TypeInitializationException.
        registerHandlers();
    }

    /// <summary>
    /// Only stores the options. The connection string is read from options.Value each time
    /// createConnection runs, so nothing touches the database at construction.
    /// </summary>
    public SqlServerProjector(IOptions<SqlServerOptions> options)
    {
        _options = options;
    }

    /// <summary>
    /// Single-event entry point: wraps the event in a one-element array and passes no expected
    /// previous event id, so the LastEvent check in the batch overload is skipped.
    /// </summary>
    public Task Handle(IDomainEvent @event)
    {
        return Handle(new[] {@event});
    }

    /// <summary>
    /// Applies the events in order inside one transaction. When last is given, the stored
    /// checkpoint must equal it before anything is written, so a batch that does not follow on from
    /// the last projected event is rejected. Events with no registered handler are skipped but
    /// still count toward the checkpoint. On any failure the transaction is disposed without
    /// commit, which rolls the whole batch back, and the exception is logged with the id of the
    /// event in progress and rethrown.
    /// </summary>
    public async Task Handle(IEnumerable<IDomainEvent> events, Guid? last = null)
    {
        // Materialises the sequence once, so a lazy source is enumerated a single time even though
        // it is counted, tested and iterated below.
        var domainEvents = events.ToList();

        _logger.Debug("Handling {count} events", domainEvents.Count());

        // An empty batch returns before opening a connection and leaves the checkpoint untouched;
        // returning here also guarantees that lastEvent is set further down.
        if (!domainEvents.Any())
        {
            _logger.Information("No events to be played");
            return;
        }

        using var conn = await createConnection();
        // ReadCommitted transaction shared by every handler and by setLastEvent. Because all
        // writes and the checkpoint share it, a failure on any event leaves neither partial
        // projections nor a moved checkpoint.
        using var txn = conn.BeginTransaction(IsolationLevel.ReadCommitted);

        // Declared outside the try so the catch block can report which event was in progress. It
        // stays null when the failure happens before the loop, for example in the checkpoint
        // check.
        IDomainEvent? currentEvent = null;
        
        try
        {
            IDomainEvent? lastEvent = null;

            if (last.HasValue)
            {
                _logger.Debug("Checking if last played event is as expected. Expecting {expectedEventId}", last);
                // Reads the checkpoint inside the same transaction. QueryFirstOrDefaultAsync
                // returns null when LastEvent has no row, and the test below counts that as a
                // mismatch, so an expected id against an empty table fails.
                var lastEventId = await txn.Connection.QueryFirstOrDefaultAsync<Guid?>("SELECT eventId FROM LastEvent", transaction: txn);
                // Example: the caller expects id A. If the table holds B, or is empty, the
                // transaction rolls back and an exception is thrown; if it holds A, the events are
                // applied.
                if (lastEventId == null || lastEventId != last!.Value)
                {
                    _logger.Warning(
                        "Last played was {lastEventId} which is not as expected ({expectedEventId})",
                        lastEventId, last);
                    // Explicit rollback before the throw; the exception then reaches the catch
                    // below, which logs it and rethrows it to the caller.
                    txn.Rollback();
                    throw new Exception("Last event replayed is not as expected");
                }
            }

            foreach (var e in domainEvents)
            {
                currentEvent = e;
                _logger.Verbose("Handling event {eventId}",e.Id);
                // Dispatches by the event's runtime type. An exception from a handler stops the
                // loop, so later events in the batch are never applied.
                await handle(txn, e);
                // Assigned after the handler finishes, so it ends as the final event in the batch
                // whether or not that event had a handler.
                lastEvent = e;
            }

            // The null-forgiving operator holds because an empty batch has already returned and
            // the loop has assigned lastEvent at least once.
            _logger.Information("Setting last event to {eventId}", lastEvent!.Id);

            // setLastEvent checks the stored id against last again in SQL before writing, so the
            // checkpoint only advances from the position the batch started at.
            await setLastEvent(txn, lastEvent, last);
            // Commit makes all projected rows and the new checkpoint visible together.
            txn.Commit();
            _logger.Information(
                "Successfully played from previous event {startEventId} to {endEventId}",
                last, lastEvent!.Id);
            // Measured after commit from the first event's timestamp to now in UTC, so the delay
            // includes all handler and database time for the batch.
            _logger.Information("Event projection delay {delay}", DateTimeOffset.UtcNow - domainEvents.First().Timestamp);
            
        }
        catch (Exception ex)
        {
            // Also catches the exception from the checkpoint check and the SQL THROW in
            // setLastEvent. Handler failures have already been logged once by handle, so those
            // failures appear twice in the log.
            _logger.Error(ex, "Projections failed for event {eventId}", currentEvent?.Id);
            throw;
        }
    }

    /// <summary>
    /// Overwrites the name, dates, size and Cached timestamp of existing Files rows, running one
    /// UPDATE per file matched by Id. A file with no matching row changes nothing and raises no
    /// error. All updates commit together; if an exception occurs, the transaction is left
    /// uncommitted and disposal rolls it back.
    /// </summary>
    public async Task UpdateFiles(IEnumerable<IFile> files, CancellationToken cancellationToken)
    {
        // The token is only used to open the connection; the UPDATE statements below are not given
        // it.
        using var conn = await createConnection(cancellationToken);
        using var txn = conn.BeginTransaction(IsolationLevel.ReadUncommitted);

        {
            foreach (var file in files)
            {
                // Cached is read from the clock for each file separately, so files in one call can
                // get slightly different times.
                await conn.ExecuteAsync("UPDATE Files SET Name = @Name, Created = @Created, Updated = @Updated, Size = @Size, Cached = @Cached WHERE Id = @Id",
                    new
                    {
                        file.Id,
                        file.Subject.Name,
                        Created = file.Info.Created.ToDateTimeOffset(),
                        Updated = file.Info.LastWrite.ToDateTimeOffset(),
                        Size = file.Subject.Length,
                        Cached = DateTimeOffset.UtcNow
                    }, transaction:txn);
            }
                
            txn.Commit();
        }
    }

    /// <summary>
    /// Reads the checkpoint on a fresh connection, outside any transaction. Returns null when
    /// LastEvent is empty and otherwise the id from its first row. A caller can pass this value as
    /// last to Handle.
    /// </summary>
    public async Task<Guid?> LastEvent()
    {
        using var conn = await createConnection();

        return await conn.QueryFirstOrDefaultAsync<Guid?>("SELECT TOP 1 eventId FROM LastEvent");
    }

    /// <summary>
    /// Wraps a typed handler in the untyped delegate stored in Handlers. The cast inside cannot
    /// fail when called through handle, because the key is typeof(TEvent) and handle looks up by
    /// the event's exact runtime type.
    /// </summary>
    private static void register<TEvent>(Func<IDbTransaction, TEvent, Task> handler)
        where TEvent : class, IDomainEvent
    {
        Handlers.Add(typeof(TEvent),
            (connection, e) => { return handler(connection, (TEvent)e); });
    }

    /// <summary>
    /// Called once from the static constructor. Lookup is by exact type, so a registration for a
    /// base type does not match a subclass, and each event type needs its own line here. Events
    /// missing from this list are skipped by handle.
    /// </summary>
    private static void registerHandlers()
    {
        // Resumed and Reopened both put a queue back to Open; Suspended and Closed each set their
        // own status.
        register<Domain.Queue.Events.Created>(onQueueCreated);
        register<Domain.Queue.Events.Suspended>(onQueueSuspended);
        register<Domain.Queue.Events.Resumed>(onQueueResumed);
        register<Domain.Queue.Events.Closed>(onQueueClosed);
        register<Domain.Queue.Events.Reopened>(onQueueReopened);
            
        register<Domain.Item.Events.Created>(onItemCreated);
        register<Domain.Item.Events.SplitFrom>(onItemSplitFrom);
        register<Domain.Item.Events.Enqueued>(onItemEnqueued);
        register<Domain.Item.Events.Dequeued>(onItemDequeued);
        register<Domain.Item.Events.Indexed>(onItemIndexed);
        register<Domain.Item.Events.Merged>(onItemMerged);
        register<Domain.Item.Events.Moved>(onItemMoved);
        register<Domain.Item.Events.Routed>(onItemRouted);
        register<Domain.Item.Events.Claimed>(onItemClaimed);
        register<Domain.Item.Events.Released>(onItemReleased);
        register<Domain.Item.Events.Reactivated>(onItemReactivated);
        register<Domain.Item.Events.NoteAdded>(onNoteAdded);
        register<Domain.Item.Events.NoteRemoved>(onNoteRemoved);
        register<Domain.Item.Events.Rename>(onRename);
            
        register<Domain.Processor.Events.Created>(onProcessorCreated);
        register<Domain.Processor.Events.Started>(onProcessorStarted);
        register<Domain.Processor.Events.Completed>(onProcessorCompleted);
        register<Domain.Processor.Events.Failed>(onProcessorFailed);
        register<Domain.Processor.Events.StageStarted>(onProcessorStageStarted);
        register<Domain.Processor.Events.StageCompleted>(onProcessorStageCompleted);
        register<Domain.Processor.Events.StageFailed>(onProcessorStageFailed);
        
        // The V2 processor events write ProcessorsV2, ProcessorStagesV2 and ProcessorJobsV2, which
        // are separate from the tables written by the Processor events above.
        register<Domain.ProcessorV2.Events.Started>(onProcessorV2Started);
        register<Domain.ProcessorV2.Events.Failed>(onProcessorV2Failed);
        register<Domain.ProcessorV2.Events.Successful>(onProcessorV2Successful);
        register<Domain.ProcessorV2.Events.StageQueued>(onProcessorV2StageQueued);
        register<Domain.ProcessorV2.Events.StageStarted>(onProcessorV2StageStarted);
        register<Domain.ProcessorV2.Events.StageSuccessful>(onProcessorV2StageSuccessful);
        register<Domain.ProcessorV2.Events.StageFailed>(onProcessorV2StageFailed);
        register<Domain.ProcessorV2.Events.StageCancelled>(onProcessorV2StageCancelled);
        register<Domain.ProcessorV2.Events.StageSkipped>(onProcessorV2StageSkipped);
        register<Domain.ProcessorV2.Events.StageRetried>(onProcessorV2StageRetried);
        
        // PreProcessor events maintain PreProcessors, PreProcessorStages and PreProcessorJobs.
        // They also set and clear ListItems.PreProcessorId and the split markers on ListItems.
        register<Domain.PreProcessor.Events.Created>(onPreProcessorCreated);
        register<Domain.PreProcessor.Events.Started>(onPreProcessorStarted);
        register<Domain.PreProcessor.Events.StageAdded>(onPreProcessorStageAdded);
        register<Domain.PreProcessor.Events.StageQueued>(onPreProcessorStageQueued);
        register<Domain.PreProcessor.Events.StageStarted>(onPreProcessorStageStarted);
        register<Domain.PreProcessor.Events.StageCancelled>(onPreProcessorStageCancelled);
        register<Domain.PreProcessor.Events.StageSkipped>(onPreProcessorStageSkipped);
        register<Domain.PreProcessor.Events.StageFailed>(onPreProcessorStageFailed);
        register<Domain.PreProcessor.Events.StageSplit>(onPreProcessorStageSplit);
        register<Domain.PreProcessor.Events.StageSucceeded>(onPreProcessorStageSucceeded);
        register<Domain.PreProcessor.Events.Cancelled>(onPreProcessorCancelled);
        register<Domain.PreProcessor.Events.Failed>(onPreProcessorFailed);
        register<Domain.PreProcessor.Events.Skipped>(onPreProcessorSkipped);
        register<Domain.PreProcessor.Events.Succeeded>(onPreProcessorSucceeded);
    }

    /// <summary>
    /// A skipped stage closes its job as Skipped, then sets the stage to Skipped with the event's
    /// NextStage and Indexed forced to false. The job row comes from onProcessorV2StageStarted;
    /// without it the first UPDATE matches nothing and raises no error.
    /// </summary>
    private static async Task onProcessorV2StageSkipped(IDbTransaction txn, Domain.ProcessorV2.Events.StageSkipped e)
    {
        // Finish the job
        await txn.Connection.ExecuteAsync(
            "UPDATE ProcessorJobsV2 SET Status = @Status, Finished = @Finished WHERE Id = @Id",
            new
            {
                Id = e.JobId,
                Finished = e.Timestamp,
                Status = Domain.Aggregates.ProcessorV2.JobStatus.Skipped
            }, transaction: txn);

        // Update the stage
        await txn.Connection.ExecuteAsync(
            "UPDATE ProcessorStagesV2 SET Status = @Status, NextStage = @NextStage, Indexed = @Indexed WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
            new
            {
                ProcessorId = e.AggregateId,
                e.StageId,
                Status = Domain.ProcessorV2.StageStatus.Skipped,
                Started = e.Timestamp,
                e.NextStage,
                Indexed = false
            }, transaction: txn);
    }

    /// <summary>
    /// Closes the job as Success, then marks the stage Successful, recording Finished, NextStage
    /// and the Indexed flag carried by the event.
    /// </summary>
    private static async Task onProcessorV2StageSuccessful(IDbTransaction txn, Domain.ProcessorV2.Events.StageSuccessful e)
    {
        // Finish the job
        await txn.Connection.ExecuteAsync(
            "UPDATE ProcessorJobsV2 SET Status = @Status, Finished = @Finished WHERE Id = @Id",
            new
            {
                Id = e.JobId,
                Finished = e.Timestamp,
                Status = Domain.Aggregates.ProcessorV2.JobStatus.Success
            }, transaction: txn);

        // The stage row is matched on the pair ProcessorId and StageId, the same pair
        // onProcessorV2StageQueued inserted.
        await txn.Connection.ExecuteAsync(
            "UPDATE ProcessorStagesV2 SET Status = @Status, NextStage = @NextStage, Indexed = @Indexed, Finished = @Finished WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
            new
            {
                ProcessorId = e.AggregateId,
                e.StageId,
                Status = Domain.ProcessorV2.StageStatus.Successful,
                Finished = e.Timestamp,
                e.NextStage,
                e.Indexed
            }, transaction: txn);
    }

    /// <summary>
    /// Closes the job as Failed and sets the stage to Failed. Unlike the successful case, the
    /// stage's NextStage, Indexed and Finished columns keep their previous values.
    /// </summary>
    private static async Task onProcessorV2StageFailed(IDbTransaction txn, Domain.ProcessorV2.Events.StageFailed e)
    {
        // Finish the job
        await txn.Connection.ExecuteAsync(
            "UPDATE ProcessorJobsV2 SET Status = @Status, Finished = @Finished WHERE Id = @Id",
            new
            {
                Id = e.JobId,
                Finished = e.Timestamp,
                Status = Domain.Aggregates.ProcessorV2.JobStatus.Failed
            }, transaction: txn);

        // Update the stage
        await txn.Connection.ExecuteAsync(
            "UPDATE ProcessorStagesV2 SET Status = @Status WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
            new
            {
                ProcessorId = e.AggregateId,
                e.StageId,
                Status = Domain.ProcessorV2.StageStatus.Failed,
                Started = e.Timestamp
            }, transaction: txn);
    }

    /// <summary>
    /// Same shape as the failed case, with Cancelled statuses: the job gets a Finished time, but
    /// the stage only gets its status.
    /// </summary>
    private static async Task onProcessorV2StageCancelled(IDbTransaction txn, Domain.ProcessorV2.Events.StageCancelled e)
    {
        // Finish the job
        await txn.Connection.ExecuteAsync(
            "UPDATE ProcessorJobsV2 SET Status = @Status, Finished = @Finished WHERE Id = @Id",
            new
            {
                Id = e.JobId,
                Finished = e.Timestamp,
                Status = Domain.Aggregates.ProcessorV2.JobStatus.Cancelled
            }, transaction: txn);

        // Update the stage
        await txn.Connection.ExecuteAsync(
            "UPDATE ProcessorStagesV2 SET Status = @Status WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
            new
            {
                ProcessorId = e.AggregateId,
                e.StageId,
                Status = Domain.ProcessorV2.StageStatus.Cancelled,
                Started = e.Timestamp
            }, transaction: txn);
    }

    /// <summary>
    /// Marks the stage Running and opens a job row for this run. Each start inserts a new job keyed
    /// by JobId, so a stage that is retried and started again gets one job row per attempt, while
    /// the stage row itself is updated in place.
    /// </summary>
    private static async Task onProcessorV2StageStarted(IDbTransaction txn, Domain.ProcessorV2.Events.StageStarted e)
    {
        
        
        await txn.Connection.ExecuteAsync(
            "UPDATE ProcessorStagesV2 SET Status = @Status, Started = @Started WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
            new
            {
                ProcessorId = e.AggregateId,
                e.StageId,
                Status = Domain.ProcessorV2.StageStatus.Running,
                Started = e.Timestamp
            }, transaction: txn);

        
        // The job row created here is the one the Successful, Failed, Cancelled and Skipped stage
        // handlers later close by Id.
        await txn.Connection.ExecuteAsync(
            "INSERT INTO ProcessorJobsV2 (Id, ProcessorId, StageId, Started, Status) VALUES (@Id, @ProcessorId, @StageId, @Started, @Status)",
            new
            {
                Id = e.JobId,
                ProcessorId = e.AggregateId,
                e.StageId,
                Started = e.Timestamp,
                Status = Domain.Aggregates.ProcessorV2.JobStatus.Running
            }, transaction: txn);
    }

    /// <summary>
    /// Marks the whole V2 processor Successful, with its Finished time and the event's Indexed
    /// flag; the stage rows are not touched.
    /// </summary>
    private static async Task onProcessorV2Successful(IDbTransaction txn, Domain.ProcessorV2.Events.Successful e)
    {
        await txn.Connection.ExecuteAsync(
            "UPDATE ProcessorsV2 SET Status = @Status, Finished = @Finished, Indexed = @Indexed WHERE Id = @Id",
            new
            {
                Id = e.AggregateId,
                Status = Domain.ProcessorV2.Status.Successful,
                Finished = e.Timestamp,
                e.Indexed
            }, transaction: txn);
    }

    /// <summary>
    /// Creates the stage row as Queued with its Order, and every later stage handler updates this
    /// row, so stage updates that come before this event find no row. Order is bracket-quoted
    /// because ORDER is a reserved word in T-SQL.
    /// </summary>
    private static async Task onProcessorV2StageQueued(IDbTransaction txn, Domain.ProcessorV2.Events.StageQueued e)
    {
        await txn.Connection.ExecuteAsync(
            "INSERT INTO ProcessorStagesV2 (StageId, ProcessorId, Status, [dbo].[Order]) VALUES (@StageId, @ProcessorId, @Status, @Order)",
            new
            {
                e.StageId,
                ProcessorId = e.AggregateId,
                Status = Domain.ProcessorV2.StageStatus.Queued,
                e.Order
            }, transaction: txn);
    }

    /// <summary>
    /// A retry only puts the stage back to Queued. The earlier job row keeps its final status, and
    /// the next StageStarted inserts a new job.
    /// </summary>
    private static async Task onProcessorV2StageRetried(IDbTransaction txn, Domain.ProcessorV2.Events.StageRetried e)
    {
        await txn.Connection.ExecuteAsync(
            "UPDATE ProcessorStagesV2 SET Status = @Status WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
            new
            {
                ProcessorId = e.AggregateId,
                e.StageId,
                Status = Domain.ProcessorV2.StageStatus.Queued
            }, transaction: txn);
    }

    /// <summary>
    /// Records the processor's failure and end time; unlike the successful case, Indexed keeps its
    /// previous value.
    /// </summary>
    private static async Task onProcessorV2Failed(IDbTransaction txn, Domain.ProcessorV2.Events.Failed e)
    {
        await txn.Connection.ExecuteAsync(
            "UPDATE ProcessorsV2 SET Status = @Status, Finished = @Finished WHERE Id = @Id",
            new
            {
                Id = e.AggregateId,
                Status = Domain.ProcessorV2.Status.Fail,
                Finished = e.Timestamp
            }, transaction: txn);
    }

    /// <summary>
    /// Creates the V2 processor row as Pending with its item, queue and action, taking the new id
    /// from the event's ProcessorId rather than from AggregateId.
    /// </summary>
    private static async Task onProcessorV2Started(IDbTransaction txn, Domain.ProcessorV2.Events.Started started)
    {
        await txn.Connection.ExecuteAsync(
            "INSERT INTO ProcessorsV2 (Id, ItemId, Status, Started, QueueId, ActionId) VALUES (@Id, @ItemId, @Status, @Started, @QueueId, @ActionId)",
            new
            {
                Id = started.ProcessorId,
                ItemId = started.ItemId,
                Status = Domain.ProcessorV2.Status.Pending,
                Started = started.Timestamp,
                QueueId = started.QueueId,
                ActionId = started.ActionId
            }, transaction: txn);
    }


    /// <summary>
    /// Removes every claim row for the item, so a released item has no claimant; releasing an
    /// unclaimed item deletes nothing.
    /// </summary>
    private static async Task onItemReleased(IDbTransaction txn, Domain.Item.Events.Released e)
    {
        await txn.Connection.ExecuteAsync("DELETE FROM Claims WHERE ItemId = @ItemId",new { ItemId = e.AggregateId }, transaction: txn);
    }

    /// <summary>
    /// Keeps at most one claim per item by updating the existing row or inserting a new one.
    /// Example: user U1 claims item I, then U2 claims I; the second event finds the row and
    /// overwrites UserId with U2 and the timestamp instead of adding a second row.
    /// </summary>
    private static async Task onItemClaimed(IDbTransaction txn, Domain.Item.Events.Claimed e)
    {
        await txn.Connection.ExecuteAsync(
            @"
/*INSERT OR REPLACE INTO Claims (ItemId, UserId, Timestamp) VALUES (@ItemId, @UserId, @Timestamp)*/
IF EXISTS (SELECT * FROM Claims WHERE ItemId = @ItemId)
UPDATE Claims SET UserId = @UserId, Timestamp = @Timestamp WHERE ItemId = @ItemId
ELSE
INSERT INTO Claims (ItemId, UserId, Timestamp) VALUES (@ItemId, @UserId, @Timestamp)

",
            new
            {
                ItemId = e.AggregateId,
                e.UserId,
                e.Timestamp
            }, transaction: txn);
    }

    /// <summary>
    /// Marks the preprocessor Successful and detaches it from ListItems, so list rows no longer
    /// point at a finished run.
    /// </summary>
    private static async Task onPreProcessorSucceeded(IDbTransaction txn, Domain.PreProcessor.Events.Succeeded e)
    {
        await txn.Connection.ExecuteAsync(
            "UPDATE PreProcessors SET Status = @Status, Finished = @Finished WHERE Id = @Id", new
            {
                Id = e.AggregateId,
                Status = ReadModel.PreProcessing.Status.Successful,
                Finished = e.Timestamp
            }, transaction: txn);

        // Clears the link set by onPreProcessorCreated on every list row that carries this
        // preprocessor's id.
        await txn.Connection.ExecuteAsync(
            "UPDATE ListItems SET PreProcessorId = NULL WHERE PreProcessorId = @Id", new
            {
                Id = e.AggregateId,
            }, transaction: txn);
    }

    /// <summary>
    /// Skipped ends the same way as Succeeded: the status and Finished time are set, then the
    /// ListItems link is cleared.
    /// </summary>
    private static async Task onPreProcessorSkipped(IDbTransaction txn, Domain.PreProcessor.Events.Skipped e)
    {
        await txn.Connection.ExecuteAsync(
            "UPDATE PreProcessors SET Status = @Status, Finished = @Finished WHERE Id = @Id", new
            {
                Id = e.AggregateId,
                Status = ReadModel.PreProcessing.Status.Skipped,
                Finished = e.Timestamp
            }, transaction: txn);

        await txn.Connection.ExecuteAsync(
            "UPDATE ListItems SET PreProcessorId = NULL WHERE PreProcessorId = @Id", new
            {
                Id = e.AggregateId,
            }, transaction: txn);
    }

    /// <summary>
    /// Failed records only the status and Finished time; ListItems rows still point at this run
    /// through PreProcessorId.
    /// </summary>
    private static async Task onPreProcessorFailed(IDbTransaction txn, Domain.PreProcessor.Events.Failed e)
    {
        await txn.Connection.ExecuteAsync(
            "UPDATE PreProcessors SET Status = @Status, Finished = @Finished WHERE Id = @Id", new
            {
                Id = e.AggregateId,
                Status = ReadModel.PreProcessing.Status.Failed,
                Finished = e.Timestamp
            }, transaction: txn);
    }

    /// <summary>
    /// Cancelled likewise leaves ListItems.PreProcessorId in place.
    /// </summary>
    private static async Task onPreProcessorCancelled(IDbTransaction txn, Domain.PreProcessor.Events.Cancelled e)
    {
        await txn.Connection.ExecuteAsync(
            "UPDATE PreProcessors SET Status = @Status, Finished = @Finished WHERE Id = @Id", new
            {
                Id = e.AggregateId,
                Status = ReadModel.PreProcessing.Status.Cancelled,
                Finished = e.Timestamp
            }, transaction: txn);
    }

    /// <summary>
    /// Closes the job as Success and marks the stage Success with its NextStage. The preprocessor's
    /// own status changes only on the Succeeded event.
    /// </summary>
    private static async Task onPreProcessorStageSucceeded(IDbTransaction txn, Domain.PreProcessor.Events.StageSucceeded e)
    {
        await txn.Connection.ExecuteAsync(
            "UPDATE PreProcessorJobs SET Status = @Status, Finished = @Finished WHERE Id = @Id", new
            {
                Id = e.JobId, Finished = e.Timestamp, Status = JobStatus.Success
            }, transaction: txn);
        await txn.Connection.ExecuteAsync(
            "UPDATE PreProcessorStages SET Status = @Status, NextStage = @NextStage WHERE ProcessorId = @ProcessorId AND StageId = @StageId", new
            {
                ProcessorId = e.AggregateId, e.StageId, NextStage = e.NextStage, Status = ReadModel.PreProcessing.StageStatus.Success
            }, transaction: txn);
    }

    /// <summary>
    /// A split marks the job Success and sets both the stage and the preprocessor to Split. It then
    /// stamps the list rows that point at this preprocessor with the job id and time. onItemIndexed
    /// and onItemMerged delete only unstamped rows, so stamped rows survive them until
    /// onPreProcessorCreated deletes them for a preprocessor whose parent is this job.
    /// </summary>
    private static async Task onPreProcessorStageSplit(IDbTransaction txn, Domain.PreProcessor.Events.StageSplit e)
    {
        await txn.Connection.ExecuteAsync(
            "UPDATE PreProcessorJobs SET Status = @Status, Finished = @Finished WHERE Id = @Id", new
            {
                Id = e.JobId, Finished = e.Timestamp, Status = JobStatus.Success
            }, transaction: txn);

        // The event names its next stage NextStageId, and the value goes into the same NextStage
        // column the succeeded handler writes.
        await txn.Connection.ExecuteAsync(
            "UPDATE PreProcessorStages SET Status = @Status, NextStage = @NextStage WHERE ProcessorId = @ProcessorId AND StageId = @StageId", new
            {
                ProcessorId = e.AggregateId, e.StageId,
                NextStage = e.NextStageId,
                Status = ReadModel.PreProcessing.StageStatus.Split
            }, transaction: txn);

        await txn.Connection.ExecuteAsync(
            "UPDATE PreProcessors SET Status = @Status, Finished = @Finished WHERE Id = @Id", new
            {
                Id = e.AggregateId,
                Status = ReadModel.PreProcessing.Status.Split,
                Finished = e.Timestamp
            }, transaction: txn);

        // Unlike the succeeded and skipped cases, PreProcessorId is not cleared here, so the
        // stamped rows also keep their link to this preprocessor.
        await txn.Connection.ExecuteAsync(
            "UPDATE ListItems SET SplitJobId = @JobId, SplitJobTime = @Timestamp WHERE PreProcessorId = @Id", new
            {
                Id = e.AggregateId,
                JobId = e.JobId, e.Timestamp
            }, transaction: txn);
    }

    /// <summary>
    /// Closes the job as Failed with a Finished time and sets the stage to Failed; the preprocessor
    /// row changes only on its own Failed event.
    /// </summary>
    private static async Task onPreProcessorStageFailed(IDbTransaction txn, Domain.PreProcessor.Events.StageFailed e)
    {
        await txn.Connection.ExecuteAsync(
            "UPDATE PreProcessorJobs SET Status = @Status, Finished = @Finished WHERE Id = @Id", new
            {
                Id = e.JobId, Finished = e.Timestamp, Status = JobStatus.Failed
            }, transaction: txn);

        await txn.Connection.ExecuteAsync(
            "UPDATE PreProcessorStages SET Status = @Status WHERE ProcessorId = @ProcessorId AND StageId = @StageId", new
            {
                ProcessorId = e.AggregateId, e.StageId, Status = ReadModel.PreProcessing.StageStatus.Failed
            }, transaction: txn);
    }

    /// <summary>
    /// Closes the job as Skipped with a Finished time and sets the stage to Skipped without
    /// recording a next stage.
    /// </summary>
    private static async Task onPreProcessorStageSkipped(IDbTransaction txn, Domain.PreProcessor.Events.StageSkipped e)
    {
        await txn.Connection.ExecuteAsync(
            "UPDATE PreProcessorJobs SET Status = @Status, Finished = @Finished WHERE Id = @Id", new
            {
                Id = e.JobId, Finished = e.Timestamp, Status = JobStatus.Skipped
            }, transaction: txn);

        await txn.Connection.ExecuteAsync(
            "UPDATE PreProcessorStages SET Status = @Status WHERE ProcessorId = @ProcessorId AND StageId = @StageId", new
            {
                ProcessorId = e.AggregateId, e.StageId, Status = ReadModel.PreProcessing.StageStatus.Skipped
            }, transaction: txn);
    }

    /// <summary>
    /// Only the stage status changes. The stage row must already exist from
    /// onPreProcessorStageAdded, or the update matches nothing.
    /// </summary>
    private static async Task onPreProcessorStageQueued(IDbTransaction txn, Domain.PreProcessor.Events.StageQueued e)
    {
        await txn.Connection.ExecuteAsync(
            "UPDATE PreProcessorStages SET Status = @Status WHERE ProcessorId = @ProcessorId AND StageId = @StageId", new
            {
                ProcessorId = e.AggregateId, e.StageId, Status = ReadModel.PreProcessing.StageStatus.Queued
            }, transaction: txn);
    }

    /// <summary>
    /// The cancelled job gets its status but no Finished time, unlike the other job-closing
    /// handlers here.
    /// </summary>
    private static async Task onPreProcessorStageCancelled(IDbTransaction txn, Domain.PreProcessor.Events.StageCancelled e)
    {
        await txn.Connection.ExecuteAsync(
            "UPDATE PreProcessorJobs SET Status = @Status WHERE Id = @Id", new
            {
                Id = e.JobId, Status = JobStatus.Cancelled
            }, transaction: txn);

        await txn.Connection.ExecuteAsync(
            "UPDATE PreProcessorStages SET Status = @Status WHERE ProcessorId = @ProcessorId AND StageId = @StageId", new
            {
                ProcessorId = e.AggregateId,
                e.StageId,
                Status = ReadModel.PreProcessing.StageStatus.Cancelled
            }, transaction: txn);
    }

    /// <summary>
    /// Sets the stage to Running and inserts a Running job row keyed by JobId. The succeeded,
    /// split, failed, skipped and cancelled stage handlers close that row by Id.
    /// </summary>
    private static async Task onPreProcessorStageStarted(IDbTransaction txn, Domain.PreProcessor.Events.StageStarted e)
    {
        await txn.Connection.ExecuteAsync(
            "UPDATE PreProcessorStages SET Status = @Status WHERE ProcessorId = @ProcessorId AND StageId = @StageId", new
            {
                ProcessorId = e.AggregateId, e.StageId, Status = ReadModel.PreProcessing.StageStatus.Running
            }, transaction: txn);

        await txn.Connection.ExecuteAsync(
            "INSERT INTO PreProcessorJobs (Id, ProcessorId, StageId, Started, Status) VALUES (@Id, @ProcessorId, @StageId, @Started, @Status)",
            new
            {
                Id = e.JobId,
                ProcessorId = e.AggregateId,
                e.StageId,
                Started = e.Timestamp,
                Status = JobStatus.Running
            }, transaction: txn);
    }

    /// <summary>
    /// Each queue status handler rewrites only Status on the row inserted by onQueueCreated.
    /// </summary>
    private static async Task onQueueClosed(IDbTransaction txn, Domain.Queue.Events.Closed e)
    {
        await txn.Connection.ExecuteAsync("UPDATE Queues SET Status = @Status WHERE Id = @Id", new {Status = ReadModel.Enums.QueueStatus.Closed, Id = e.AggregateId}, transaction: txn);
    }

    private static async Task onQueueResumed(IDbTransaction txn, Domain.Queue.Events.Resumed e)
    {
        await txn.Connection.ExecuteAsync("UPDATE Queues SET Status = @Status WHERE Id = @Id",
            new {Status = ReadModel.Enums.QueueStatus.Open, Id = e.AggregateId}, transaction: txn);
    }

    private static async Task onQueueReopened(IDbTransaction txn, Domain.Queue.Events.Reopened e)
    {
        await txn.Connection.ExecuteAsync("UPDATE Queues SET Status = @Status WHERE Id = @Id",
            new {Status = ReadModel.Enums.QueueStatus.Open, Id = e.AggregateId}, transaction: txn);
    }

    private static async Task onQueueSuspended(IDbTransaction txn, Domain.Queue.Events.Suspended e)
    {
        await txn.Connection.ExecuteAsync("UPDATE Queues SET Status = @Status WHERE Id = @Id",
            new {Status = ReadModel.Enums.QueueStatus.Suspended, Id = e.AggregateId}, transaction: txn);
    }

    /// <summary>
    /// Moves the preprocessor from Configuring, its status at creation, to Running.
    /// </summary>
    private static async Task onPreProcessorStarted(IDbTransaction txn, Domain.PreProcessor.Events.Started e)
    {
        await txn.Connection.ExecuteAsync("UPDATE PreProcessors SET Status = @Status WHERE Id = @Id",
            new
            {
                Status = ReadModel.PreProcessing.Status.Running, Id = e.AggregateId
            }, transaction: txn);
    }

    /// <summary>
    /// Inserts the preprocessor as Configuring and points the item's list rows at it. When the
    /// preprocessor comes from a split job, it also removes the list rows that
    /// onPreProcessorStageSplit stamped with that job.
    /// </summary>
    private static async Task onPreProcessorCreated(IDbTransaction txn, Domain.PreProcessor.Events.Created e)
    {
        await txn.Connection.ExecuteAsync(
            "INSERT INTO PreProcessors (Id, ItemId, Status, Started, ParentId, QueueId) VALUES (@Id, @ItemId, @Status, @Started, @ParentId, @QueueId)",
            new
            {
                Id = e.PreProcessorId,
                ItemId = e.ItemId,
                Status = ReadModel.PreProcessing.Status.Configuring,
                Started = e.Timestamp,
                ParentId = e.ParentJobId,
                QueueId = e.QueueId
            }, transaction: txn);

        // Every ListItems row for the item gets the link; an item with no list row is left without
        // one.
        await txn.Connection.ExecuteAsync(
            "UPDATE ListItems SET PreProcessorId = @Id WHERE ItemId = @ItemId",
            new {Id = e.PreProcessorId, ItemId = e.ItemId}, transaction: txn);

        // Example: a stage split with job J stamps the source item's list rows with SplitJobId J,
        // and creating a preprocessor with ParentJobId J deletes those rows. Without a parent job
        // this step is skipped.
        if (e.ParentJobId.HasValue)
        {
            await txn.Connection.ExecuteAsync("DELETE FROM ListItems WHERE SplitJobId = @Id",
                new {Id = e.ParentJobId},
                transaction: txn);
        }
    }

    /// <summary>
    /// Stages start as Pending; onPreProcessorStageQueued and the later stage handlers update this
    /// row by ProcessorId and StageId.
    /// </summary>
    private static async Task onPreProcessorStageAdded(IDbTransaction txn, Domain.PreProcessor.Events.StageAdded e)
    {
        await txn.Connection.ExecuteAsync(
            "INSERT INTO PreProcessorStages (StageId, ProcessorId, Status) VALUES (@StageId, @PreProcessorId, @Status)",
            new
            {
                StageId = e.StageId,
                PreProcessorId = e.AggregateId,
                Status = ReadModel.PreProcessing.StageStatus.Pending
            }, transaction: txn);
    }

    /// <summary>
    /// The stage is identified by e.Result.Id. Every row for that processor and stage is updated,
    /// including rows from earlier starts of the same stage.
    /// </summary>
    private static async Task onProcessorStageFailed(IDbTransaction txn, Domain.Processor.Events.StageFailed e)
    {
        await txn.Connection.ExecuteAsync(
            "UPDATE ProcessorStageDto SET Status = @Status, Finished = @Finished WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
            new
            {
                Status = Domain.Processor.StageStatus.Failed,
                Finished = e.Timestamp,
                ProcessorId = e.AggregateId,
                StageId = e.Result.Id
            }, transaction:txn);
    }

    /// <summary>
    /// Uses the same match as the failed case; sets the status to Successful and overwrites the
    /// Finished value seeded at start.
    /// </summary>
    private static async Task onProcessorStageCompleted(IDbTransaction txn, Domain.Processor.Events.StageCompleted e)
    {
        await txn.Connection.ExecuteAsync(
            "UPDATE ProcessorStageDto SET Status = @Status, Finished = @Finished WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
            new
            {
                Status = Domain.Processor.StageStatus.Successful,
                Finished = e.Timestamp,
                ProcessorId = e.AggregateId,
                StageId = e.Result.Id
            }, transaction:txn);
    }

    private static async Task onProcessorStageStarted(IDbTransaction txn, Domain.Processor.Events.StageStarted e)
    {
        await txn.Connection.ExecuteAsync(
            "INSERT INTO ProcessorStageDto (StageId, Started, ProcessorId, Id, Status, Finished) VALUES (@StageId, @Started, @ProcessorId, @Id, @Status, @Started)", new
            {
                StageId = e.StageId,
                Started = e.Timestamp,
                ProcessorId = e.AggregateId,
                Id = Guid.NewGuid(),
                Status = Domain.Processor.StageStatus.Running
            }, transaction: txn);
    }

    /// <summary>
    /// Failure sets the status and end time on the row inserted by onProcessorCreated.
    /// </summary>
    private static async Task onProcessorFailed(IDbTransaction txn, Domain.Processor.Events.Failed e)
    {
        await txn.Connection.ExecuteAsync(
            "UPDATE Processors SET Status = @Status, Finished = @Finished WHERE Id = @Id",
            param: new
            {
                Id = e.AggregateId,
                Finished = e.Timestamp,
                Status = Domain.Processor.ProcessorStatus.Failed
            }, transaction: txn);
    }

    /// <summary>
    /// Completion is stored as Successful, together with the end time.
    /// </summary>
    private static async Task onProcessorCompleted(IDbTransaction txn, Domain.Processor.Events.Completed e)
    {
        await txn.Connection.ExecuteAsync(
            "UPDATE Processors SET Status = @Status, Finished = @Finished WHERE Id = @Id",
            new
            {
                Id = e.AggregateId,
                Finished = e.Timestamp,
                Status = Domain.Processor.ProcessorStatus.Successful
            }, transaction: txn);
    }

    /// <summary>
    /// Start sets only the status; the Started column keeps the timestamp written at creation.
    /// </summary>
    private static async Task onProcessorStarted(IDbTransaction txn, Domain.Processor.Events.Started e)
    {
        await txn.Connection.ExecuteAsync(
            "UPDATE Processors SET Status = @Status WHERE Id = @Id",
            new
            {
                Id = e.AggregateId,
                Status = Domain.Processor.ProcessorStatus.Running
            }, transaction: txn);
    }

    /// <summary>
    /// Creates the processor as Pending, using the event's ProcessorId as the row id and the event
    /// time as Started.
    /// </summary>
    private static async Task onProcessorCreated(IDbTransaction txn, Domain.Processor.Events.Created e)
    {
        await txn.Connection.ExecuteAsync(
            "INSERT INTO Processors (Id, ItemId, Status, Started) VALUES (@Id, @ItemId, @Status, @Started)",
            param: new
            {
                Id = e.ProcessorId,
                e.ItemId,
                Status = Domain.Processor.ProcessorStatus.Pending,
                Started = e.Timestamp
            }, transaction: txn);
    }

    /// <summary>
    /// Moves the item to the target queue: Items gets the new queue, InQueueSince and Modified both
    /// become the event time, and every list row for the item follows to the new queue.
    /// </summary>
    private static async Task onItemMoved(IDbTransaction txn, Domain.Item.Events.Moved e)
    {
        await txn.Connection.ExecuteAsync("UPDATE Items SET QueueId = @QueueId, InQueueSince = @TimeStamp, Modified = @TimeStamp WHERE Id = @Id",
            new { Id = e.AggregateId, QueueId = e.TargetId, e.Timestamp}, transaction: txn);
        
        await txn.Connection.ExecuteAsync("UPDATE ListItems SET QueueId = @QueueId WHERE ItemId = @ItemId", new{ItemId = e.AggregateId, QueueId = e.TargetId}, transaction:txn);
    }
        
    /// <summary>
    /// Renames every Files row of the item, because the match is on itemId rather than on the file
    /// Id.
    /// </summary>
    public static async Task onRename(IDbTransaction txn, Domain.Item.Events.Rename e)
    {
        await txn.Connection.ExecuteAsync(
            "Update Files set name = @newName where itemId = @id",
            new
            {
                id = e.AggregateId, e.NewName
            }, transaction:txn);
    }

    /// <summary>
    /// Soft delete: the note row stays with Removed = 1, and the item's Modified time does not
    /// change.
    /// </summary>
    public static async Task onNoteRemoved(IDbTransaction txn, Domain.Item.Events.NoteRemoved e)
    {
        await txn.Connection.ExecuteAsync(
            "UPDATE Notes SET Removed = 1 WHERE Id = @Id",
            new
            {
                Id = e.NoteId
            }, transaction:txn);
    }
        
    /// <summary>
    /// Inserts the note as not removed, storing its metadata as JSON, then moves the item's
    /// Modified time to the event time.
    /// </summary>
    public static async Task onNoteAdded(IDbTransaction txn, Domain.Item.Events.NoteAdded e)
    {
        var content = e.Content;
        
        await txn.Connection.ExecuteAsync(
            @"INSERT INTO Notes (Id, ItemId, Timestamp, Icon, Type, Title, Message, Metadata, Priority, Removed, Sticky) VALUES (@Id, @ItemId, @Timestamp, @Icon, @Type, @Title, @Message, @Metadata, @Priority, @Removed, @Sticky)",
            new
            {
                Id = e.NoteId,
                ItemId = e.AggregateId,
                e.Timestamp,
                content.Icon,
                content.Type,
                content.Title,
                content.Message,
                Metadata = serialiseMetadata(content.Metadata),
                content.Priority,
                Removed = false,
                e.Sticky,
            }, transaction: txn);
        
        // Adding a note counts as an item modification; removing one in onNoteRemoved does not.
        await txn.Connection.ExecuteAsync("UPDATE Items SET Modified = @TimeStamp WHERE Id = @Id", 
            new 
            { 
                Id = e.AggregateId, e.Timestamp,
            }, transaction:txn);
    }

    /// <summary>
    /// Reactivation re-enqueues the item in the event's queue, adds a new list row and resets
    /// Cached on the item's files to NULL. Unlike move and route, it leaves InQueueSince unchanged.
    /// </summary>
    private static async Task onItemReactivated(IDbTransaction txn, Domain.Item.Events.Reactivated e)
    {
        await txn.Connection.ExecuteAsync(
            @"UPDATE Items SET Status = @Status, QueueId = @QueueId, Modified = @TimeStamp WHERE Id = @Id",
            new
            {
                Id = e.AggregateId, Status = Status.Enqueued, e.QueueId,
                e.Timestamp,
            }, transaction:txn);
            
        
        // After onItemIndexed or onItemMerged the item has no unstamped list rows, and this insert
        // gives it one again.
        await txn.Connection.ExecuteAsync("INSERT INTO ListItems (QueueId, ItemId) VALUES (@QueueId, @ItemId)", new {e.QueueId, ItemId = e.AggregateId}, transaction: txn);

        await txn.Connection.ExecuteAsync("UPDATE Files SET Cached = NULL WHERE ItemId = @ItemId", new {ItemId = e.AggregateId}, transaction: txn);

    }

    /// <summary>
    /// Makes the same writes as onItemMoved, taking the queue from TargetQueueId.
    /// </summary>
    private static async Task onItemRouted(IDbTransaction txn, Domain.Item.Events.Routed e)
    {
        await txn.Connection.ExecuteAsync("UPDATE Items SET QueueId = @QueueId, InQueueSince = @TimeStamp, Modified = @TimeStamp WHERE Id = @Id",
            new { Id = e.AggregateId, QueueId = e.TargetQueueId, e.Timestamp}, transaction: txn);
        
        await txn.Connection.ExecuteAsync("UPDATE ListItems SET QueueId = @QueueId WHERE ItemId = @ItemId", new{ItemId = e.AggregateId, QueueId = e.TargetQueueId}, transaction:txn);
    }

    /// <summary>
    /// Only Status changes; unlike enqueue, Modified keeps its previous value.
    /// </summary>
    private static async Task onItemDequeued(IDbTransaction txn, Domain.Item.Events.Dequeued e)
    {
        await txn.Connection.ExecuteAsync("UPDATE Items SET Status = @Status WHERE Id = @Id",
            new {Status = Status.Dequeued, Id = e.AggregateId},
            transaction: txn);
    }

    private static async Task onItemEnqueued(IDbTransaction txn, Domain.Item.Events.Enqueued e)
    {
        await txn.Connection.ExecuteAsync("UPDATE Items SET Status = @Status, Modified = @Modified WHERE Id = @Id",
            new {Status = Status.Enqueued, Id = e.AggregateId, Modified = e.Timestamp}, transaction: txn);
    }

    /// <summary>
    /// Marks the item Indexed at the event time and removes its list rows. Rows stamped by a split
    /// job are kept until onPreProcessorCreated deletes them. Clean later deletes items in the
    /// Indexed state.
    /// </summary>
    private static async Task onItemIndexed(IDbTransaction txn, Domain.Item.Events.Indexed e)
    {
        await txn.Connection.ExecuteAsync("UPDATE Items SET Status = @Status, Indexed = @Indexed WHERE Id = @Id",
            new {Status = Status.Indexed, Id = e.AggregateId, Indexed = e.Timestamp}, transaction: txn);

        await txn.Connection.ExecuteAsync(
            "DELETE FROM ListItems WHERE ItemId = @ItemId AND SplitJobId IS NULL", new {ItemId = e.AggregateId},
            transaction: txn);
    }
        
    /// <summary>
    /// A merge is projected the same way as indexing: same status, same Indexed time and same
    /// list-row cleanup.
    /// </summary>
    private static async Task onItemMerged(IDbTransaction txn, Domain.Item.Events.Merged e)
    {
        await txn.Connection.ExecuteAsync("UPDATE Items SET Status = @Status, Indexed = @Indexed WHERE Id = @Id",
            new {Status = Status.Indexed, Id = e.AggregateId, Indexed = e.Timestamp}, transaction: txn);

        await txn.Connection.ExecuteAsync(
            "DELETE FROM ListItems WHERE ItemId = @ItemId AND SplitJobId IS NULL", new {ItemId = e.AggregateId},
            transaction: txn);
    }

    private static async Task onItemCreated(IDbTransaction txn, Domain.Item.Events.Created e)
    {
        await txn.Connection.ExecuteAsync(@"INSERT INTO Items (Id, QueueId, Added, Status, Version, InQueueSince, Modified) VALUES (@Id, @QueueId, @Added, @Status, @Version, @Added, @Added)", new
        {
            Id = e.ItemId,
            QueueId = e.QueueId,
            Added = e.Timestamp,
            Status = Status.Dequeued,
            Version = 1
        }, transaction: txn);

        // File columns depend on whether a name and a positive size arrived. Example: FileName
        // 'a.pdf' with Size 10 gives Name 'a.pdf', with Cached and Updated set to now. The same
        // name with Size 0 or no size gives Cached NULL and Updated DateTimeOffset.MinValue. An
        // empty name is stored as NULL, a missing size as 0, and Created uses the local clock
        // rather than the event time.
        await txn.Connection.ExecuteAsync(@"INSERT INTO Files (Id, ItemId, Name, Cached, Size, Updated, Created) VALUES (@Id, @ItemId, @Name, @Cached, @Size, @Updated, @Created)", new
        {
            Id = e.FileId,
            ItemId = e.ItemId,
            Name = !string.IsNullOrEmpty(e.FileName) ? e.FileName : null,
            Cached = !string.IsNullOrEmpty(e.FileName) && e.Size > 0 ? DateTimeOffset.Now : (DateTimeOffset?)null,
            Updated = !string.IsNullOrEmpty(e.FileName) && e.Size > 0 ? DateTimeOffset.Now : DateTimeOffset.MinValue,
            Created = DateTimeOffset.Now,
            Size = e.Size.GetValueOrDefault()
        }, transaction: txn);
            

        // The list row places the new item in its queue's list.
        await txn.Connection.ExecuteAsync("INSERT INTO ListItems (QueueId, ItemId) VALUES (@QueueId, @ItemId)", new{QueueId = e.QueueId, ItemId = e.ItemId},transaction: txn);
    }
        
    /// <summary>
    /// Serialises a note's metadata collection into a JSON string for the Notes.Metadata column,
    /// using the metadata library's own converter.
    /// </summary>
    private static string serialiseMetadata(Metadata.IMetadataCollection metadata)
    {
        return JsonConvert.SerializeObject(metadata, new Metadata.Serialization.Json.MetadataConverter());
    }

    /// <summary>
    /// Creates a child item split from SourceId, with the same defaults as onItemCreated plus
    /// ParentItemId. Its file row gets only Id and ItemId, so its name, size and dates take
    /// whatever the Files table supplies by default.
    /// </summary>
    private static async Task onItemSplitFrom(IDbTransaction txn, Domain.Item.Events.SplitFrom e)
    {
        await txn.Connection.ExecuteAsync(@"INSERT INTO Items (Id, QueueId, Added, Status, Version, InQueueSince, Modified, ParentItemId) VALUES (@Id, @QueueId, @Added, @Status, @Version, @Added, @Added, @ParentItemId)", new
        {
            Id = e.ItemId,
            QueueId = e.QueueId,
            Added = e.Timestamp,
            Status = Status.Dequeued,
            Version = 1,
            ParentItemId = e.SourceId
        }, transaction: txn);

        await txn.Connection.ExecuteAsync("INSERT INTO Files (Id, ItemId) VALUES (@Id, @ItemId)", new
        {
            Id = e.FileId,
            ItemId = e.ItemId
        }, transaction: txn);


        await txn.Connection.ExecuteAsync("INSERT INTO ListItems (QueueId, ItemId) VALUES (@QueueId, @ItemId)",
            new {QueueId = e.QueueId, ItemId = e.ItemId}, transaction: txn);
    }

    /// <summary>
    /// New queues start Open, and TypeId takes the event's QueueType.
    /// </summary>
    private static async Task onQueueCreated(IDbTransaction txn, Domain.Queue.Events.Created e)
    {
        await txn.Connection.ExecuteAsync("INSERT INTO Queues (Id, TypeId, Name, Status) VALUES (@Id, @TypeId, @Name, @Status)", new
        {
            Id = e.QueueId,
            TypeId = e.QueueType,
            Name = e.Name,
            Status = ReadModel.Enums.QueueStatus.Open
        }, transaction: txn);
    }

    /// <summary>
    /// Writes the checkpoint on the batch transaction, with Timestamp set to the write time rather
    /// than the event time. If a row exists, its eventId must equal currentId, otherwise THROW
    /// raises error 70001, which reaches Handle as an exception and aborts the batch. If the ids
    /// match, the row is overwritten; if there is no row, one is inserted whatever currentId is.
    /// When currentId is null and a row exists, the != test is not true under default NULL
    /// handling, so the update runs.
    /// </summary>
    private async Task setLastEvent(SqlTransaction txn, IDomainEvent last, Guid? currentId)
    {
        await txn.Connection.ExecuteAsync(
            @"
/*INSERT OR REPLACE INTO LastEvent (Key, EventId, Timestamp) VALUES ('event', @EventId, @Timestamp)*/
IF EXISTS (SELECT * FROM LastEvent)
    IF (SELECT TOP 1 eventId FROM LastEvent) != @CurrentId
        THROW 70001, 'Event provided is not as expected. Failing update to read model', 1;
    ELSE
        UPDATE LastEvent SET eventId = @EventId, timestamp = @Timestamp
ELSE
    INSERT INTO LastEvent (eventId, timestamp) VALUES (@EventId, @Timestamp)
",
            new
            {
                EventId = last.Id,
                Timestamp = DateTimeOffset.UtcNow,
                CurrentId = currentId
            }, transaction: txn);
    }


    /// <summary>
    /// Removes items that have reached Indexed; their claims, files and processors go with them by
    /// the tables' cascades. SQL Server reuses freed space itself, so vacuum asks for nothing more.
    /// </summary>
    public async Task Clean(bool vacuum = false)
    {
        // Uses its own connection and no transaction; the single DELETE runs as one statement.
        await using var conn = await createConnection();
        // Removes every item whose Status is Indexed, which includes items set to that status by
        // both onItemIndexed and onItemMerged.
        await conn.ExecuteAsync("DELETE FROM Items WHERE Status = @Indexed", new { Indexed = ReadModel.Enums.Status.Indexed });
    }

    /// <summary>
    /// Opens a new connection on every call; the caller owns it and disposes it with using. The
    /// token only affects the open.
    /// </summary>
    private async Task<SqlConnection> createConnection(CancellationToken cancellationToken = default)
    {
        SqlConnection conn = new(_options.Value.ConnectionString);
        await conn.OpenAsync(cancellationToken);
        return conn;
    }

    private async Task handle(IDbTransaction txn, IDomainEvent domainEvent)
    {
        var eventType = domainEvent.GetType();
        // Exact-type lookup. An event with no handler is logged at verbose level and skipped
        // without error, so it still advances the checkpoint in Handle.
        if (Handlers.TryGetValue(eventType, out var handler))
        {
            _logger.Verbose("Handler found for {type}", eventType);

            // Times each handler, so slow projections show up in the verbose logs.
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
                _logger.Error(e, "Handler for {type} failed", eventType);
                // Rethrown so that Handle stops the batch and the transaction rolls back.
                throw;
            }
        }
        else
        {
            _logger.Verbose("Non handler for {type} found", eventType);
        }
    }
}
