/*
 * Projects indexing domain events into a SQLite read model of queues, items, files, notes, claims
 * and processor/pre-processor runs. A static table maps each event's exact runtime type to a
 * handler that runs parameterised Dapper SQL on an open connection. Handle opens a WAL-mode
 * connection, starts one transaction, optionally checks that the stored last-event id matches the
 * caller's expectation, applies the events in order, records the last one and commits. Some
 * handlers leave rows for later events to change or delete, so events must arrive in the order
 * they happened. UpdateFiles, Clean and LastEvent are separate maintenance and query entry points
 * that each open their own connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Indexing.Domain.PreProcessor.Events;
using PriraTor.WebApps.Indexing.Domain.Processor;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Queue.Events;
using PriraTor.WebApps.Indexing.ReadModel.Contracts;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Indexing.ReadModel.Handlers.PreProcessing;
using PriraTor.WebApps.Indexing.ReadModel.Handlers.PreProcessing.Dto;
using PriraTor.WebApps.Indexing.ReadModel.Handlers.Processing.Dto;
using PriraTor.WebApps.Indexing.ReadModel.PreProcessing;
using PriraTor.WebApps.Indexing.ReadModel.Processing;
using PriraTor.WebApps.Indexing.ReadModel.Queries.Dto;
using PriraTor.WebApps.Metadata.Serialization.Json;
using PriraTor.WebApps.Util.Query;
using PriraTor.WebApps.Util.Query.Filter;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using Serilog;

namespace PriraTor.WebApps.Indexing.ReadModel.Sqlite
{
    /// <summary>
    /// Read-side projector; instances hold only a connection string and a logger, while the handler
    /// table is static and shared by every instance.
    /// </summary>
    public class SqliteProjector : IReadProjector
    {
        /// <summary>
        /// Used by createConnection for every call; nothing is opened or validated until a method
        /// runs.
        /// </summary>
        private readonly string _connectionString;
        private readonly ILogger _logger = Log.ForContext<SqliteProjector>();
        /// <summary>
        /// Keyed by the exact concrete event type, so a subclass of a registered event finds no
        /// entry and is skipped. It is filled once by the static constructor and only read
        /// afterwards.
        /// </summary>
        private static readonly IDictionary<Type, Func<IDbConnection, IDomainEvent, Task>> Handlers = new Dictionary<Type, Func<IDbConnection, IDomainEvent, Task>>();

        /// <summary>
        /// Runs before first use of the type. Because register uses Dictionary.Add, registering the
        /// same event type twice would throw here and make the whole type unusable.
        /// </summary>
        static SqliteProjector()
        {
            registerHandlers();
        }

        public SqliteProjector(string connectionString)
        {
            _connectionString = connectionString;
        }

        /// <summary>
        /// Wraps the single event in a one-element array so it goes through the same transaction,
        /// handler lookup and last-event bookkeeping as a batch, with no expected-last-event check.
        /// </summary>
        public Task Handle(IDomainEvent @event)
        {
            return Handle(new[] { @event });
        }

        /// <summary>
        /// Applies a batch atomically: every handler and the last-event update share one
        /// transaction, so one failing statement leaves the read model unchanged. Passing last
        /// makes the batch conditional on the stored last event being exactly that id, which guards
        /// against applying a batch on top of the wrong position.
        /// </summary>
        public async Task Handle(IEnumerable<IDomainEvent> events, Guid? last = null)
        {
            // The connection and transaction are disposed on every exit path; disposing a
            // transaction that was never committed rolls it back, which is how failures inside the
            // loop are undone.
            await using var conn = await createConnection();
            await using var txn = conn.BeginTransaction();

            try
            {
                // Foreign-key checks are postponed until commit, so within a batch a row may
                // reference a parent inserted later in the same batch, as long as everything is
                // consistent when the transaction commits.
                await conn.ExecuteAsync("PRAGMA defer_foreign_keys = TRUE");

                IDomainEvent? lastEvent = null;

                // When the table has no row, eid is null and TryParse fails, so a caller that
                // supplies last against an empty read model is rejected just like a mismatch.
                if (last.HasValue)
                {
                    var eid = await conn.QueryFirstOrDefaultAsync<string>("SELECT EventId FROM LastEvent LIMIT 1");

                    if (!Guid.TryParse(eid, out var g) || g != last.Value)
                    {
                        // Rolls back before throwing; the catch below then logs the exception and
                        // rethrows it.
                        txn.Rollback();
                        
                        throw new Exception("Last event replayed is not as expected");
                    }
                }

                // Events run strictly in enumeration order because later handlers update or delete
                // rows that earlier ones inserted.
                foreach (var e in events)
                {
                    await handle(conn, e);

                    // Tracks the most recent event so only one LastEvent write is needed per
                    // batch.
                    lastEvent = e;
                }

                // An empty batch leaves the stored last event untouched but still commits the
                // empty transaction.
                if (lastEvent is not null)
                {
                    await setLastEvent(conn, lastEvent);
                }

                txn.Commit();
            }
            catch (Exception e)
            {
                // Logged here and rethrown, so a handler failure is logged twice: once by handle
                // with the event type and once here for the batch.
                _logger.Error(e, "Projections failed");

                throw;
            }
        }

        /// <summary>
        /// Refreshes name, timestamps and size of existing Files rows from the file system and
        /// stamps Cached with the current UTC time. Rows are matched by file Id only; a file with
        /// no row updates nothing and raises no error.
        /// </summary>
        public async Task UpdateFiles(IEnumerable<IFile> files, CancellationToken cancellationToken)
        {
            // The cancellation token is used only while opening the connection; the update loop
            // itself does not observe it.
            await using var connection = await createConnection(cancellationToken);
            await using var txn = connection.BeginTransaction();

            foreach (var file in files)
            {
                await connection.ExecuteAsync(
                    "UPDATE Files SET Name = @Name, Created = @Created, Updated = @Updated, Size = @Size, Cached = @Cached WHERE Id = @Id",
                    new
                    {
                        file.Id,
                        file.Subject.Name,
                        Created = file.Info.Created.ToDateTimeOffset(),
                        Updated = file.Info.LastWrite.ToDateTimeOffset(),
                        Size = file.Subject.Length,
                        Cached = DateTimeOffset.UtcNow
                    });
            }

            // All files are committed together; an exception in the loop skips this line and
            // disposal rolls the whole batch back.
            txn.Commit();
        }

        /// <summary>
        /// Removes items whose status is Indexed, together with whatever the database removes
        /// alongside them through its foreign-key rules, and can optionally compact the file
        /// afterwards.
        /// </summary>
        public async Task Clean(bool vacuum = false)
        {
            await using var conn = await createConnection();
            await using var txn = conn.BeginTransaction();

            // Turns foreign-key enforcement on for this connection before the delete, so that
            // rules on tables referencing Items take part in it.
            await conn.ExecuteAsync("PRAGMA foreign_keys = ON");
            await conn.ExecuteAsync("DELETE FROM Items WHERE Status = @Indexed", new { Indexed = ReadModel.Enums.Status.Indexed });

            txn.Commit();

            // VACUUM runs only after the commit because SQLite refuses to vacuum inside an open
            // transaction.
            if (vacuum)
            {
                await conn.ExecuteAsync("VACUUM");
            }
        }

        /// <summary>
        /// Returns the id stored by setLastEvent, or null when no row exists or the stored value is
        /// not a valid GUID. Callers can pass it back as the last argument of Handle.
        /// </summary>
        public async Task<Guid?> LastEvent()
        {
            await using var conn = await createConnection();
            var eid = await conn.QueryFirstOrDefaultAsync<string>("SELECT EventId FROM LastEvent LIMIT 1");

            return Guid.TryParse(eid, out var g) ? g : null;
        }

        /// <summary>
        /// Adapts a strongly typed handler to the untyped table signature; the cast always matches
        /// because the entry is keyed by typeof(TEvent) and handle looks up by the exact runtime
        /// type.
        /// </summary>
        private static void register<TEvent>(Func<IDbConnection, TEvent, Task> handler) where TEvent : class, IDomainEvent
        {
            Handlers.Add(typeof(TEvent), (connection, e) => handler(connection, (TEvent)e));
        }

        /// <summary>
        /// Registers one handler per event type; only these types change the read model, every
        /// other event passes through Handle with just a verbose log.
        /// </summary>
        private static void registerHandlers()
        {
            register<Indexing.Domain.Queue.Events.Created>(onQueueCreated);
            register<Indexing.Domain.Queue.Events.Suspended>(onQueueSuspended);
            register<Indexing.Domain.Queue.Events.Resumed>(onQueueResumed);
            register<Indexing.Domain.Queue.Events.Closed>(onQueueClosed);
            register<Indexing.Domain.Queue.Events.Reopened>(onQueueReopened);
            register<Indexing.Domain.Item.Events.Created>(onItemCreated);
            register<SplitFrom>(onItemSplitFrom);
            register<Enqueued>(onItemEnqueued);
            register<Dequeued>(onItemDequeued);
            register<Indexing.Domain.Item.Events.Indexed>(onItemIndexed);
            register<Merged>(onItemMerged);
            register<Moved>(onItemMoved);
            register<Indexing.Domain.Item.Events.Routed>(onItemRouted);
            register<Indexing.Domain.Item.Events.Claimed>(onItemClaimed);
            register<Indexing.Domain.Item.Events.Released>(onItemReleased);
            register<Indexing.Domain.Item.Events.Reactivated>(onItemReactivated);
            register<NoteAdded>(onNoteAdded);
            register<NoteRemoved>(onNoteRemoved);
            register<Indexing.Domain.Item.Events.Rename>(onRename);
            register<Indexing.Domain.Processor.Events.Created>(onProcessorCreated);
            register<Indexing.Domain.Processor.Events.Started>(onProcessorStarted);
            register<Indexing.Domain.Processor.Events.Completed>(onProcessorCompleted);
            register<Indexing.Domain.Processor.Events.Failed>(onProcessorFailed);
            register<Indexing.Domain.Processor.Events.StageStarted>(onProcessorStageStarted);
            register<Indexing.Domain.Processor.Events.StageCompleted>(onProcessorStageCompleted);
            register<Indexing.Domain.Processor.Events.StageFailed>(onProcessorStageFailed);
            register<Indexing.Domain.ProcessorV2.Events.Started>(onProcessorV2Started);
            register<Indexing.Domain.ProcessorV2.Events.Failed>(onProcessorV2Failed);
            register<Indexing.Domain.ProcessorV2.Events.Successful>(onProcessorV2Successful);
            register<Indexing.Domain.ProcessorV2.Events.StageQueued>(onProcessorV2StageQueued);
            register<Indexing.Domain.ProcessorV2.Events.StageStarted>(onProcessorV2StageStarted);
            register<Indexing.Domain.ProcessorV2.Events.StageSuccessful>(onProcessorV2StageSuccessful);
            register<Indexing.Domain.ProcessorV2.Events.StageFailed>(onProcessorV2StageFailed);
            register<Indexing.Domain.ProcessorV2.Events.StageCancelled>(onProcessorV2StageCancelled);
            register<Indexing.Domain.ProcessorV2.Events.StageSkipped>(onProcessorV2StageSkipped);
            register<Indexing.Domain.ProcessorV2.Events.StageRetried>(onProcessorV2StageRetried);
            register<Indexing.Domain.PreProcessor.Events.Created>(onPreProcessorCreated);
            register<Indexing.Domain.PreProcessor.Events.Started>(onPreProcessorStarted);
            register<Indexing.Domain.PreProcessor.Events.StageAdded>(onPreProcessorStageAdded);
            register<Indexing.Domain.PreProcessor.Events.StageQueued>(onPreProcessorStageQueued);
            register<Indexing.Domain.PreProcessor.Events.StageStarted>(onPreProcessorStageStarted);
            register<Indexing.Domain.PreProcessor.Events.StageCancelled>(onPreProcessorStageCancelled);
            register<Indexing.Domain.PreProcessor.Events.StageSkipped>(onPreProcessorStageSkipped);
            register<Indexing.Domain.PreProcessor.Events.StageFailed>(onPreProcessorStageFailed);
            register<Indexing.Domain.PreProcessor.Events.StageSplit>(onPreProcessorStageSplit);
            register<Indexing.Domain.PreProcessor.Events.StageSucceeded>(onPreProcessorStageSucceeded);
            register<Indexing.Domain.PreProcessor.Events.Cancelled>(onPreProcessorCancelled);
            register<Indexing.Domain.PreProcessor.Events.Failed>(onPreProcessorFailed);
            register<Indexing.Domain.PreProcessor.Events.Skipped>(onPreProcessorSkipped);
            register<Indexing.Domain.PreProcessor.Events.Succeeded>(onPreProcessorSucceeded);
        }

        /// <summary>
        /// Stores a note with its metadata serialised to JSON and Removed set to false, then moves
        /// the owning item's Modified to the note's timestamp so lists sorted by modification pick
        /// up the change.
        /// </summary>
        public static async Task onNoteAdded(IDbConnection conn, NoteAdded e)
        {
            var content = e.Content;

            await conn.ExecuteAsync(
                "INSERT INTO Notes (Id, ItemId, Timestamp, Type, Icon, Title, Message, Metadata, Priority, Removed, Sticky) VALUES (@Id, @ItemId, @Timestamp, @Type, @Icon, @Title, @Message, @Metadata, @Priority, @Removed, @Sticky)",
                new
                {
                    Id = e.NoteId,
                    ItemId = e.AggregateId,
                    e.Timestamp,
                    content.Type,
                    content.Icon,
                    content.Title,
                    content.Message,
                    Metadata = serialiseMetadata(content.Metadata),
                    content.Priority,
                    Removed = false,
                    e.Sticky
                });

            await conn.ExecuteAsync(
                "UPDATE Items SET Modified = @TimeStamp WHERE Id = @Id",
                new
                {
                    Id = e.AggregateId,
                    TimeStamp = e.Timestamp
                });
        }

        /// <summary>
        /// Soft delete: the note row stays and only its Removed flag is set; the item's Modified
        /// time is left unchanged.
        /// </summary>
        public static async Task onNoteRemoved(IDbConnection conn, NoteRemoved e)
        {
            await conn.ExecuteAsync(
                "UPDATE Notes SET Removed = 1 WHERE Id = @Id",
                new
                {
                    Id = e.NoteId
                });
        }

        /// <summary>
        /// Renames every Files row belonging to the item, matched by item id rather than file id.
        /// </summary>
        public static async Task onRename(IDbConnection conn, Indexing.Domain.Item.Events.Rename e)
        {
            await conn.ExecuteAsync(
                "Update Files set name = @newName where itemId = @id",
                new
                {
                    newName = e.NewName,
                    id = e.AggregateId
                });
        }

        /// <summary>
        /// Returns an item to the work lists: status becomes Enqueued in the event's queue, a fresh
        /// ListItems row is inserted, and Cached is cleared on the item's files. Cached is set
        /// again by UpdateFiles.
        /// </summary>
        private static async Task onItemReactivated(IDbConnection conn, Indexing.Domain.Item.Events.Reactivated e)
        {
            await conn.ExecuteAsync(
                "UPDATE Items SET Status = @Status, QueueId = @QueueId, Modified = @TimeStamp WHERE Id = @Id",
                new
                {
                    Id = e.AggregateId,
                    Status = ReadModel.Enums.Status.Enqueued,
                    e.QueueId,
                    TimeStamp = e.Timestamp
                });

            // A new list row is needed because onItemIndexed and onItemMerged delete the item's
            // non-split ListItems row when it is indexed.
            await conn.ExecuteAsync(
                "INSERT INTO ListItems (QueueId, ItemId) VALUES (@QueueId, @ItemId)",
                new
                {
                    e.QueueId,
                    ItemId = e.AggregateId
                });

            await conn.ExecuteAsync(
                "UPDATE Files SET Cached = NULL WHERE ItemId = @ItemId",
                new
                {
                    ItemId = e.AggregateId
                });
        }

        /// <summary>
        /// Closes the running job as Skipped and marks the stage Skipped with Indexed forced to
        /// false, recording which stage follows.
        /// </summary>
        private static async Task onProcessorV2StageSkipped(IDbConnection conn, Domain.ProcessorV2.Events.StageSkipped e)
        {
            // The job row updated here is the one inserted by onProcessorV2StageStarted with the
            // same JobId.
            await conn.ExecuteAsync(
                "UPDATE ProcessorJobsV2 SET Status = @Status, Finished = @Finished WHERE Id = @Id",
                new
                {
                    Id = e.JobId,
                    Finished = e.Timestamp,
                    Status = Domain.Aggregates.ProcessorV2.JobStatus.Skipped
                });

            await conn.ExecuteAsync(
                "UPDATE ProcessorStagesV2 SET Status = @Status, NextStage = @NextStage, Indexed = @Indexed WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
                new
                {
                    ProcessorId = e.AggregateId,
                    e.StageId,
                    Status = Domain.ProcessorV2.StageStatus.Skipped,
                    Finished = e.Timestamp,
                    e.NextStage,
                    Indexed = false
                });
        }

        /// <summary>
        /// Closes the job as Success, then records on the stage its successor, its finish time and
        /// whether it produced an indexed result.
        /// </summary>
        private static async Task onProcessorV2StageSuccessful(IDbConnection conn, Domain.ProcessorV2.Events.StageSuccessful e)
        {
            await conn.ExecuteAsync(
                "UPDATE ProcessorJobsV2 SET Status = @Status, Finished = @Finished WHERE Id = @Id",
                new
                {
                    Id = e.JobId,
                    Finished = e.Timestamp,
                    Status = Domain.Aggregates.ProcessorV2.JobStatus.Success
                });

            await conn.ExecuteAsync(
                "UPDATE ProcessorStagesV2 SET Status = @Status, NextStage = @NextStage, Indexed = @Indexed, Finished = @Finished WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
                new
                {
                    ProcessorId = e.AggregateId,
                    e.StageId,
                    Status = Domain.ProcessorV2.StageStatus.Successful,
                    Finished = e.Timestamp,
                    e.NextStage,
                    e.Indexed
                });
        }

        /// <summary>
        /// Marks the job Failed with a finish time and the stage Failed; the processor row itself
        /// is changed only by a separate Failed event.
        /// </summary>
        private static async Task onProcessorV2StageFailed(IDbConnection conn, Domain.ProcessorV2.Events.StageFailed e)
        {
            await conn.ExecuteAsync(
                "UPDATE ProcessorJobsV2 SET Status = @Status, Finished = @Finished WHERE Id = @Id",
                new
                {
                    Id = e.JobId,
                    Finished = e.Timestamp,
                    Status = Domain.Aggregates.ProcessorV2.JobStatus.Failed
                });

            await conn.ExecuteAsync(
                "UPDATE ProcessorStagesV2 SET Status = @Status WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
                new
                {
                    ProcessorId = e.AggregateId,
                    e.StageId,
                    Status = Domain.ProcessorV2.StageStatus.Failed,
                    e.Timestamp
                });
        }

        /// <summary>
        /// Same shape as the failure handler but with Cancelled statuses for both job and stage.
        /// </summary>
        private static async Task onProcessorV2StageCancelled(IDbConnection conn, Domain.ProcessorV2.Events.StageCancelled e)
        {
            await conn.ExecuteAsync(
                "UPDATE ProcessorJobsV2 SET Status = @Status, Finished = @Finished WHERE Id = @Id",
                new
                {
                    Id = e.JobId,
                    Finished = e.Timestamp,
                    Status = Domain.Aggregates.ProcessorV2.JobStatus.Cancelled
                });

            await conn.ExecuteAsync(
                "UPDATE ProcessorStagesV2 SET Status = @Status WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
                new
                {
                    ProcessorId = e.AggregateId,
                    e.StageId,
                    Status = Domain.ProcessorV2.StageStatus.Cancelled,
                    e.Timestamp
                });
        }

        /// <summary>
        /// Moves a queued stage to Running and opens a job row for this attempt; the terminal stage
        /// handlers then close that job by JobId.
        /// </summary>
        private static async Task onProcessorV2StageStarted(IDbConnection conn, Domain.ProcessorV2.Events.StageStarted e)
        {
            await conn.ExecuteAsync(
                "UPDATE ProcessorStagesV2 SET Status = @Status, Started = @Started WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
                new
                {
                    ProcessorId = e.AggregateId,
                    e.StageId,
                    Status = Domain.ProcessorV2.StageStatus.Running,
                    Started = e.Timestamp
                });

            // Every start inserts a new job row, so a stage that is retried and started again
            // gains one job row per attempt while its stage row stays single.
            await conn.ExecuteAsync(
                "INSERT INTO ProcessorJobsV2 (Id, ProcessorId, StageId, Started, Status) VALUES (@Id, @ProcessorId, @StageId, @Started, @Status)",
                new
                {
                    Id = e.JobId,
                    ProcessorId = e.AggregateId,
                    e.StageId,
                    Started = e.Timestamp,
                    Status = Domain.Aggregates.ProcessorV2.JobStatus.Running
                });
        }

        /// <summary>
        /// Completes the V2 processor, copying the event's Indexed flag onto the processor row.
        /// </summary>
        private static async Task onProcessorV2Successful(IDbConnection conn, Domain.ProcessorV2.Events.Successful e)
        {
            await conn.ExecuteAsync(
                "UPDATE ProcessorsV2 SET Status = @Status, Finished = @Finished, Indexed = @Indexed WHERE Id = @Id",
                new
                {
                    Id = e.AggregateId,
                    Status = Domain.ProcessorV2.Status.Successful,
                    Finished = e.Timestamp,
                    e.Indexed
                });
        }

        /// <summary>
        /// Creates the stage row in Queued state with its position in the run; all later V2 stage
        /// handlers update this row by ProcessorId and StageId.
        /// </summary>
        private static async Task onProcessorV2StageQueued(IDbConnection conn, Domain.ProcessorV2.Events.StageQueued e)
        {
            await conn.ExecuteAsync(
                "INSERT INTO ProcessorStagesV2 (StageId, ProcessorId, Status, [Order]) VALUES (@StageId, @ProcessorId, @Status, @Order)",
                new
                {
                    e.StageId,
                    ProcessorId = e.AggregateId,
                    Status = Domain.ProcessorV2.StageStatus.Queued,
                    e.Order
                });
        }

        /// <summary>
        /// Retrying reuses the existing stage row and only resets it to Queued; earlier job rows
        /// keep their final statuses.
        /// </summary>
        private static async Task onProcessorV2StageRetried(IDbConnection conn, Domain.ProcessorV2.Events.StageRetried e)
        {
            await conn.ExecuteAsync(
                "UPDATE ProcessorStagesV2 SET Status = @Status WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
                new
                {
                    ProcessorId = e.AggregateId,
                    e.StageId,
                    Status = Domain.ProcessorV2.StageStatus.Queued
                });
        }

        private static async Task onProcessorV2Failed(IDbConnection conn, Domain.ProcessorV2.Events.Failed e)
        {
            await conn.ExecuteAsync(
                "UPDATE ProcessorsV2 SET Status = @Status, Finished = @Finished WHERE Id = @Id",
                new
                {
                    Id = e.AggregateId,
                    Status = Domain.ProcessorV2.Status.Failed,
                    Finished = e.Timestamp
                });
        }

        /// <summary>
        /// Creates the V2 processor row directly in Running state; V2 has no separate configuring
        /// event.
        /// </summary>
        private static async Task onProcessorV2Started(IDbConnection conn, Domain.ProcessorV2.Events.Started started)
        {
            await conn.ExecuteAsync(
                "INSERT INTO ProcessorsV2 (Id, ItemId, Status, Started, QueueId, ActionId) VALUES (@Id, @ItemId, @Status, @Started, @QueueId, @ActionId)",
                new
                {
                    Id = started.ProcessorId,
                    started.ItemId,
                    Status = Domain.ProcessorV2.Status.Running,
                    Started = started.Timestamp,
                    started.QueueId,
                    started.ActionId
                });
        }

        /// <summary>
        /// Removes every claim recorded for the item.
        /// </summary>
        private static async Task onItemReleased(IDbConnection conn, Indexing.Domain.Item.Events.Released e)
        {
            await conn.ExecuteAsync(
                "DELETE FROM Claims WHERE ItemId = @ItemId",
                new
                {
                    ItemId = e.AggregateId
                });
        }

        /// <summary>
        /// Records who claimed the item and when; INSERT OR REPLACE replaces a row that conflicts
        /// on any unique key of Claims instead of failing.
        /// </summary>
        private static async Task onItemClaimed(IDbConnection conn, Indexing.Domain.Item.Events.Claimed e)
        {
            await conn.ExecuteAsync(
                "INSERT OR REPLACE INTO Claims (ItemId, UserId, Timestamp) VALUES (@ItemId, @UserId, @Timestamp)",
                new
                {
                    ItemId = e.AggregateId,
                    e.UserId,
                    e.Timestamp
                });
        }

        /// <summary>
        /// Marks the pre-processor Successful and detaches it from the list rows that
        /// onPreProcessorCreated linked it to.
        /// </summary>
        private static async Task onPreProcessorSucceeded(IDbConnection conn, Indexing.Domain.PreProcessor.Events.Succeeded e)
        {
            await conn.ExecuteAsync(
                "UPDATE PreProcessors SET Status = @Status, Finished = @Finished WHERE Id = @Id",
                new
                {
                    Id = e.AggregateId,
                    Status = Indexing.ReadModel.PreProcessing.Status.Successful,
                    Finished = e.Timestamp
                });

            await conn.ExecuteAsync(
                "UPDATE ListItems SET PreProcessorId = NULL WHERE PreProcessorId = @Id",
                new
                {
                    Id = e.AggregateId
                });
        }

        /// <summary>
        /// Same as the success handler but with Skipped status, including detaching the list rows.
        /// </summary>
        private static async Task onPreProcessorSkipped(IDbConnection conn, Indexing.Domain.PreProcessor.Events.Skipped e)
        {
            await conn.ExecuteAsync(
                "UPDATE PreProcessors SET Status = @Status, Finished = @Finished WHERE Id = @Id",
                new
                {
                    Id = e.AggregateId,
                    Status = Indexing.ReadModel.PreProcessing.Status.Skipped,
                    Finished = e.Timestamp
                });

            await conn.ExecuteAsync(
                "UPDATE ListItems SET PreProcessorId = NULL WHERE PreProcessorId = @Id",
                new
                {
                    Id = e.AggregateId
                });
        }

        /// <summary>
        /// Marks the pre-processor Failed; unlike success and skip, list rows keep their
        /// PreProcessorId.
        /// </summary>
        private static async Task onPreProcessorFailed(IDbConnection conn, Indexing.Domain.PreProcessor.Events.Failed e)
        {
            await conn.ExecuteAsync(
                "UPDATE PreProcessors SET Status = @Status, Finished = @Finished WHERE Id = @Id",
                new
                {
                    Id = e.AggregateId,
                    Status = Indexing.ReadModel.PreProcessing.Status.Failed,
                    Finished = e.Timestamp
                });
        }

        /// <summary>
        /// Marks the pre-processor Cancelled; list rows keep their PreProcessorId, as with failure.
        /// </summary>
        private static async Task onPreProcessorCancelled(IDbConnection conn, Indexing.Domain.PreProcessor.Events.Cancelled e)
        {
            await conn.ExecuteAsync(
                "UPDATE PreProcessors SET Status = @Status, Finished = @Finished WHERE Id = @Id",
                new
                {
                    Id = e.AggregateId,
                    Status = Indexing.ReadModel.PreProcessing.Status.Cancelled,
                    Finished = e.Timestamp
                });
        }

        /// <summary>
        /// Closes the job as Success and marks the stage Success, recording which stage follows.
        /// </summary>
        private static async Task onPreProcessorStageSucceeded(IDbConnection conn, Indexing.Domain.PreProcessor.Events.StageSucceeded e)
        {
            await conn.ExecuteAsync(
                "UPDATE PreProcessorJobs SET Status = @Status, Finished = @Finished WHERE Id = @Id",
                new
                {
                    Id = e.JobId,
                    Finished = e.Timestamp,
                    Status = ReadModel.Enums.JobStatus.Success
                });

            await conn.ExecuteAsync(
                "UPDATE PreProcessorStages SET Status = @Status, NextStage = @NextStage WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
                new
                {
                    ProcessorId = e.AggregateId,
                    e.StageId,
                    Status = Indexing.ReadModel.PreProcessing.StageStatus.Success,
                    e.NextStage
                });
        }

        /// <summary>
        /// A split ends the job successfully, marks both the stage and the whole pre-processor as
        /// Split, and tags the list rows linked to this pre-processor with the split job id and
        /// time.
        /// </summary>
        private static async Task onPreProcessorStageSplit(IDbConnection conn, Indexing.Domain.PreProcessor.Events.StageSplit e)
        {
            await conn.ExecuteAsync(
                "UPDATE PreProcessorJobs SET Status = @Status, Finished = @Finished WHERE Id = @Id",
                new
                {
                    Id = e.JobId,
                    Finished = e.Timestamp,
                    Status = ReadModel.Enums.JobStatus.Success
                });

            await conn.ExecuteAsync(
                "UPDATE PreProcessorStages SET Status = @Status, NextStage = @NextStage WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
                new
                {
                    ProcessorId = e.AggregateId,
                    e.StageId,
                    Status = Indexing.ReadModel.PreProcessing.StageStatus.Split,
                    NextStage = e.NextStageId
                });

            await conn.ExecuteAsync(
                "UPDATE PreProcessors SET Status = @Status, Finished = @Finished WHERE Id = @Id",
                new
                {
                    Id = e.AggregateId,
                    Status = Indexing.ReadModel.PreProcessing.Status.Split,
                    Finished = e.Timestamp
                });

            // The SplitJobId tag keeps these list rows alive through onItemIndexed and
            // onItemMerged, which delete only rows where SplitJobId is null. They are removed when
            // a later pre-processor is created with this job as its parent.
            await conn.ExecuteAsync(
                "UPDATE ListItems SET SplitJobId = @JobId, SplitJobTime = @Timestamp WHERE PreProcessorId = @Id",
                new
                {
                    Id = e.AggregateId,
                    e.JobId,
                    e.Timestamp
                });
        }

        /// <summary>
        /// Closes the job as Failed with a finish time and marks the stage Failed.
        /// </summary>
        private static async Task onPreProcessorStageFailed(IDbConnection conn, Indexing.Domain.PreProcessor.Events.StageFailed e)
        {
            await conn.ExecuteAsync(
                "UPDATE PreProcessorJobs SET Status = @Status, Finished = @Finished WHERE Id = @Id",
                new
                {
                    Id = e.JobId,
                    Finished = e.Timestamp,
                    Status = ReadModel.Enums.JobStatus.Failed
                });

            await conn.ExecuteAsync(
                "UPDATE PreProcessorStages SET Status = @Status WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
                new
                {
                    ProcessorId = e.AggregateId,
                    e.StageId,
                    Status = Indexing.ReadModel.PreProcessing.StageStatus.Failed
                });
        }

        /// <summary>
        /// Closes the job as Skipped with a finish time and marks the stage Skipped.
        /// </summary>
        private static async Task onPreProcessorStageSkipped(IDbConnection conn, Indexing.Domain.PreProcessor.Events.StageSkipped stageSkipped)
        {
            await conn.ExecuteAsync(
                "UPDATE PreProcessorJobs SET Status = @Status, Finished = @Finished WHERE Id = @Id",
                new
                {
                    Id = stageSkipped.JobId,
                    Finished = stageSkipped.Timestamp,
                    Status = ReadModel.Enums.JobStatus.Skipped
                });

            await conn.ExecuteAsync(
                "UPDATE PreProcessorStages SET Status = @Status WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
                new
                {
                    ProcessorId = stageSkipped.AggregateId,
                    stageSkipped.StageId,
                    Status = Indexing.ReadModel.PreProcessing.StageStatus.Skipped
                });
        }

        /// <summary>
        /// Updates the Pending row inserted by onPreProcessorStageAdded; if no such row exists the
        /// update matches nothing.
        /// </summary>
        private static async Task onPreProcessorStageQueued(IDbConnection conn, Indexing.Domain.PreProcessor.Events.StageQueued stageQueued)
        {
            await conn.ExecuteAsync(
                "UPDATE PreProcessorStages SET Status = @Status WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
                new
                {
                    ProcessorId = stageQueued.AggregateId,
                    stageQueued.StageId,
                    Status = Indexing.ReadModel.PreProcessing.StageStatus.Queued
                });
        }

        /// <summary>
        /// Marks job and stage Cancelled; unlike the other terminal job handlers, no Finished time
        /// is written.
        /// </summary>
        private static async Task onPreProcessorStageCancelled(IDbConnection conn, Indexing.Domain.PreProcessor.Events.StageCancelled stageCancelled)
        {
            await conn.ExecuteAsync(
                "UPDATE PreProcessorJobs SET Status = @Status WHERE Id = @Id",
                new
                {
                    Id = stageCancelled.JobId,
                    Status = ReadModel.Enums.JobStatus.Cancelled
                });

            await conn.ExecuteAsync(
                "UPDATE PreProcessorStages SET Status = @Status WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
                new
                {
                    ProcessorId = stageCancelled.AggregateId,
                    stageCancelled.StageId,
                    Status = Indexing.ReadModel.PreProcessing.StageStatus.Cancelled
                });
        }
        
        /// <summary>
        /// Sets the stage to Running and inserts the job row that the terminal stage handlers later
        /// close by JobId.
        /// </summary>
        private static async Task onPreProcessorStageStarted(IDbConnection conn, Indexing.Domain.PreProcessor.Events.StageStarted e)
        {
            await conn.ExecuteAsync(
                "UPDATE PreProcessorStages SET Status = @Status WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
                new
                {
                    ProcessorId = e.AggregateId,
                    e.StageId,
                    Status = Indexing.ReadModel.PreProcessing.StageStatus.Running,
                });

            await conn.ExecuteAsync(
                "INSERT INTO PreProcessorJobs (Id, ProcessorId, StageId, Started, Status) VALUES (@Id, @ProcessorId, @StageId, @Started, @Status)",
                new
                {
                    Id = e.JobId,
                    ProcessorId = e.AggregateId,
                    e.StageId,
                    Started = e.Timestamp,
                    Status = ReadModel.Enums.JobStatus.Running
                });
        }

        /// <summary>
        /// Each queue handler overwrites Queues.Status only; Reopened and Resumed both map to Open,
        /// so the read model does not tell a reopened queue from a resumed one.
        /// </summary>
        private static async Task onQueueClosed(IDbConnection conn, Indexing.Domain.Queue.Events.Closed e)
        {
            await conn.ExecuteAsync("UPDATE Queues SET Status = @Status WHERE Id = @Id", new { Status = QueueStatus.Closed, Id = e.AggregateId });
        }

        private static async Task onQueueReopened(IDbConnection conn, Indexing.Domain.Queue.Events.Reopened e)
        {
            await conn.ExecuteAsync("UPDATE Queues SET Status = @Status WHERE Id = @Id", new { Status = QueueStatus.Open, Id = e.AggregateId });
        }

        private static async Task onQueueResumed(IDbConnection conn, Indexing.Domain.Queue.Events.Resumed e)
        {
            await conn.ExecuteAsync("UPDATE Queues SET Status = @Status WHERE Id = @Id", new { Status = QueueStatus.Open, Id = e.AggregateId });
        }

        private static async Task onQueueSuspended(IDbConnection conn, Indexing.Domain.Queue.Events.Suspended e)
        {
            await conn.ExecuteAsync("UPDATE Queues SET Status = @Status WHERE Id = @Id", new { Status = QueueStatus.Suspended, Id = e.AggregateId });
        }

        /// <summary>
        /// Only the status changes; the Started time was already set from the Created event.
        /// </summary>
        private static async Task onPreProcessorStarted(IDbConnection conn, Indexing.Domain.PreProcessor.Events.Started e)
        {
            await conn.ExecuteAsync(
                "UPDATE PreProcessors SET Status = @Status WHERE Id = @Id",
                new
                {
                    Id = e.AggregateId,
                    Status = Indexing.ReadModel.PreProcessing.Status.Running
                });
        }

        /// <summary>
        /// Inserts the pre-processor in Configuring state, links the item's list rows to it, and,
        /// for a pre-processor spawned by a split, removes the list rows left tagged by that split.
        /// </summary>
        private static async Task onPreProcessorCreated(IDbConnection conn, Indexing.Domain.PreProcessor.Events.Created e)
        {
            await conn.ExecuteAsync(
                "INSERT INTO PreProcessors (Id, ItemId, Status, Started, ParentId, QueueId) VALUES (@Id, @ItemId, @Status, @Started, @ParentId, @QueueId)",
                new
                {
                    Id = e.PreProcessorId,
                    e.ItemId,
                    Status = Indexing.ReadModel.PreProcessing.Status.Configuring,
                    Started = e.Timestamp,
                    ParentId = e.ParentJobId,
                    e.QueueId
                });

            // Links every ListItems row of the item; the succeeded and skipped handlers clear this
            // link again.
            await conn.ExecuteAsync(
                "UPDATE ListItems SET PreProcessorId = @Id WHERE ItemId = @ItemId",
                new
                {
                    Id = e.PreProcessorId,
                    e.ItemId
                });

            // Example: StageSplit with JobId J tagged the source item's list rows with SplitJobId
            // J; a Created event whose ParentJobId is J deletes those rows, so the source item
            // leaves the lists.
            if (e.ParentJobId.HasValue)
            {
                await conn.ExecuteAsync(
                    "DELETE FROM ListItems WHERE SplitJobId = @Id",
                    new
                    {
                        Id = e.ParentJobId
                    });
            }
        }

        /// <summary>
        /// Inserts the stage as Pending; onPreProcessorStageQueued and later handlers move it on.
        /// </summary>
        private static async Task onPreProcessorStageAdded(IDbConnection conn, Indexing.Domain.PreProcessor.Events.StageAdded e)
        {
            await conn.ExecuteAsync(
                "INSERT INTO PreProcessorStages (StageId, ProcessorId, Status) VALUES (@StageId, @PreProcessorId, @Status)",
                new
                {
                    e.StageId,
                    PreProcessorId = e.AggregateId,
                    Status = Indexing.ReadModel.PreProcessing.StageStatus.Pending,
                });
        }

        /// <summary>
        /// Version one processors keep stages in ProcessorStageDto, matched by processor and the
        /// result's stage id.
        /// </summary>
        private static async Task onProcessorStageFailed(IDbConnection conn, Indexing.Domain.Processor.Events.StageFailed e)
        {
            await conn.ExecuteAsync(
                "UPDATE ProcessorStageDto SET Status = @Status, Finished = @Finished WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
                new
                {
                    Status = Indexing.Domain.Processor.StageStatus.Failed,
                    Finished = e.Timestamp,
                    ProcessorId = e.AggregateId,
                    StageId = e.Result.Id
                });
        }

        /// <summary>
        /// Marks the stage Successful and overwrites the provisional Finished value written at
        /// start.
        /// </summary>
        private static async Task onProcessorStageCompleted(IDbConnection conn, Indexing.Domain.Processor.Events.StageCompleted e)
        {
            await conn.ExecuteAsync(
                "UPDATE ProcessorStageDto SET Status = @Status, Finished = @Finished WHERE ProcessorId = @ProcessorId AND StageId = @StageId",
                new
                {
                    Status = Indexing.Domain.Processor.StageStatus.Successful,
                    Finished = e.Timestamp,
                    ProcessorId = e.AggregateId,
                    StageId = e.Result.Id
                });
        }

        /// <summary>
        /// Each start inserts a row with a new random Id and uses the start time as a provisional
        /// Finished value. Repeated starts of one stage therefore leave several rows, and the
        /// completion and failure updates change all of them.
        /// </summary>
        private static async Task onProcessorStageStarted(IDbConnection conn, Indexing.Domain.Processor.Events.StageStarted e)
        {
            await conn.ExecuteAsync(
                "INSERT INTO ProcessorStageDto (StageId, Started, ProcessorId, Id, Status, Finished) VALUES (@StageId, @Started, @ProcessorId, @Id, @Status, @Started)",
                new
                {
                    e.StageId,
                    Started = e.Timestamp,
                    ProcessorId = e.AggregateId,
                    Id = Guid.NewGuid(),
                    Status = Indexing.Domain.Processor.StageStatus.Running
                });
        }

        /// <summary>
        /// Marks the version one processor Failed with its finish time.
        /// </summary>
        private static async Task onProcessorFailed(IDbConnection conn, Indexing.Domain.Processor.Events.Failed e)
        {
            await conn.ExecuteAsync(
                "UPDATE Processors SET Status = @Status, Finished = @Finished WHERE Id = @Id",
                new
                {
                    Id = e.AggregateId,
                    Finished = e.Timestamp,
                    Status = Indexing.Domain.Processor.ProcessorStatus.Failed
                });
        }

        /// <summary>
        /// Marks the version one processor Successful with its finish time.
        /// </summary>
        private static async Task onProcessorCompleted(IDbConnection conn, Indexing.Domain.Processor.Events.Completed e)
        {
            await conn.ExecuteAsync(
                "UPDATE Processors SET Status = @Status, Finished = @Finished WHERE Id = @Id",
                new
                {
                    Id = e.AggregateId,
                    Finished = e.Timestamp,
                    Status = Indexing.Domain.Processor.ProcessorStatus.Successful
                });
        }

        /// <summary>
        /// Changes only the status; the start time comes from the Created event.
        /// </summary>
        private static async Task onProcessorStarted(IDbConnection conn, Indexing.Domain.Processor.Events.Started e)
        {
            await conn.ExecuteAsync(
                "UPDATE Processors SET Status = @Status WHERE Id = @Id",
                new
                {
                    Id = e.AggregateId,
                    Status = Indexing.Domain.Processor.ProcessorStatus.Running
                });
        }

        /// <summary>
        /// Inserts the version one processor row in Configuring state; the later processor handlers
        /// update it by this id.
        /// </summary>
        private static async Task onProcessorCreated(IDbConnection conn, Indexing.Domain.Processor.Events.Created e)
        {
            await conn.ExecuteAsync(
                "INSERT INTO Processors (Id, ItemId, Status, Started) VALUES (@Id, @ItemId, @Status, @Started)",
                new
                {
                    Id = e.ProcessorId,
                    e.ItemId,
                    Status = Indexing.Domain.Processor.ProcessorStatus.Configuring,
                    Started = e.Timestamp
                });
        }

        /// <summary>
        /// Moves the item to the target queue, resets InQueueSince and Modified to the event time,
        /// and keeps every list row of the item pointing at the same queue.
        /// </summary>
        private static async Task onItemMoved(IDbConnection conn, Indexing.Domain.Item.Events.Moved e)
        {
            await conn.ExecuteAsync(
                "UPDATE Items SET QueueId = @QueueId, InQueueSince = @TimeStamp, Modified = @TimeStamp WHERE Id = @Id",
                new
                {
                    Id = e.AggregateId,
                    QueueId = e.TargetId,
                    TimeStamp = e.Timestamp
                });

            await conn.ExecuteAsync(
                "UPDATE ListItems SET QueueId = @QueueId WHERE ItemId = @ItemId",
                new
                {
                    ItemId = e.AggregateId,
                    QueueId = e.TargetId
                });
        }

        /// <summary>
        /// Same effect as a move, using the routed event's target queue.
        /// </summary>
        private static async Task onItemRouted(IDbConnection conn, Indexing.Domain.Item.Events.Routed e)
        {
            await conn.ExecuteAsync(
                "UPDATE Items SET QueueId = @QueueId, InQueueSince = @TimeStamp, Modified = @TimeStamp WHERE Id = @Id",
                new
                {
                    Id = e.AggregateId,
                    QueueId = e.TargetQueueId,
                    TimeStamp = e.Timestamp
                });

            await conn.ExecuteAsync(
                "UPDATE ListItems SET QueueId = @QueueId WHERE ItemId = @ItemId",
                new
                {
                    ItemId = e.AggregateId,
                    QueueId = e.TargetQueueId
                });
        }

        /// <summary>
        /// Changes only the status; Modified and the item's list rows stay as they were.
        /// </summary>
        private static async Task onItemDequeued(IDbConnection conn, Indexing.Domain.Item.Events.Dequeued e)
        {
            await conn.ExecuteAsync(
                "UPDATE Items SET Status = @Status WHERE Id = @Id",
                new { Id = e.AggregateId, Status = ReadModel.Enums.Status.Dequeued });
        }

        /// <summary>
        /// Sets the Enqueued status and bumps Modified, leaving queue and list rows unchanged.
        /// </summary>
        private static async Task onItemEnqueued(IDbConnection conn, Enqueued e)
        {
            await conn.ExecuteAsync(
                "UPDATE Items SET Status = @Status, Modified = @Modified WHERE Id = @Id",
                new { Id = e.AggregateId, Status = ReadModel.Enums.Status.Enqueued, Modified = e.Timestamp });
        }

        /// <summary>
        /// Marks the item Indexed with the event time and drops its list row, except rows tagged by
        /// a pre-processor split, which are removed by onPreProcessorCreated instead.
        /// </summary>
        private static async Task onItemIndexed(IDbConnection conn, Indexing.Domain.Item.Events.Indexed e)
        {
            await conn.ExecuteAsync(
                "UPDATE Items SET Status = @Status, Indexed = @Indexed WHERE Id = @Id",
                new
                {
                    Id = e.AggregateId,
                    Status = ReadModel.Enums.Status.Indexed,
                    Indexed = e.Timestamp
                });

            await conn.ExecuteAsync(
                "DELETE FROM ListItems WHERE ItemId = @ItemId AND SplitJobId IS NULL",
                new
                {
                    ItemId = e.AggregateId
                });
        }

        /// <summary>
        /// A merge is projected exactly like indexing: status Indexed, Indexed time set, and
        /// non-split list rows removed.
        /// </summary>
        private static async Task onItemMerged(IDbConnection conn, Merged e)
        {
            await conn.ExecuteAsync(
                "UPDATE Items SET Status = @Status, Indexed = @Indexed WHERE Id = @Id",
                new
                {
                    Id = e.AggregateId,
                    Status = ReadModel.Enums.Status.Indexed,
                    Indexed = e.Timestamp
                });

            await conn.ExecuteAsync(
                "DELETE FROM ListItems WHERE ItemId = @ItemId AND SplitJobId IS NULL",
                new
                {
                    ItemId = e.AggregateId
                });
        }

        /// <summary>
        /// Adds the file, the item and its list row for a new item; the item starts Dequeued at
        /// version 1 in the event's queue.
        /// </summary>
        private static async Task onItemCreated(IDbConnection conn, Indexing.Domain.Item.Events.Created e)
        {
            // Example: FileName "a.pdf" with Size 0 gives Name "a.pdf", Cached null, Updated
            // MinValue and Size 0; an empty name gives a null Name, and a null Size also counts as
            // not positive and is stored as 0.
            await conn.ExecuteAsync(
                "INSERT INTO Files (Id, ItemId, Name, Cached, Size, Updated, Created) VALUES (@Id, @ItemId, @Name, @Cached, @Size, @Updated, @Created)",
                new
                {
                    Id = e.FileId,
                    ItemId = e.ItemId,
                    Name = string.IsNullOrEmpty(e.FileName) ? null : e.FileName,
                    Cached = !string.IsNullOrEmpty(e.FileName) && e.Size > 0 ? DateTimeOffset.Now : (DateTimeOffset?)null,
                    Updated = !string.IsNullOrEmpty(e.FileName) && e.Size > 0 ? DateTimeOffset.Now : DateTimeOffset.MinValue,
                    Created = DateTimeOffset.Now,
                    Size = e.Size.GetValueOrDefault()
                });

            // InQueueSince and Modified reuse the Added parameter, so all three start at the event
            // timestamp.
            await conn.ExecuteAsync(
                "INSERT INTO Items (Id, QueueId, Added, Status, Version, InQueueSince, Modified) " +
                "VALUES (@Id, @QueueId, @Added, @Status, @Version, @Added, @Added)",
                new
                {
                    Id = e.ItemId,
                    e.QueueId,
                    Added = e.Timestamp,
                    Status = ReadModel.Enums.Status.Dequeued,
                    Version = 1
                });

            await conn.ExecuteAsync(
                "INSERT INTO ListItems (QueueId, ItemId) VALUES (@QueueId, @ItemId)",
                new
                {
                    e.QueueId,
                    e.ItemId
                });
        }

        /// <summary>
        /// Serialises note metadata to a JSON string through the project's MetadataConverter.
        /// </summary>
        private static string serialiseMetadata(WebApps.Metadata.IMetadataCollection metadata)
        {
            return JsonConvert.SerializeObject(metadata, new MetadataConverter());
        }

        /// <summary>
        /// Creates a child item produced by a split: a Files row holding only Id and ItemId, an
        /// item that points to its source through ParentItemId, and a list row in the event's
        /// queue.
        /// </summary>
        private static async Task onItemSplitFrom(IDbConnection conn, SplitFrom e)
        {
            // Only Id and ItemId are written, so other file columns start at their table defaults
            // until UpdateFiles fills them.
            await conn.ExecuteAsync(
                "INSERT INTO Files (Id, ItemId) VALUES (@Id, @ItemId)",
                new
                {
                    Id = e.FileId,
                    e.ItemId
                });

            await conn.ExecuteAsync(
                "INSERT INTO Items (Id, QueueId, Added, Status, Version, InQueueSince, Modified, ParentItemId) " +
                "VALUES (@Id, @QueueId, @Added, @Status, @Version, @Added, @Added, @ParentItemId)",
                new
                {
                    Id = e.ItemId,
                    e.QueueId,
                    Added = e.Timestamp,
                    Status = ReadModel.Enums.Status.Dequeued,
                    Version = 1,
                    ParentItemId = e.SourceId
                });

            await conn.ExecuteAsync(
                "INSERT INTO ListItems (QueueId, ItemId) VALUES (@QueueId, @ItemId)",
                new
                {
                    e.QueueId,
                    ItemId = e.ItemId
                });
        }

        /// <summary>
        /// New queues always start Open, with the domain's queue type stored as TypeId.
        /// </summary>
        private static async Task onQueueCreated(IDbConnection conn, Indexing.Domain.Queue.Events.Created e)
        {
            await conn.ExecuteAsync(
                "INSERT INTO Queues (Id, TypeId, Name, Status) VALUES (@Id, @TypeId, @Name, @Status)",
                new { Id = e.QueueId, TypeId = e.QueueType, e.Name, Status = QueueStatus.Open });
        }

        /// <summary>
        /// Keeps a single row under the key 'event'; INSERT OR REPLACE overwrites it on conflict,
        /// and the timestamp is the projection time in UTC, not the event's time.
        /// </summary>
        private async Task setLastEvent(SqliteConnection conn, IDomainEvent last)
        {
            await conn.ExecuteAsync(
                "INSERT OR REPLACE INTO LastEvent (Key, EventId, Timestamp) VALUES ('event', @EventId, @Timestamp)",
                new { EventId = last.Id, Timestamp = DateTimeOffset.UtcNow });
        }

        /// <summary>
        /// Opens a new connection per call and switches it to write-ahead logging, which lets
        /// readers keep reading while a projection batch writes. Callers own and dispose the
        /// returned connection.
        /// </summary>
        private async Task<SqliteConnection> createConnection(CancellationToken cancellationToken = default)
        {
            var conn = new SqliteConnection(_connectionString);

            await conn.OpenAsync(cancellationToken);

            await conn.ExecuteAsync("PRAGMA journal_mode = wal");

            return conn;
        }

        /// <summary>
        /// Dispatches one event to its registered handler on the caller's connection and
        /// transaction, timing the call for verbose logs. Events with no handler are logged and
        /// ignored, so unknown types never fail a batch.
        /// </summary>
        private async Task handle(SqliteConnection conn, IDomainEvent domainEvent)
        {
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
                    // Rethrowing lets Handle abandon the whole batch; the type is logged here
                    // because the batch-level log does not include it.
                    _logger.Error(e, "Handler for {type} failed", eventType);

                    throw;
                }
            }
            else
            {
                _logger.Verbose("Non handler for {type} found", eventType);
            }
        }
    }
}
