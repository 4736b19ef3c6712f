/*
 * Folds indexing and processing events from the bus into a projection by calling
 * ProcessManagerStreamer.Project, with one projection loop at a time across all instances of this
 * consumer. Every Consume overload hands its context to Handle. The static flag, map and semaphore
 * are shared by every instance, so an event that arrives during a pass is only recorded. The
 * running loop then repeats Project until no recorded event is left. Exceptions from Project are
 * logged and rethrown after the flag is cleared and the semaphore released.
 */
using System.Collections.Concurrent;
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Web.Bus.Listeners;

class IndexingProcessManagerDenormaliser :
    IConsumer<Created>,
    IConsumer<Enqueued>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.Failed>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.StageCancelled>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.StageFailed>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.StageQueued>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.StageRetried>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.StageSkipped>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.StageStarted>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.StageSuccessful>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.Started>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.Successful>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.Created>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.StageQueued>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.StageSplit>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.Cancelled>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.Skipped>,
    IConsumer<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.Succeeded>,
    IConsumer<Indexed>
{
    /// <summary>
    /// Static, so every instance the container creates sees it; true while a caller owns the
    /// projection loop, and read here without any lock.
    /// </summary>
    private static bool _isRunning;
    private readonly ProcessManagerStreamer _projectionStreamer;
    private readonly Microsoft.Extensions.Logging.ILogger _logger;
    /// <summary>
    /// Message Id as a string mapped to the local time it was recorded; TryAdd keeps the first time
    /// when the same Id arrives twice.
    /// </summary>
    private static ConcurrentDictionary<string, DateTime> _eventsToProcess = new ConcurrentDictionary<string, DateTime>();
    /// <summary>
    /// Count of one, so only one caller at a time runs the loop; unlike a lock it can be held
    /// across the awaited Project call.
    /// </summary>
    private static readonly SemaphoreSlim Slim = new SemaphoreSlim(1);

    public IndexingProcessManagerDenormaliser(ProcessManagerStreamer projectionStreamer, Microsoft.Extensions.Logging.ILogger<IndexingProcessManagerDenormaliser> logger)
    {
        _projectionStreamer = projectionStreamer;
        _logger = logger;
    }

    /// <summary>
    /// The typed contexts reach this single method because MassTransit declares ConsumeContext
    /// covariant in its message type, so each event here is handled as an IDomainEvent with an Id.
    /// </summary>
    private async Task Handle(ConsumeContext<Common.Domain.IDomainEvent> context)
    {
        _logger.LogTrace($"Handling event {context.Message.GetType()} - {context.Message.Id}:");

        // When a loop is running, this event is not projected here: the consume completes at once
        // and relies on that loop's next pass to cover it.
        if (_isRunning)
        {
            _eventsToProcess.TryAdd(context.Message.Id.ToString(), DateTime.Now);
            // Checked again after recording, so a pass that is just finishing either sees this
            // entry or has cleared the flag and this call projects itself.
            if (_isRunning)
            {
                _logger.LogDebug("Already projecting. Returning as notified");
                return;
            }
        }

        try
        {
            // Set before waiting on the semaphore, so events arriving while this caller waits are
            // recorded instead of each starting another loop.
            _isRunning = true;
            await Slim.WaitAsync();

            do
            {
                // Only remove projected messages that came before this projection
                var lastRunTime = DateTime.Now;

                // One projection per iteration, cancelled together with the consume; a throw
                // leaves the loop through the catch, and recorded entries stay in the map.
                await _projectionStreamer.Project(context.CancellationToken);

                // Example: a pass begins at time 10, with entries recorded at 7 and 12. Only 7 is
                // removed, because 12 was recorded after the pass began, so the loop runs again
                // for it. ToList fixes the keys before any removal.
                foreach (var messageKvp in _eventsToProcess.Where(kvp => kvp.Value <= lastRunTime).ToList())
                {
                    _eventsToProcess.TryRemove(messageKvp.Key, out _);
                }

                if (_eventsToProcess.Count > 0)
                    _logger.LogInformation($"Still some events left to replay {_eventsToProcess.Count}");
                else
                {
                    // Clear the flag before a last look, so an event recorded meanwhile is either
                    // seen here or starts its own pass.
                    _isRunning = false;
                    if (_eventsToProcess.Count > 0)
                        _isRunning = true;
                }

            } while (_eventsToProcess.Count > 0);
        }
        catch (Exception e)
        {
            // Rethrown so the bus treats the consume as failed.
            _logger.LogError(e, "Projection denormaliser consumer failed");
            throw;
        }
        finally
        {
            // Runs on failure too, so a failed pass does not leave the flag set and turn every
            // later event into a record with no loop behind it.
            _isRunning = false;
            Slim.Release();
        }
    }

    /// <summary>
    /// Each overload only forwards to Handle; the event type makes no difference to what is
    /// projected.
    /// </summary>
    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.Failed> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.StageCancelled> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.StageFailed> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.StageQueued> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.StageRetried> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.StageSkipped> context)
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

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.Started> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.Successful> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<Created> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<Enqueued> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.Created> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.StageQueued> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.StageSplit> context)
    {
        await Handle(context);
    }

    public async Task Consume(ConsumeContext<PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.Cancelled> context)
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

    public async Task Consume(ConsumeContext<Indexed> context)
    {
        await Handle(context);
    }
}
