/*
 * Projects domain events into SQL Server read-model tables in the IndexingRead schema. Handle
 * opens a connection and starts one ReadCommitted transaction. It can first check that the stored
 * checkpoint equals the id the caller expects. It then sends each event, by its exact runtime
 * type, to a handler from a static map that the static constructor fills once. Every handler
 * writes through that shared transaction, so a batch either commits whole with the LastEvent
 * checkpoint moved to its final event, or is abandoned on the first exception. UpdateFiles,
 * LastEvent and Clean each work on a separate connection of their own.
 */
using System.Data;
using System.Diagnostics;
using Dapper;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Indexing.Domain.Processor;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.PreProcessor;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Indexing.ReadModel.PreProcessing;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Json;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Serilog;
using ProcessorStatus = PriraTor.WebApps.Indexing.Domain.Processor.ProcessorStatus;
using QueueStatus = PriraTor.WebApps.Indexing.ReadModel.Enums.QueueStatus;
using StageStatus = PriraTor.WebApps.Indexing.ReadModel.PreProcessing.StageStatus;
using Status = PriraTor.WebApps.Indexing.ReadModel.PreProcessing.Status;
using JobStatus = PriraTor.WebApps.Indexing.ReadModel.Enums.JobStatus;

namespace PriraTor.WebApps.Indexing.ReadModel.SqlSchema;

/// <summary>
/// Holds no per-event state. Only the options that supply the connection string and a logger are
/// instance fields, and the handlers themselves are static.
/// </summary>
public class SqlSchemaProjector : IReadProjector
{
    /// <summary>
    /// Maps an exact event type to a handler that takes the shared transaction. Lookup in handle
    /// uses GetType(), so a subclass of a registered event type finds no entry.
    /// </summary>
    private static readonly IDictionary<Type, Func<IDbTransaction, IDomainEvent, Task>> Handlers =
        new Dictionary<Type, Func<IDbTransaction, IDomainEvent, Task>>();


    /// <summary>
    /// Read on every createConnection call, so each connection uses the connection string current
    /// at that moment.
    /// </summary>
    private readonly IOptions<SqlSchemaOptions> _options;
    private readonly ILogger _logger = Log.ForContext<SqlSchemaProjector>();
    

    /// <summary>
    /// Runs once per process before the type is first used. A duplicate registration would make
    /// Dictionary.Add throw here, which surfaces as a type initialization failure on first use.
    /// </summary>
    static SqlSchemaProjector()
    {
        registerHandlers();
    }
        
    /// <summary>
    /// Only stores the options; no connection is opened until a method needs one.
    /// </summary>
    public SqlSchemaProjector(IOptions<SqlSchemaOptions> options)
    {
        _options = options;
    }

    /// <summary>
    /// Single-event convenience overload: no expected last id is passed, so the checkpoint
    /// comparison is skipped.
    /// </summary>
    public Task Handle(IDomainEvent @event) => Handle(new[] { @event });

    /// <summary>
    /// Processes a batch in order inside one transaction. If last is given, the stored checkpoint
    /// must equal it, both here and again when the checkpoint is written. Example: last = A, stored
    /// checkpoint A, events [B, C]. The handlers run for B then C, the checkpoint becomes C and the
    /// transaction commits. The next batch should then pass C.
    /// </summary>
    public async Task Handle(IEnumerable<IDomainEvent> events, Guid? last = null)
    {
        // Materialised once so the sequence is not enumerated again by Count, Any, the loop and
        // First.
        var domainEvents = events.ToList();

        _logger
            .Debug("Handling {count} events", domainEvents.Count());

        // An empty batch returns before any connection is opened and leaves the checkpoint
        // untouched. Because of this, lastEvent below is never null after the loop.
        if (!domainEvents.Any())
        {
            _logger.Information("No events to be played");

            return;
        }

        // The connection comes back already open. The using disposes it when the method exits, on
        // success or failure.
        using var conn = await createConnection();

        // ReadCommitted holds no read locks after the checkpoint SELECT. That is why setLastEvent
        // repeats the comparison in SQL at write time.
        using var txn = conn.BeginTransaction(IsolationLevel.ReadCommitted);
        // Kept outside the try so the catch can report which event was being handled when
        // something threw.
        IDomainEvent currentEvent = null;

        try
        {
            IDomainEvent lastEvent = null;
            // With no expected id, any stored checkpoint is accepted and overwritten.
            if (last is not null)
            {
                _logger.Debug("Checking if last played event is as expected. Expecting {expectedEventId}", last);

                // Reads whatever single row the LastEvent table holds, inside the transaction. The
                // result is null when the table is empty.
                var alreadyPlayed = await txn.Connection.QueryFirstOrDefaultAsync<Guid?>(
                    "SELECT eventId FROM [IndexingRead].[LastEvent]", transaction: txn);

                // An empty table also fails this check. An expected id can therefore only be used
                // once a checkpoint already exists.
                if (alreadyPlayed is null || alreadyPlayed != last)
                {
                    _logger.Warning(
                        "Last played was {lastEventId} which is not as expected ({expectedEventId})",
                        alreadyPlayed, last);

                    // The rollback happens before throwing. The catch below then logs with
                    // currentEvent still null, because no event has been reached yet.
                    txn.Rollback();

                    throw new Exception("Last event replayed is not as expected");
                }
            }

            // Events run strictly in list order. Unregistered types are skipped by handle, but
            // they still become lastEvent and can end up as the checkpoint.
            foreach (var e in domainEvents)
            {
                currentEvent = e;
                _logger.Verbose("Handling event {eventId}", e.Id);

                // A handler exception leaves the loop at once. The transaction is then disposed
                // without Commit, so none of the batch's writes persist.
                await handle(txn, e);

                // Tracks the last event processed so far. Only the final value is written as the
                // checkpoint.
                lastEvent = e;
            }

            _logger.Information("Setting last event to {eventId}", lastEvent.Id);
                    
            // The checkpoint is written in the same transaction as the projections, so the read
            // tables and the checkpoint cannot disagree after a commit.
            await setLastEvent(txn, lastEvent, last);

            // Nothing in the batch, checkpoint included, is visible to other ReadCommitted readers
            // until this point.
            txn.Commit();

            _logger.Information(
                "Successfully played from previous event {startEventId} to {endEventId}",
                last,
                lastEvent.Id);
                
            // The delay is measured from the first event's timestamp, so it reports the oldest
            // event in the batch.
            _logger.Information(
                "Event projection delay {delay}", DateTimeOffset.UtcNow - domainEvents.First().Timestamp);
        }
        catch (Exception e)
        {
            // Logs and rethrows. For a handler failure, handle has already logged the event type,
            // so the same exception is logged twice.
            _logger.Error(e, "Projections failed for event {eventId}", currentEvent?.Id);
            throw;
        }
    }

