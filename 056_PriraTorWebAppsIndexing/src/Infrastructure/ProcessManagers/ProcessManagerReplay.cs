/*
 * Replays the event store through the indexing process managers in batches, resuming from the last
 * event position the unit of work has stored. Each pass opens a fresh Autofac lifetime scope and
 * unit of work, reads the stored position, and fetches up to BatchSize newer events. It runs four
 * handlers over the batch, records the batch's last event id, and commits without dispatching
 * commands. The loop stops once no events remain after the stored position.
 */
using Autofac;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.ProcessManagers.CreateNewItem;
using PriraTor.WebApps.Indexing.ProcessManagers.PreProcessItem;
using PriraTor.WebApps.Indexing.ProcessManagers.ProcessItem;
using PriraTor.WebApps.Indexing.ProcessManagers.ProcessItemV2;
using Serilog;
using System.Diagnostics;

namespace PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers
{
    public class ProcessManagerReplay
    {
        private readonly IEventStorage<IDomainEvent> _storage;
        private readonly ILifetimeScope _ctx;
        private readonly ILogger _logger = Log.ForContext<ProcessManagerReplay>();
        private int BatchSize = 10000;

        public ProcessManagerReplay(IEventStorage<IDomainEvent> storage, ILifetimeScope ctx)
        {
            _storage = storage;
            _ctx = ctx;
        }

        public async Task Replay(CancellationToken cancellationToken)
        {
            _logger.Information("Starting PM Bootstrap");

            var replayedEvents = 0L;
            long? totalEvents = null;

            var timer = new Stopwatch();
            timer.Start();

            while (true)
            {
                // Nothing here catches a handler exception, so Replay ends. Disposing the unit of
                // work then disposes its uncommitted transaction, which discards that batch's work
                // and leaves the stored position at the previous batch.
                using (var scope = _ctx.BeginLifetimeScope("PriraTor.WebApps.Indexing.ProcessManager"))
                using (var uow = scope.Resolve<IIndexingManagerUnitOfWork>())
                {
                    await uow.Begin();

                    var lastEvent = await uow.GetLastHandled();
                    var total = await _storage.GetEventCountSince(lastEvent, cancellationToken);
                    // Only the first count is kept as totalEvents, so progress is measured against
                    // the backlog seen at the start. Events appended during the replay can push
                    // progress above 100%.
                    if (totalEvents == null)
                    {
                        _logger.Information("Total events: {total}", total);
                        totalEvents ??= total;
                    }

                    if (total == 0) break;

                    var batchEvents = (await _storage.GetEventsSince(lastEvent, BatchSize)).ToList();

                    // Each handler runs over the whole batch before the next one starts, so every
                    // event reaches pre-processing before any event reaches processing.
                    await handlePreProcessing(scope, batchEvents);
                    await handleProcessing(scope, batchEvents);
                    await handleProcessingV2(scope, batchEvents);
                    await handleCreated(scope, batchEvents);

                    // Set last handled
                    uow.SetLastHandled(batchEvents.Last().Id);
                    replayedEvents += batchEvents.LongCount();

                    // Passing false skips command dispatch, so the replay rebuilds process manager
                    // state without sending any commands.
                    await uow.Commit(false);

                    // Example: 20,000 events replayed in 10 s gives 2,000/s, and with totalEvents
                    // at 50,000 the remaining estimate is 30,000 / 2,000 = 15 s.
                    var rate = replayedEvents / timer.Elapsed.TotalSeconds;
                    _logger.Information("Replayed {events} of {totalEvents} ({progress:P2} @ {rate:F2}/s) Remaining {remaining}", replayedEvents, totalEvents, replayedEvents / (double?)totalEvents, rate, TimeSpan.FromSeconds((totalEvents.Value - replayedEvents) / rate));
                }
            }

            timer.Stop();
            _logger.Information("Replayed {events} events in {elapsed} ({rate:F2}/s)", replayedEvents, timer.Elapsed, replayedEvents / timer.Elapsed.TotalSeconds);
        }

        private async Task handleProcessing(IComponentContext scope, IEnumerable<IDomainEvent> batchEvents)
        {
            var processItemReceiver = scope.Resolve<ProcessItemManagerHandler>();
            foreach (var evt in batchEvents)
            {
                await processItemReceiver.Handle(evt);
            }
        }
        private async Task handleProcessingV2(IComponentContext scope, IEnumerable<IDomainEvent> batchEvents)
        {
            var processItemReceiver = scope.Resolve<ProcessItemV2ManagerHandler>();
            foreach (var evt in batchEvents)
            {
                await processItemReceiver.Handle(evt);
            }
        }

        private async Task handlePreProcessing(IComponentContext scope, IEnumerable<IDomainEvent> batchEvents)
        {
            var processItemReceiver = scope.Resolve<PreProcessItemManagerHandler>();
            foreach (var evt in batchEvents)
            {
                await processItemReceiver.Handle(evt);
            }
        }

        private async Task handleCreated(IComponentContext scope, IEnumerable<IDomainEvent> batchEvents)
        {
            var processItemReceiver = scope.Resolve<CreateItemManagerHandler>();
            foreach (var evt in batchEvents)
            {
                await processItemReceiver.Handle(evt);
            }
        }
    }
}
