/*
 * Projects indexing, queue, processing and preprocessing events into the indexing read model by
 * calling IndexingProjectionStreamer.Project, with one projection loop at a time across all
 * instances. Each Consume overload forwards to Handle. When a loop is active, Handle records the
 * event's Id and returns; otherwise it takes ownership and repeats Project until no recorded event
 * remains. The static flag, map and semaphore are shared by every instance. FlagLock guards the
 * flag together with the map's emptiness test, and the semaphore serializes the awaited projection
 * work. Failures are logged and rethrown after the flag is cleared and the semaphore released.
 */
using System.Collections.Concurrent;
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Indexing.ReadModel;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Web.Bus.Listeners;

/// <summary>
/// The interface list decides which bus messages reach this consumer; each entry needs a Consume
/// overload below for the same message type.
/// </summary>
class IndexingReadDenormaliser :
    IConsumer<Created>,
    IConsumer<Claimed>,
    IConsumer<Dequeued>,
    IConsumer<Enqueued>,
    IConsumer<Indexed>,
    IConsumer<Merged>,
    IConsumer<Moved>,
    IConsumer<NoteAdded>,
    IConsumer<NoteRemoved>,
    IConsumer<Reactivated>,
    IConsumer<SplitFrom>,
    IConsumer<Routed>,
    IConsumer<Released>,
    IConsumer<Rename>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.Queue.Events.Created>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.Queue.Events.Suspended>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.Queue.Events.Resumed>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.Queue.Events.Closed>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.Queue.Events.Reopened>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.Started>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.Failed>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.Successful>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.StageQueued>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.StageStarted>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.StageSuccessful>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.StageFailed>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.StageCancelled>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.StageSkipped>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.StageRetried>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.Created>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.Started>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.StageAdded>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.StageQueued>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.StageStarted>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.StageCancelled>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.StageSkipped>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.StageFailed>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.StageSplit>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.StageSucceeded>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.Cancelled>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.Failed>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.Skipped>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.Succeeded>
{
    // Static and shared by all instances; set under FlagLock when a loop starts and cleared under
    // it when a loop ends normally, so Handle's check-and-record cannot interleave with the loop's
    // exit test.
    private static bool _isRunning;
    private readonly IndexingProjectionStreamer _projectionStreamer;
    private readonly Microsoft.Extensions.Logging.ILogger<IndexingReadDenormaliser> _logger;
    // Count of one, serializing the projection loop; a C# lock cannot enclose an await, so the
    // flag uses FlagLock and the async section uses this.
    private static readonly SemaphoreSlim Slim = new SemaphoreSlim(1);
    // Guards only synchronous work: reading or changing _isRunning together with adding to, or
    // testing the count of, _eventsToProcess.
    private static readonly object FlagLock = new object();
    // Message Id as a string mapped to the local time it was recorded; a repeated Id keeps its
    // first time, because TryAdd does not overwrite.
    private static ConcurrentDictionary<string, DateTime> _eventsToProcess = new ConcurrentDictionary<string, DateTime>();

    public IndexingReadDenormaliser(IndexingProjectionStreamer projectionStreamer, Microsoft.Extensions.Logging.ILogger<IndexingReadDenormaliser> logger)
    {
        _projectionStreamer = projectionStreamer;
        _logger = logger;
    }

    // The typed contexts reach this single method because MassTransit declares ConsumeContext
    // covariant in its message type, so every event here is handled as an IDomainEvent with an Id.
    private async Task Handle(ConsumeContext<Common.Domain.IDomainEvent> context)
    {
        _logger.LogTrace($"Handling event {context.Message.GetType()} - {context.Message.Id}:");

        // When a projection is already in progress, the event is recorded and the consume
        // completes straight away, relying on the running loop to pick up its effect. The check
        // and record share a lock with the loop's exit test, so a finishing pass cannot miss it.
        lock (FlagLock)
        {
            if (_isRunning)
            {
                _logger.LogDebug("Already projecting. Returning as notified");
                // The time stored here is what the loop compares with its pass start to decide
                // whether this entry has been covered.
                _eventsToProcess.TryAdd(context.Message.Id.ToString(), DateTime.Now);
                return;
            }
            // Claiming the flag inside the lock means that, each time the flag is cleared, only
            // one caller gets past this point; callers arriving meanwhile take the branch above.
            _isRunning = true;
        }

        try
        {
            // Can wait behind a loop that is still finishing, for example one whose TryFinishPass
            // has cleared the flag but whose finally block has not yet released the semaphore.
            await Slim.WaitAsync();

            do
            {
                // Only remove projected messages that came before this projection
                var lastRunTime = DateTime.Now;

                // One projection per iteration, cancelled together with the consume; a throw
                // leaves the loop through the catch with recorded entries kept for the next pass.
                await _projectionStreamer.Project(context.CancellationToken, true);

                // Example: a pass begins at time 10, with entries recorded at 7 and 12. Entry 7 is
                // removed; 12 was recorded after the pass began, so it stays and makes
                // TryFinishPass return false, and another pass runs. ToList fixes the keys before
                // any removal.
                foreach (var messageKvp in _eventsToProcess.Where(kvp => kvp.Value <= lastRunTime).ToList())
                {
                    _eventsToProcess.TryRemove(messageKvp.Key, out _);
                }

                // Only logs; whether to loop again is decided under the lock in TryFinishPass,
                // because the count can change right after this check.
                if (_eventsToProcess.Count > 0)
                    _logger.LogInformation($"Still some events left to replay {_eventsToProcess.Count}");

            } while (!TryFinishPass());
        }
        catch (Exception e)
        {
            // Rethrown so the bus records the consume as failed.
            _logger.LogError(e, "Projection denormaliser consumer failed");
            throw;
        }
        finally
        {
            // On a normal exit the flag is already false from TryFinishPass; this matters on the
            // exception path, where the flag would otherwise stay set and every later event would
            // only be recorded, with no loop to project it.
            _isRunning = false;
            // Released after the flag is cleared, because a caller that claimed the flag after
            // TryFinishPass may already be waiting in WaitAsync for this.
            Slim.Release();
        }
    }

    // Ends the loop only when the map is empty, clearing the flag inside the same lock that Handle
    // uses to test and record. While any entry remains it returns false and the flag stays set.
    // Example: an event recorded after the removal step but before this lock makes the count 1, so
    // another pass runs and the event is not missed.
    private static bool TryFinishPass()
    {
        lock (FlagLock)
        {
            if (_eventsToProcess.Count > 0)
                return false;
            _isRunning = false;
            return true;
        }
    }

    // Each overload only forwards to Handle; the message type does not change what is projected.
    public async Task Consume(ConsumeContext<Created> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<Claimed> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<Dequeued> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<Enqueued> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<Indexed> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<Merged> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<Moved> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<NoteAdded> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<NoteRemoved> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<Process> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<Reactivated> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<SplitFrom> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<Routed> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<Released> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<Rename> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.Queue.Events.Created> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.Queue.Events.Suspended> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.Queue.Events.Resumed> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.Queue.Events.Closed> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.Queue.Events.Reopened> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.Started> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.Failed> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.Successful> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.StageQueued> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.StageStarted> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.StageSuccessful> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.StageFailed> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.StageCancelled> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.StageSkipped> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.StageRetried> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.Created> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.Started> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.StageAdded> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.StageQueued> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.StageStarted> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.StageCancelled> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.StageSkipped> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.StageFailed> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.StageSplit> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.StageSucceeded> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.Cancelled> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.Failed> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.Skipped> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.Succeeded> context)
    {
        await Handle(context);
    }
}