    /// <summary>
    /// Overwrites name, dates, size and Cached for each file row whose Id matches. A file with no
    /// matching row changes nothing. All updates commit together at the end.
    /// </summary>
    public async Task UpdateFiles(IEnumerable<IFile> files, CancellationToken cancellationToken)
    {
        using var conn = await createConnection(cancellationToken);
        // This transaction is separate from any Handle batch and uses the weaker ReadUncommitted
        // level.
        using var txn = conn.BeginTransaction(IsolationLevel.ReadUncommitted);

        foreach (var file in files)
        {
            // Created and Updated come from the file's info timestamps, while Cached is stamped
            // with the current UTC time on every row.
            await conn.ExecuteAsync(
                @"UPDATE [IndexingRead].[Files] SET Name = @Name, Created = @Created, Updated = @Updated, Size = @Size, Cached = @Cached WHERE Id = @Id",
                new
                {
                    file.Id,
                    file.Subject.Name,
                    Created = file.Info.Created.ToDateTimeOffset(),
                    Updated = file.Info.LastWrite.ToDateTimeOffset(),
                    Size = file.Subject.Length,
                    Cached = DateTimeOffset.UtcNow
                },
                txn);
        }

        // If any update throws first, Commit is never reached and disposing the transaction
        // abandons all of the file updates.
        txn.Commit();
    }

    /// <summary>
    /// Returns the stored checkpoint, or null when the LastEvent table is empty. Callers can pass
    /// this value as the expected last id to Handle.
    /// </summary>
    public async Task<Guid?> LastEvent()
    {
        using var conn = await createConnection();
        // TOP 1 without ORDER BY; the table is written as a single row by setLastEvent.
        return await conn.QueryFirstOrDefaultAsync<Guid?>(
            "SELECT TOP 1 eventId FROM [IndexingRead].[LastEvent]");
    }

    /// <summary>
    /// Wraps a strongly typed handler in an untyped delegate. The cast is safe at dispatch because
    /// handle only finds this entry for an event whose type equals TEvent.
    /// </summary>
    private static void register<TEvent>(Func<IDbTransaction, TEvent, Task> handler) where TEvent : class, IDomainEvent =>
        Handlers.Add(typeof(TEvent),
            (connection, e) => handler(connection, (TEvent)e));

    /// <summary>
    /// Each event type may appear only once. Adding a second handler for a type already listed
    /// would throw from Dictionary.Add.
    /// </summary>
    private static void registerHandlers()
    {
        // Queue events keep the Queues table's Status column in step with the queue lifecycle.
        register<Domain.Queue.Events.Created>(onQueueCreated);
        register<Domain.Queue.Events.Suspended>(onQueueSuspended);
        register<Domain.Queue.Events.Resumed>(onQueueResumed);
        register<Domain.Queue.Events.Closed>(onQueueClosed);
        register<Domain.Queue.Events.Reopened>(onQueueReopened);

        // Item events maintain the Items, Files, ListItems, Claims and Notes tables.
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

        // These events write to the Processors and ProcessorStageDto tables, while the V2 events
        // below use the separate ProcessorsV2, ProcessorStagesV2 and ProcessorJobsV2 tables.
        register<Domain.Processor.Events.Created>(onProcessorCreated);
        register<Domain.Processor.Events.Started>(onProcessorStarted);
        register<Domain.Processor.Events.Completed>(onProcessorCompleted);
        register<Domain.Processor.Events.Failed>(onProcessorFailed);
        register<Domain.Processor.Events.StageStarted>(onProcessorStageStarted);
        register<Domain.Processor.Events.StageCompleted>(onProcessorStageCompleted);
        register<Domain.Processor.Events.StageFailed>(onProcessorStageFailed);
        
        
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
        
        
        // Preprocessor events also touch ListItems, linking rows to a preprocessor, detaching
        // them, or marking them with a split job id.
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
    /// Marks the job row skipped, then the stage row skipped with its next stage. Indexed is forced
    /// to false, since a skipped stage did no indexing.
    /// </summary>
    private static async Task onProcessorV2StageSkipped(IDbTransaction txn, Domain.ProcessorV2.Events.StageSkipped e)
    {
        // The job row was inserted by onProcessorV2StageStarted with this JobId. If no such row
        // exists, the update affects nothing.
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[ProcessorJobsV2] SET " +
                $"Status = @Status, Finished = @Finished " +
                $"WHERE Id = @Id", new
        {
            Id = e.JobId,
            Finished = e.Timestamp,
            Status = Domain.Aggregates.ProcessorV2.JobStatus.Skipped
        }, txn);

        // The stage row is located by processor and stage id. This update writes Status, NextStage
        // and Indexed only.
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[ProcessorStagesV2] SET " +
                $"Status = @Status, NextStage = @NextStage, Indexed = @Indexed " +
                $"WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
            new
            {
                ProcessorId = e.AggregateId,
                StageId = e.StageId,
                Status = Domain.ProcessorV2.StageStatus.Skipped,
                Finished = e.Timestamp,
                NextStage = e.NextStage,
                Indexed = false
            }, txn);
    }

    /// <summary>
    /// A successful stage finishes its job row as Success. It then records on the stage row the
    /// next stage, whether the stage indexed, and the finish time.
    /// </summary>
    private static async Task onProcessorV2StageSuccessful(IDbTransaction txn, Domain.ProcessorV2.Events.StageSuccessful e)
    {
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[ProcessorJobsV2] SET " +
                $"Status = @Status, Finished = @Finished " +
                $"WHERE Id = @Id", new
        {
            Id = e.JobId,
            Finished = e.Timestamp,
            Status = Domain.Aggregates.ProcessorV2.JobStatus.Success
        }, txn);
        
        // Unlike the skipped and failed cases, this update also writes Finished on the stage row.
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[ProcessorStagesV2] SET " +
                $"Status = @Status, NextStage = @NextStage, Indexed = @Indexed, Finished = @Finished " +
                $"WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
            new
            {
                ProcessorId = e.AggregateId,
                StageId = e.StageId,
                Status = Domain.ProcessorV2.StageStatus.Success,
                Finished = e.Timestamp,
                NextStage = e.NextStage,
                Indexed = e.Indexed
            }, txn);
    }

    /// <summary>
    /// Sets the job row to Failed with a finish time. On the stage row only Status changes, so
    /// NextStage and Indexed keep their earlier values.
    /// </summary>
    private static async Task onProcessorV2StageFailed(IDbTransaction txn, Domain.ProcessorV2.Events.StageFailed e)
    {
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[ProcessorJobsV2] SET " +
                $"Status = @Status, Finished = @Finished " +
                $"WHERE Id = @Id", new
        {
            Id = e.JobId,
            Finished = e.Timestamp,
            Status = Domain.Aggregates.ProcessorV2.JobStatus.Failed
        }, txn);
        
        // The SQL sets only Status, so the Finished value supplied here is not written.
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[ProcessorStagesV2] SET " +
                $"Status = @Status " +
                $"WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
            new
            {
                ProcessorId = e.AggregateId,
                StageId = e.StageId,
                Status = Domain.ProcessorV2.StageStatus.Failed,
                Finished = e.Timestamp
            }, txn);
    }

    /// <summary>
    /// Same two-step pattern as a stage failure, with Cancelled as the status for both the job row
    /// and the stage row.
    /// </summary>
    private static async Task onProcessorV2StageCancelled(IDbTransaction txn, Domain.ProcessorV2.Events.StageCancelled e)
    {
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[ProcessorJobsV2] SET " +
                $"Status = @Status, Finished = @Finished " +
                $"WHERE Id = @Id", new
        {
            Id = e.JobId,
            Finished = e.Timestamp,
            Status = Domain.Aggregates.ProcessorV2.JobStatus.Cancelled
        }, txn);
        
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[ProcessorStagesV2] SET " +
                $"Status = @Status " +
                $"WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
            new
            {
                ProcessorId = e.AggregateId,
                StageId = e.StageId,
                Status = Domain.ProcessorV2.StageStatus.Cancelled,
                Finished = e.Timestamp
            }, txn);
    }

    /// <summary>
    /// The stage row, created by onProcessorV2StageQueued, moves to Running, and a new job row with
    /// this JobId is inserted. Later stage outcome events find the job through that JobId.
    /// </summary>
    private static async Task onProcessorV2StageStarted(IDbTransaction txn, Domain.ProcessorV2.Events.StageStarted e)
    {
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[ProcessorStagesV2] SET " +
                $"Status = @Status, Started = @Started " +
                $"WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
            new
            {
                ProcessorId = e.AggregateId,
                StageId = e.StageId,
                Status = Domain.ProcessorV2.StageStatus.Running,
                Started = e.Timestamp
            }, txn);

        // Each start inserts a fresh job row, so a stage retried and started again keeps one job
        // row per attempt.
        await txn.Connection.ExecuteAsync(
            $"INSERT INTO [IndexingRead].[ProcessorJobsV2] (Id, ProcessorId, StageId, Started, Status) " +
            $"VALUES (@Id, @ProcessorId, @StageId, @Started, @Status)",
            new
            {
                Id = e.JobId,
                ProcessorId = e.AggregateId,
                StageId = e.StageId,
                Started = e.Timestamp,
                Status = Domain.Aggregates.ProcessorV2.JobStatus.Running
            }, txn);
    }

    /// <summary>
    /// Closes the processor row as Successful and copies the event's Indexed flag onto it.
    /// </summary>
    private static async Task onProcessorV2Successful(IDbTransaction txn, Domain.ProcessorV2.Events.Successful e)
    {
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[ProcessorsV2] SET " +
                $"Status = @Status, Finished = @Finished, Indexed = @Indexed " +
                $"WHERE Id = @Id", new
        {
            Id = e.AggregateId,
            Status = Domain.ProcessorV2.Status.Successful,
            Finished = e.Timestamp,
            e.Indexed
        }, txn);
    }

    /// <summary>
    /// Creates the stage row in Received state with its position. The later V2 stage events update
    /// this row by processor and stage id, so it must be projected before them.
    /// </summary>
    private static async Task onProcessorV2StageQueued(IDbTransaction txn, Domain.ProcessorV2.Events.StageQueued e)
    {
        // The Order column is bracketed because ORDER is a reserved word in T-SQL.
        await txn.Connection.ExecuteAsync(
            $"INSERT INTO [IndexingRead].[ProcessorStagesV2] (StageId, ProcessorId, Status, [dbo].[Order]) " +
            $"VALUES (@StageId, @ProcessorId, @Status, @Order)",
            new
            {
                e.StageId,
                ProcessorId = e.AggregateId,
                Status = Domain.ProcessorV2.StageStatus.Received,
                e.Order
            }, txn);
    }

    /// <summary>
    /// Sets the stage back to Received. Job rows from earlier attempts are left unchanged.
    /// </summary>
    private static async Task onProcessorV2StageRetried(IDbTransaction txn, Domain.ProcessorV2.Events.StageRetried e)
    {
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[ProcessorStagesV2] SET " +
                $"Status = @Status " +
                $"WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
            new
            {
                ProcessorId = e.AggregateId,
                StageId = e.StageId,
                Status = Domain.ProcessorV2.StageStatus.Received
            }, txn);
    }

    /// <summary>
    /// Marks the processor row failed with a finish time. Stage and job rows are not touched.
    /// </summary>
    private static async Task onProcessorV2Failed(IDbTransaction txn, Domain.ProcessorV2.Events.Failed e)
    {
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[ProcessorsV2] SET " +
                $"Status = @Status, Finished = @Finished " +
                $"WHERE Id = @Id", new
        {
            Id = e.AggregateId,
            Status = Domain.ProcessorV2.Status.Failed,
            Finished = e.Timestamp
        }, txn);
    }

    /// <summary>
    /// Inserts the processor row keyed by the event's ProcessorId. Later V2 events locate the row
    /// by their AggregateId, so those must carry the same value.
    /// </summary>
    private static async Task onProcessorV2Started(IDbTransaction txn, Domain.ProcessorV2.Events.Started started)
    {
        await txn.Connection.ExecuteAsync(
            $"INSERT INTO [IndexingRead].[ProcessorsV2] (Id, ItemId, Status, Started, QueueId, ActionId) " +
            $"VALUES (@Id, @ItemId, @Status, @Started, @QueueId, @ActionId)",
            new
            {
                Id = started.ProcessorId,
                started.ItemId,
                Status = Domain.ProcessorV2.Status.Received,
                Started = started.Timestamp,
                started.QueueId,
                started.ActionId
            }, txn);
    }


    /// <summary>
    /// Deletes the claim row for the item. It affects nothing if the item was not claimed.
    /// </summary>
    private static async Task onItemReleased(IDbTransaction txn, Domain.Item.Events.Released e) => await txn.Connection.ExecuteAsync(
        "DELETE FROM [IndexingRead].[Claims] WHERE ItemId = @ItemId", new
        {
            ItemId = e.AggregateId
        }, txn);

    /// <summary>
    /// Upserts the single claim row per item. If a row exists, its user and timestamp are replaced;
    /// otherwise a new one is inserted. The leading block comment inside the SQL is ignored by the
    /// server.
    /// </summary>
    private static async Task onItemClaimed(IDbTransaction txn, Domain.Item.Events.Claimed e) => await txn.Connection.ExecuteAsync(
        @"
/*INSERT OR REPLACE INTO [IndexingRead].[Claims] (ItemId, UserId, Timestamp) VALUES (@ItemId, @UserId, @Timestamp)*/
IF EXISTS (SELECT * FROM [IndexingRead].[Claims] WHERE ItemId = @ItemId)
UPDATE [IndexingRead].[Claims] SET UserId = @UserId, Timestamp = @Timestamp WHERE ItemId = @ItemId
ELSE
INSERT INTO [IndexingRead].[Claims] (ItemId, UserId, Timestamp) VALUES (@ItemId, @UserId, @Timestamp)

", new
        {
            ItemId = e.AggregateId,
            e.UserId,
            e.Timestamp
        }, txn);

    /// <summary>
    /// Marks the preprocessor successful, then clears the link from any list rows that pointed at
    /// it.
    /// </summary>
    private static async Task onPreProcessorSucceeded(IDbTransaction txn, Domain.PreProcessor.Events.Succeeded e)
    {
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[PreProcessors] SET " +
            $"Status = @Status, Finished = @Finished " +
            $"WHERE Id = @Id", new
            {
                Id = e.AggregateId,
                Status = Status.Successful,
                Finished = e.Timestamp
            }, txn);

        // Undoes the link set by onPreProcessorCreated, so the list rows no longer refer to a
        // preprocessor that has finished.
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[ListItems] SET " +
                $"PreProcessorId = NULL " +
                $"WHERE PreProcessorId = @Id", new
            {
                Id = e.AggregateId
            }, txn);
    }

    /// <summary>
    /// Same as the success case but with Skipped status, and the list rows are detached in the same
    /// way.
    /// </summary>
    private static async Task onPreProcessorSkipped(IDbTransaction txn, Domain.PreProcessor.Events.Skipped e)
    {
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[PreProcessors] SET " +
            $"Status = @Status, Finished = @Finished " +
            $"WHERE Id = @Id", new
            {
                Id = e.AggregateId,
                Status = Status.Skipped,
                Finished = e.Timestamp
            }, txn);

        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[ListItems] SET " +
                $"PreProcessorId = NULL " +
                $"WHERE PreProcessorId = @Id", new
            {
                Id = e.AggregateId
            }, txn);
    }

    /// <summary>
    /// Unlike success or skip, a failure only updates the preprocessor row. List rows keep their
    /// PreProcessorId.
    /// </summary>
    private static async Task onPreProcessorFailed(IDbTransaction txn, Domain.PreProcessor.Events.Failed e) => await txn.Connection.ExecuteAsync(
        $"UPDATE [IndexingRead].[PreProcessors] SET " +
        $"Status = @Status, Finished = @Finished " +
        $"WHERE Id = @Id", new
        {
            Id = e.AggregateId,
            Status = Status.Failed,
            Finished = e.Timestamp
        }, txn);

    /// <summary>
    /// A cancelled preprocessor gets a finish time, and its list rows stay linked, as in the
    /// failure case.
    /// </summary>
    private static async Task onPreProcessorCancelled(IDbTransaction txn, Domain.PreProcessor.Events.Cancelled e) => await txn.Connection.ExecuteAsync(
        $"UPDATE [IndexingRead].[PreProcessors] SET " +
        $"Status = @Status, Finished = @Finished " +
        $"WHERE Id = @Id", new
        {
            Id = e.AggregateId,
            Status = ReadModel.PreProcessing.Status.Cancelled,
            Finished = e.Timestamp
        }, txn);

    /// <summary>
    /// The job row finishes as Success, and the stage row records Success and the stage that
    /// follows.
    /// </summary>
    private static async Task onPreProcessorStageSucceeded(IDbTransaction txn,
        Domain.PreProcessor.Events.StageSucceeded e)
    {
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[PreProcessorJobs] SET " +
                $"Status = @Status, Finished = @Finished " +
                $"WHERE Id = @Id", new
            {
                Id = e.JobId,
                Finished = e.Timestamp,
                Status = JobStatus.Success
            }, txn);

        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[PreProcessorStages] SET " +
                $"Status = @Status, NextStage = @NextStage " +
                $"WHERE ProcessorId = @ProcessorId AND StageId = @StageId", new
            {
                ProcessorId = e.AggregateId,
                e.StageId,
                Status = StageStatus.Success,
                NextStage = e.NextStage
            }, txn);
    }

    /// <summary>
    /// Four writes: the job succeeds, the stage and the preprocessor become Split, and every list
    /// row linked to this preprocessor is stamped with the split job id. Stamped rows survive
    /// onItemIndexed and onItemMerged, whose deletes skip rows with a SplitJobId. They are removed
    /// by onPreProcessorCreated when a child preprocessor names this JobId as its parent.
    /// </summary>
    private static async Task onPreProcessorStageSplit(IDbTransaction txn, Domain.PreProcessor.Events.StageSplit e)
    {
        // The split stage's job is counted as successful, not given a status of its own.
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[PreProcessorJobs] SET " +
                $"Status = @Status, Finished = @Finished " +
                $"WHERE Id = @Id", new
            {
                Id = e.JobId,
                Finished = e.Timestamp,
                Status = JobStatus.Success
            }, txn);

        // The event exposes the following stage as NextStageId, and it is stored in the same
        // NextStage column that the other handlers fill.
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[PreProcessorStages] SET " +
                $"Status = @Status, NextStage = @NextStage " +
                $"WHERE ProcessorId = @ProcessorId AND StageId = @StageId", new
            {
                ProcessorId = e.AggregateId,
                e.StageId,
                Status = StageStatus.Split,
                NextStage = e.NextStageId
            }, txn);
        
        // The whole preprocessor ends in Split with a finish time, so it is not left Running.
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[PreProcessors] SET " +
            $"Status = @Status, Finished = @Finished " +
            $"WHERE Id = @Id", new
            {
                Id = e.AggregateId,
                Status = Status.Split,
                Finished = e.Timestamp
            }, txn);
        
        // Only rows still linked to this preprocessor are stamped. Rows already detached by a
        // success or skip are not matched.
        await txn.Connection.ExecuteAsync(
            "UPDATE [IndexingRead].[ListItems] SET " +
            "SplitJobId = @JobId, SplitJobTime = @Timestamp " +
            "WHERE PreProcessorId = @Id",
            new
            {
                Id = e.AggregateId,
                e.JobId,
                e.Timestamp
            }, txn);
    }

    /// <summary>
    /// The job row becomes Failed with a finish time, and the stage row's status becomes Failed.
    /// NextStage is not written.
    /// </summary>
    private static async Task onPreProcessorStageFailed(IDbTransaction txn, Domain.PreProcessor.Events.StageFailed e)
    {
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[PreProcessorJobs] SET " +
                $"Status = @Status, Finished = @Finished " +
                $"WHERE Id = @Id", new
            {
                Id = e.JobId,
                Finished = e.Timestamp,
                Status = JobStatus.Failed
            }, txn);

        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[PreProcessorStages] SET " +
                $"Status = @Status " +
                $"WHERE ProcessorId = @ProcessorId AND StageId = @StageId", new
            {
                ProcessorId = e.AggregateId,
                e.StageId,
                Status = StageStatus.Failed
            }, txn);
    }

    /// <summary>
    /// The job row becomes Skipped with a finish time, and the stage row's status becomes Skipped.
    /// </summary>
    private static async Task onPreProcessorStageSkipped(IDbTransaction txn, Domain.PreProcessor.Events.StageSkipped e)
    {
        // The fragments concatenate to "...[PreProcessorJobs]SET Status = @Status, Finished =
        // @Finished WHERE Id = @Id". A bracketed identifier followed directly by SET still parses.
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[PreProcessorJobs]" +
                $"SET Status" +
                $" = @Status, " +
                $"Finished = @Finished " +
                $"WHERE" +
                $" Id" +
                $" = @Id",
            new
            {
                Id = e.JobId,
                Finished = e.Timestamp,
                Status = JobStatus.Skipped
            }, txn);

        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[PreProcessorStages] SET " +
                $"Status = @Status " +
                $"WHERE ProcessorId = @ProcessorId AND StageId = @StageId", new
            {
                ProcessorId = e.AggregateId,
                e.StageId,
                Status = StageStatus.Skipped
            }, txn);
    }

    /// <summary>
    /// Moves the stage row from Pending, as inserted by onPreProcessorStageAdded, to Queued. No job
    /// row exists yet at this point.
    /// </summary>
    private static async Task onPreProcessorStageQueued(IDbTransaction txn, Domain.PreProcessor.Events.StageQueued e)
    {
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[PreProcessorStages] SET " +
                $"Status = @Status " +
                $"WHERE ProcessorId = @ProcessorId AND StageId = @StageId", new
            {
                ProcessorId = e.AggregateId,
                e.StageId,
                Status = StageStatus.Queued
            }, txn);
    }

    /// <summary>
    /// Cancels the job row and the stage row. Unlike the other outcomes, no finish time is written
    /// on the job row.
    /// </summary>
    private static async Task onPreProcessorStageCancelled(IDbTransaction txn, Domain.PreProcessor.Events.StageCancelled e)
    {
        // The fragments join into one valid UPDATE, because the bracket closes the identifier
        // before SET.
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[PreProcessorJobs]" +
                $"SET Status" +
                $" = @Status " +
                $"WHERE" +
                $" Id" +
                $" = @Id",
            new
            {
                Id = e.JobId,
                Status = JobStatus.Cancelled
            }, txn);

        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[PreProcessorStages] SET " +
                $"Status = @Status " +
                $"WHERE ProcessorId = @ProcessorId AND StageId = @StageId", new
            {
                ProcessorId = e.AggregateId,
                e.StageId,
                Status = StageStatus.Cancelled
            }, txn);
    }

    /// <summary>
    /// The stage row moves to Running, and a job row keyed by JobId is inserted. The later
    /// StageSucceeded, StageSplit, StageFailed, StageSkipped and StageCancelled events update that
    /// job row by the same JobId.
    /// </summary>
    private static async Task onPreProcessorStageStarted(IDbTransaction txn, Domain.PreProcessor.Events.StageStarted e)
    {
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[PreProcessorStages] SET " +
                $"Status = @Status " +
                $"WHERE ProcessorId = @ProcessorId AND StageId = @StageId", new
            {
                ProcessorId = e.AggregateId,
                e.StageId,
                Status = StageStatus.Running
            }, txn);

        // Each start inserts a new job row, so a stage started more than once has one job row per
        // start.
        await txn.Connection.ExecuteAsync(
            $"INSERT INTO [IndexingRead].[PreProcessorJobs] (Id, ProcessorId, StageId, Started, Status) " +
            $"VALUES (@Id, @ProcessorId, @StageId, @Started, @Status)",
            new
            {
                Id = e.JobId,
                ProcessorId = e.AggregateId,
                e.StageId,
                Started = e.Timestamp,
                Status = JobStatus.Running
            }, txn);
    }

    /// <summary>
    /// Sets the queue row's Status to Closed. No items are touched.
    /// </summary>
    private static async Task onQueueClosed(IDbTransaction txn, Domain.Queue.Events.Closed e) =>
        await txn.Connection.ExecuteAsync(
            "UPDATE [IndexingRead].[Queues] SET Status = @Status WHERE Id = @Id",
            new
            {
                Status = QueueStatus.Closed,
                Id = e.AggregateId
            }, txn);

    /// <summary>
    /// Resumed and Reopened both end in Open, so the read model does not distinguish a resumed
    /// queue from a reopened one.
    /// </summary>
    private static async Task onQueueResumed(IDbTransaction txn, Domain.Queue.Events.Resumed e) =>
        await txn.Connection.ExecuteAsync(
            "UPDATE [IndexingRead].[Queues] SET Status = @Status WHERE Id = @Id", new
        {
            Status = QueueStatus.Open,
            Id = e.AggregateId
        }, txn);

    private static async Task onQueueReopened(IDbTransaction txn, Domain.Queue.Events.Reopened e) =>
        await txn.Connection.ExecuteAsync(
            "UPDATE [IndexingRead].[Queues] SET Status = @Status WHERE Id = @Id", new
        {
            Status = QueueStatus.Open,
            Id = e.AggregateId
        }, txn);

    /// <summary>
    /// A suspended queue keeps its items, and only its status changes.
    /// </summary>
    private static async Task onQueueSuspended(IDbTransaction txn, Domain.Queue.Events.Suspended e) =>
        await txn.Connection.ExecuteAsync(
            "UPDATE [IndexingRead].[Queues] SET Status = @Status WHERE Id = @Id", new
        {
            Status = QueueStatus.Suspended,
            Id = e.AggregateId
        }, txn);

    /// <summary>
    /// Moves the preprocessor row from Configuring, set at creation, to Running.
    /// </summary>
    private static async Task onPreProcessorStarted(IDbTransaction txn, Domain.PreProcessor.Events.Started e) =>
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[PreProcessors] SET " +
            $"Status = @Status " +
            $"WHERE Id = @Id", new
            {
                Id = e.AggregateId,
                Status = Status.Running
            }, txn);

    /// <summary>
    /// Inserts the preprocessor row and links the item's list rows to it. For a child of a split,
    /// it also removes the list rows stamped with the parent job id. The new item's own row,
    /// inserted without SplitJobId by onItemSplitFrom, is not matched.
    /// </summary>
    private static async Task onPreProcessorCreated(IDbTransaction txn, Domain.PreProcessor.Events.Created e)
    {
        await txn.Connection.ExecuteAsync(
            $"INSERT INTO [IndexingRead].[PreProcessors] (Id, ItemId, Status, Started, ParentId, QueueId) " +
            $"VALUES (@Id, @ItemId, @Status, @Started, @ParentId, @QueueId)",
            new
            {
                Id = e.PreProcessorId,
                e.ItemId,
                Status = Status.Configuring,
                Started = e.Timestamp,
                ParentId = e.ParentJobId,
                e.QueueId
            }, txn);

        // Every list row for the item gets this preprocessor's id. A later preprocessor for the
        // same item overwrites it.
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[ListItems] SET " +
                $"PreProcessorId = @Id " +
                $"WHERE ItemId = @ItemId", new
            {
                Id = e.PreProcessorId,
                e.ItemId
            }, txn);

        // A null ParentJobId means there was no split parent, so no list rows are removed.
        if (e.ParentJobId is not null)
        {
            // Matches the rows that onPreProcessorStageSplit stamped with this job id. These are
            // normally the parent item's list rows, which leave the list once a child preprocessor
            // exists.
            await txn.Connection.ExecuteAsync(
                $"DELETE FROM [IndexingRead].[ListItems] WHERE SplitJobId = @Id", new
                {
                    Id = e.ParentJobId
                }, txn);
        }
    }

    /// <summary>
    /// Inserts the stage row in Pending. StageQueued and StageStarted later update it by processor
    /// and stage id.
    /// </summary>
    private static async Task onPreProcessorStageAdded(IDbTransaction txn, Domain.PreProcessor.Events.StageAdded e) =>
        await txn.Connection.ExecuteAsync(
            $"INSERT INTO [IndexingRead].[PreProcessorStages] (StageId, ProcessorId, Status) " +
            $"VALUES (@StageId, @PreProcessorId, @Status)",
            new
            {
                e.StageId,
                PreProcessorId = e.AggregateId,
                Status = StageStatus.Pending
            }, txn);

    /// <summary>
    /// Updates every stage row for this processor whose StageId equals the result's Id. If the
    /// stage started more than once, all of its rows change.
    /// </summary>
    private static async Task onProcessorStageFailed(IDbTransaction txn, Domain.Processor.Events.StageFailed e) =>
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[ProcessorStageDto] SET " +
            $"Status = @Status, Finished = @Finished " +
            $"WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
            new
            {
                Status = Domain.Processor.StageStatus.Failed,
                Finished = e.Timestamp,
                ProcessorId = e.AggregateId,
                StageId = e.Result.Id
            }, txn);

    /// <summary>
    /// Same matching as the failed case, with Success. The stage is identified by e.Result.Id, not
    /// by a StageId on the event.
    /// </summary>
    private static async Task onProcessorStageCompleted(IDbTransaction txn, Domain.Processor.Events.StageCompleted e) =>
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[ProcessorStageDto] SET " +
            $"Status = @Status, Finished = @Finished " +
            $"WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
            new
            {
                Status = Domain.Processor.StageStatus.Success,
                Finished = e.Timestamp,
                ProcessorId = e.AggregateId,
                StageId = e.Result.Id
            }, txn);

    private static async Task onProcessorStageStarted(IDbTransaction txn, Domain.Processor.Events.StageStarted e) =>
        await txn.Connection.ExecuteAsync(
            $"INSERT INTO [IndexingRead].[ProcessorStageDto] (StageId, Started, ProcessorId, Id, Status, Finished) " +
            $"VALUES (@StageId, @Started, @ProcessorId, @Id, @Status, @Started)", new
            {
                e.StageId,
                Started = e.Timestamp,
                ProcessorId = e.AggregateId,
                Id = Guid.NewGuid(),
                Status = Domain.Processor.StageStatus.Processing
            }, txn);

    /// <summary>
    /// Marks the processor row failed with a finish time. Its stage rows are not touched.
    /// </summary>
    private static async Task onProcessorFailed(IDbTransaction txn, Domain.Processor.Events.Failed e) =>
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[Processors] SET Status = @Status, Finished = @Finished " +
            $"WHERE Id = @Id", new
            {
                Id = e.AggregateId,
                Finished = e.Timestamp,
                Status = ProcessorStatus.Failed
            }, txn);

    /// <summary>
    /// Marks the processor row successful with a finish time, without inspecting its stages.
    /// </summary>
    private static async Task onProcessorCompleted(IDbTransaction txn, Domain.Processor.Events.Completed e) =>
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[Processors] SET Status = @Status, Finished = @Finished " +
            $"WHERE Id = @Id", new
            {
                Id = e.AggregateId,
                Finished = e.Timestamp,
                Status = ProcessorStatus.Success
            }, txn);

    /// <summary>
    /// Only the status changes, and Started keeps the time written at creation.
    /// </summary>
    private static async Task onProcessorStarted(IDbTransaction txn, Domain.Processor.Events.Started e) =>
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[Processors] SET Status = @Status " +
            $"WHERE Id = @Id", new
            {
                Id = e.AggregateId,
                Status = ProcessorStatus.Running
            }, txn);

    /// <summary>
    /// Inserts the processor row in Received state, keyed by the event's ProcessorId. Later
    /// processor events update it by AggregateId.
    /// </summary>
    private static async Task onProcessorCreated(IDbTransaction txn, Domain.Processor.Events.Created e) =>
        await txn.Connection.ExecuteAsync(
            $"INSERT INTO [IndexingRead].[Processors] (Id, ItemId, Status, Started) " +
            $"VALUES (@Id, @ItemId, @Status, @Started)", new
            {
                Id = e.ProcessorId,
                e.ItemId,
                Status = ProcessorStatus.Received,
                Started = e.Timestamp
            }, txn);

    /// <summary>
    /// Moves the item to the target queue and resets InQueueSince and Modified to the event time.
    /// It then moves the item's list rows to the same queue.
    /// </summary>
    private static async Task onItemMoved(IDbTransaction txn, Domain.Item.Events.Moved e)
    {
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[Items] SET " +
            $"QueueId = @QueueId, InQueueSince = @TimeStamp, Modified = @TimeStamp " +
            $"WHERE Id = @Id",
            new
            {
                Id = e.AggregateId,
                QueueId = e.TargetId,
                e.Timestamp
            }, txn);

        // Every list row for the item is moved, including a row still stamped with a split job id.
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[ListItems] SET " +
            $"QueueId = @QueueId " +
            $"WHERE ItemId = @ItemId",
            new
            {
                ItemId = e.AggregateId,
                QueueId = e.TargetId
            }, txn);
    }
    
    /// <summary>
    /// Renames the file row or rows of the item. Files are matched by ItemId, not by their own Id.
    /// </summary>
    public static async Task onRename(IDbTransaction txn, Domain.Item.Events.Rename e)
    {
        await txn.Connection.ExecuteAsync(
            "Update [IndexingRead].[Files] set name = @newName where itemId = @id",
            new
            {
                e.NewName,
                Id = e.AggregateId
            }, txn);
    }
    
    /// <summary>
    /// Sets the Removed flag on the note instead of deleting the row, so the note stays in the
    /// table. The item's Modified time is not changed.
    /// </summary>
    public static async Task onNoteRemoved(IDbTransaction txn, Domain.Item.Events.NoteRemoved e)
    {
        await txn.Connection.ExecuteAsync(
            "UPDATE [IndexingRead].[Notes] " +
            "SET " +
            "Removed = 1 " +
            "WHERE Id = @Id",
            new
            {
                Id = e.NoteId
            }, txn);
    }

    /// <summary>
    /// Inserts the note with its metadata stored as JSON, then bumps the item's Modified time to
    /// the event time.
    /// </summary>
    public static async Task onNoteAdded(IDbTransaction txn, Domain.Item.Events.NoteAdded e)
    {
        // The note's fields are copied column by column. Removed always starts false, and Sticky
        // comes from the event, not from the content.
        var note = e.Content;
        await txn.Connection.ExecuteAsync(
            $"INSERT INTO [IndexingRead].[Notes] (Id, ItemId, Timestamp, Icon, Type, Title, Message, Metadata, Priority, Removed, Sticky) " +
            $"VALUES (@Id, @ItemId, @Timestamp, @Icon, @Type, @Title, @Message, @Metadata, @Priority, @Removed, @Sticky)",
            new
            {
                Id = e.NoteId,
                ItemId = e.AggregateId,
                Timestamp = e.Timestamp,
                Icon = note.Icon,
                Type = note.Type,
                Title = note.Title,
                Message = note.Message,
                Metadata = serialiseMetadata(note.Metadata),
                Priority = note.Priority,
                Removed = false,
                Sticky = e.Sticky
            }, txn);

        // Only Modified changes, and InQueueSince is left as it was.
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[Items] SET " +
            $"Modified = @TimeStamp " +
            $"WHERE Id = @Id",
            new
            {
                Id = e.AggregateId,
                TimeStamp = e.Timestamp
            }, txn);

    }

    /// <summary>
    /// Re-enqueues the item in the given queue and adds a fresh list row. Any previous row was
    /// normally deleted when the item was indexed or merged. The file's Cached time is then
    /// cleared.
    /// </summary>
    private static async Task onItemReactivated(IDbTransaction txn, Domain.Item.Events.Reactivated e)
    {
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[Items] SET " +
            $"Status = @Status, QueueId = @QueueId, Modified = @TimeStamp " +
            $"WHERE Id = @Id",
            new
            {
                Id = e.AggregateId,
                Status = ReadModel.Enums.Status.Enqueued,
                e.QueueId,
                e.Timestamp
            }, txn);

        // This is an insert, so an item that still has a list row, such as one stamped with a
        // split job id, ends up with two rows.
        await txn.Connection.ExecuteAsync(
            $"INSERT INTO [IndexingRead].[ListItems] (QueueId, ItemId) VALUES (@QueueId, @ItemId)",
            new
            {
                e.QueueId,
                ItemId = e.AggregateId
            }, txn);
        
        // Clearing Cached to NULL is the only file change made here. Name, size and dates keep
        // their values until UpdateFiles refreshes them.
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[Files] SET " +
            $"Cached = NULL " +
            $"WHERE ItemId = @ItemId",
            new
            {
                ItemId =  e.AggregateId,
            }, txn);
    }

    /// <summary>
    /// Same writes as onItemMoved, with the destination taken from TargetQueueId.
    /// </summary>
    private static async Task onItemRouted(IDbTransaction txn, Domain.Item.Events.Routed e)
    {
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[Items] SET " +
            $"QueueId = @QueueId, InQueueSince = @TimeStamp, Modified = @TimeStamp " +
            $"WHERE Id = @Id",
            new
            {
                Id = e.AggregateId,
                QueueId = e.TargetQueueId,
                e.Timestamp
            }, txn);

        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[ListItems] SET " +
            $"QueueId = @QueueId WHERE ItemId = @ItemId",
            new
            {
                ItemId = e.AggregateId,
                QueueId = e.TargetQueueId
            }, txn);
    }

    /// <summary>
    /// Changes only the status. The queue, Modified and list rows stay as they were.
    /// </summary>
    private static async Task onItemDequeued(IDbTransaction txn, Domain.Item.Events.Dequeued e) =>
        await txn.Connection.ExecuteAsync(
            "UPDATE [IndexingRead].[Items] SET Status = @Status WHERE Id = @Id",
            new
            {
                Status = ReadModel.Enums.Status.Dequeued,
                Id = e.AggregateId
            }, txn);

    /// <summary>
    /// Sets the status to Enqueued and stamps Modified. The list row is left as it was.
    /// </summary>
    private static async Task onItemEnqueued(IDbTransaction txn, Domain.Item.Events.Enqueued e) =>
        await txn.Connection.ExecuteAsync(
            "UPDATE [IndexingRead].[Items] SET " +
            "Status = @Status, Modified = @Modified " +
            $"WHERE Id = @Id",
            new
            {
                Status = ReadModel.Enums.Status.Enqueued,
                Id = e.AggregateId,
                Modified = e.Timestamp
            }, txn);
    
    /// <summary>
    /// Sets the item to Indexed with the event time, then deletes its list rows. Rows stamped with
    /// a SplitJobId are kept until onPreProcessorCreated removes them for the child.
    /// </summary>
    private static async Task onItemIndexed(IDbTransaction txn, Domain.Item.Events.Indexed e)
    {
        await txn.Connection.ExecuteAsync(
            $"UPDATE [IndexingRead].[Items] " +
            $"SET Status = @Status, Indexed = @Indexed " +
            $"WHERE Id = @Id",
            new
            {
                Id = e.AggregateId,
                Status = ReadModel.Enums.Status.Indexed,
                Indexed = e.Timestamp
            }, txn);

        // Example: an item has rows with SplitJobId NULL and J. Only the NULL row is deleted here.
        // The J row goes when a preprocessor with ParentJobId J is created.
        await txn.Connection.ExecuteAsync(
            $"DELETE FROM [IndexingRead].[ListItems] WHERE ItemId = @ItemId AND SplitJobId IS NULL",
            new
            {
                ItemId = e.AggregateId
            }, txn);
    }

    /// <summary>
    /// A merge projects exactly like indexing, with status Indexed and unsplit list rows removed,
    /// so the read model does not distinguish merged items.
    /// </summary>
    private static async Task onItemMerged(IDbTransaction txn, Domain.Item.Events.Merged e)
    {
        await txn.Connection.ExecuteAsync(
            "UPDATE [IndexingRead].[Items] " +
            "SET Status = @Status, Indexed = @Indexed " +
            $"WHERE Id = @Id",
            new
            {
                Id = e.AggregateId,
                Status = ReadModel.Enums.Status.Indexed,
                Indexed = e.Timestamp
            }, txn);

        await txn.Connection.ExecuteAsync(
            $"DELETE FROM [IndexingRead].[ListItems] WHERE ItemId = @ItemId AND SplitJobId IS NULL", new
            {
                ItemId = e.AggregateId
            }, txn);
    }

    /// <summary>
    /// Creates the item as Dequeued at version 1, with Added, InQueueSince and Modified all set to
    /// the event time. It then adds its file row and its list row in the given queue.
    /// </summary>
    private static async Task onItemCreated(IDbTransaction txn, Domain.Item.Events.Created e)
    {
        // @Added is bound to three columns, so a new item starts with the same value for Added,
        // InQueueSince and Modified.
        await txn.Connection.ExecuteAsync(
            $"INSERT INTO [IndexingRead].[Items] (Id, QueueId, Added, Status, Version, InQueueSince, Modified) " +
            $"VALUES (@Id, @QueueId, @Added, @Status, @Version, @Added, @Added)",
            new
            {
                Id = e.ItemId,
                e.QueueId,
                Added = e.Timestamp,
                Status = ReadModel.Enums.Status.Dequeued,
                Version = 1
            }, txn);

        // Example: FileName "x" with Size 10 gives Name "x", Cached now, Updated now and Size 10.
        // With Size null, 0 or an empty name, Cached is NULL, Updated is DateTimeOffset.MinValue
        // and Size is 0 (null becomes 0). An empty name is stored as NULL.
        await txn.Connection.ExecuteAsync(
            $"INSERT INTO [IndexingRead].[Files] (Id, ItemId, Name, Cached, Size, Updated, Created) " +
            $"VALUES (@Id, @ItemId, @Name, @Cached, @Size, @Updated, @Created)",
            new
            {
                Id = e.FileId,
                ItemId = e.ItemId,
                Name = !string.IsNullOrEmpty(e.FileName) ? e.FileName : null,
                Cached = (!string.IsNullOrEmpty(e.FileName) && e.Size > 0) ? (DateTimeOffset?)DateTimeOffset.Now : null,
                Updated = (!string.IsNullOrEmpty(e.FileName) && e.Size > 0) ? DateTimeOffset.Now : DateTimeOffset.MinValue ,
                Created = DateTimeOffset.Now,
                Size = e.Size.GetValueOrDefault()
            }, txn);

        // The new item gets one list row in its queue with no preprocessor and no split mark.
        // Later events fill those columns.
        await txn.Connection.ExecuteAsync(
            $"INSERT INTO [IndexingRead].[ListItems] (QueueId, ItemId) VALUES (@QueueId, @ItemId)", new
        {
            e.QueueId,
            e.ItemId
        }, txn);
    }

    /// <summary>
    /// Serialises a note's metadata to JSON with Newtonsoft, using MetadataConverter to shape the
    /// collection.
    /// </summary>
    private static string serialiseMetadata(IMetadataCollection metadata) =>
        JsonConvert.SerializeObject(metadata,
            new MetadataConverter());

    /// <summary>
    /// Creates a child item as Dequeued at version 1, pointing ParentItemId at the source item. It
    /// also creates a bare file row and a list row in the child's queue.
    /// </summary>
    private static async Task onItemSplitFrom(IDbTransaction txn, Domain.Item.Events.SplitFrom e)
    {
        await txn.Connection.ExecuteAsync(
            $"INSERT INTO [IndexingRead].[Items] (Id, QueueId, Added, Status, Version, InQueueSince, Modified, ParentItemId) " +
            $"VALUES (@Id, @QueueId, @Added, @Status, @Version, @Added, @Added, @ParentItemId)",
            new
            {
                Id = e.ItemId,
                e.QueueId,
                Added = e.Timestamp,
                Status = ReadModel.Enums.Status.Dequeued,
                Version = 1,
                ParentItemId = e.SourceId
            }, txn);

        // Only Id and ItemId are supplied. The name, size and dates are left to the table's
        // defaults until UpdateFiles or another event fills them.
        await txn.Connection.ExecuteAsync(
            $"INSERT INTO [IndexingRead].[Files] (Id, ItemId) VALUES (@Id, @ItemId)",
            new
            {
                Id = e.FileId,
                ItemId = e.ItemId
            }, txn);

        // The child's list row has no SplitJobId, so onPreProcessorCreated's delete for the parent
        // job does not remove it.
        await txn.Connection.ExecuteAsync(
            $"INSERT INTO [IndexingRead].[ListItems] (QueueId, ItemId) VALUES (@QueueId, @ItemId)", new
        {
            e.QueueId,
            e.ItemId
        }, txn);
    }

    /// <summary>
    /// Every queue starts Open, and the event's QueueType is stored in TypeId.
    /// </summary>
    private static async Task onQueueCreated(IDbTransaction txn, Domain.Queue.Events.Created e) =>
        await txn.Connection.ExecuteAsync(
            "INSERT INTO [IndexingRead].[Queues] (Id, TypeId, Name, Status) " +
            $"VALUES (@Id, @TypeId, @Name, @Status)",
            new
            {
                Id = e.QueueId,
                TypeId = e.QueueType,
                e.Name,
                Status = QueueStatus.Open
            }, txn);

    /// <summary>
    /// Upserts the single checkpoint row inside the batch transaction. If a row exists and differs
    /// from currentId, THROW error 70001 aborts the batch. Otherwise the row is updated, or
    /// inserted when the table is empty. Under the default ANSI_NULLS setting, a null currentId
    /// makes the comparison unknown rather than true, so the update proceeds.
    /// </summary>
    private async Task setLastEvent(SqlTransaction txn, IDomainEvent last, Guid? currentId) =>
        await txn.Connection.ExecuteAsync(
            @"
/*INSERT OR REPLACE INTO LastEvent (Key, EventId, Timestamp) VALUES ('event', @EventId, @Timestamp)*/
IF EXISTS (SELECT * FROM [IndexingRead].[LastEvent])
    IF (SELECT TOP 1 eventId FROM [IndexingRead].[LastEvent]) != @CurrentId
        THROW 70001, 'Event provided is not as expected. Failing update to read model', 1;
    ELSE
        UPDATE [IndexingRead].[LastEvent] SET eventId = @EventId, timestamp = @Timestamp
ELSE
    INSERT INTO [IndexingRead].[LastEvent] (eventId, timestamp) VALUES (@EventId, @Timestamp)
",
            new
            {
                EventId = last.Id,
                Timestamp = DateTimeOffset.UtcNow,
                CurrentId = currentId
            }, txn);

    /// <summary>
    /// Removes items that have reached Indexed; their claims, files and processors go with them by
    /// the tables' cascades. SQL Server reuses freed space itself, so vacuum asks for nothing more.
    /// </summary>
    public async Task Clean(bool vacuum = false)
    {
        // Opens its own connection without a transaction. The single DELETE statement is atomic on
        // its own.
        await using var conn = await createConnection();
        await conn.ExecuteAsync("DELETE FROM [IndexingRead].[Items] WHERE Status = @Indexed", new { Indexed = ReadModel.Enums.Status.Indexed });
    }

    /// <summary>
    /// Returns an already opened connection, which the caller must dispose. A cancelled token or an
    /// unreachable server makes OpenAsync throw.
    /// </summary>
    private async Task<SqlConnection> createConnection(CancellationToken cancellationToken = default)
    {
        // A new SqlConnection is created on each call, and ADO.NET pooling reuses the underlying
        // physical connections.
        var conn = new SqlConnection(_options.Value.ConnectionString);

        await conn.OpenAsync(cancellationToken);

        return conn;
    }

    /// <summary>
    /// Dispatches one event to its registered handler on the shared transaction and logs how long
    /// it took. Unregistered types are logged and skipped without error, so Handle still advances
    /// the checkpoint past them.
    /// </summary>
    private async Task handle(IDbTransaction txn, IDomainEvent domainEvent)
    {
        var eventType = domainEvent.GetType();

        // Matches the exact runtime type, so an event subtype finds no handler unless it is
        // registered itself.
        if (Handlers.TryGetValue(eventType, out var handler))
        {
            _logger.Verbose("Handler found for {type}", eventType);

            // The stopwatch times only the handler's own database work, not the dictionary lookup.
            var sw = new Stopwatch();
            try
            {
                sw.Start();
                await handler.Invoke(txn, domainEvent);
                sw.Stop();
                    
                _logger.Verbose("Handler for {type} called successfully in {elapsed}", eventType, sw.Elapsed);
            }
            catch (Exception e)
            {
                // The exception is rethrown after logging. This stops Handle's loop and the batch
                // is not committed.
                _logger.Error(e, "Handler for {type} failed", eventType);
                throw;
            }
        }
        else
        {
            // A missing handler is logged only at Verbose level, so skipped event types are easy
            // to miss at normal log levels.
            _logger.Verbose("Non handler for {type} found", eventType);
        }
    }
}
