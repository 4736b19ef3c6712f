using Autofac;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.ProcessManagers.CreateNewItem;
using PriraTor.WebApps.Indexing.ProcessManagers.PreProcessItem;
using PriraTor.WebApps.Indexing.ProcessManagers.ProcessItemV2;
using Serilog;
using System.Diagnostics;

namespace PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers
{
    /// <summary>
    /// Continuously feeds new events to the create, V2 processing and pre-processing managers in
    /// batches of 1000, committing the position and then dispatching the produced commands.
    /// </summary>
    public class ProcessManagerStreamer
    {
        private readonly ILifetimeScope _scope;
        private readonly IEventStorage<IDomainEvent> _storage;
        private readonly ILogger _logger = Log.ForContext<ProcessManagerStreamer>();
        private long BatchSize = 1000;

        public ProcessManagerStreamer(ILifetimeScope scope, IEventStorage<IDomainEvent> storage)
        {
            _scope = scope;
            _storage = storage;
        }

        public async Task Project(CancellationToken cancellationToken)
        {
            _logger.Debug("Streaming Process Manager events");

            var replayedEvents = 0L;
            long? totalEvents = null;

            var timer = new Stopwatch();
            timer.Start();

            while (true)
            {
                // Using the scope allows the scope to dispose of the objects (i.e commands and subscriber context)
                // This is because each iteration of the loop is a new event store and we dont want reuse the context
                // as it would track all the events read previously (which would be wrong)
                using (var scope = _scope.BeginLifetimeScope("PriraTor.WebApps.Indexing.ProcessManager"))
                using (var uow = scope.Resolve<IIndexingManagerUnitOfWork>())
                {
                    try
                    {
                        await uow.Begin();

                        var lastEvent = await uow.GetLastHandled();
                        var total = await _storage.GetEventCountSince(lastEvent, cancellationToken);
                        if (totalEvents == null)
                        {
                            _logger.Debug("Total events: {total}", total);
                            totalEvents ??= total;
                        }

                        // Leaves the loop once no events follow the last handled one, so one call
                        // drains the current backlog and returns.
                        if (total == 0) break;

                        // Get events that have been published after the last one we saw
                        var batchEvents = (await _storage.GetEventsSince(lastEvent, BatchSize)).ToList();

                        // If a handler throws, the batch rolls back and the same batch is read
                        // again on the next pass, so a failure that keeps repeating loops until
                        // the token is cancelled.
                        await handle(scope, batchEvents);

                        // Set last handled
                        uow.SetLastHandled(batchEvents.Last().Id);
                        replayedEvents += batchEvents.LongCount();

                        // Commits with commands dispatched, unlike the replay.
                        await uow.Commit();
                    }
                    // Once the token is cancelled (the host stopping), the failure ends the loop instead of a retry.
                    catch (Exception ex) when (!cancellationToken.IsCancellationRequested)
                    {
                        _logger.Error(ex, "Failed to stream process manager events");
                        await uow.Rollback();
                    }
                }
            }

            timer.Stop();

            // Idle passes log at Debug so frequent empty polls do not fill the Information log.
            if (replayedEvents > 0)
                _logger.Information("Streamed {events} events in {elapsed} ({rate:F2}/s)", replayedEvents, timer.Elapsed, replayedEvents / timer.Elapsed.TotalSeconds);
            else
                _logger.Debug("Streamed {events} events in {elapsed} ({rate:F2}/s)", replayedEvents, timer.Elapsed, replayedEvents / timer.Elapsed.TotalSeconds);
        }

        /// <summary>
        /// Here each event goes to all three handlers in turn before the next event, not handler by
        /// handler over the batch.
        /// </summary>
        private async Task handle(IComponentContext scope, IEnumerable<IDomainEvent> events)
        {
            var createHandler = scope.Resolve<CreateItemManagerHandler>();
            var processingV2Handler = scope.Resolve<ProcessItemV2ManagerHandler>();
            var preProcessingHandler = scope.Resolve<PreProcessItemManagerHandler>();

            foreach (var item in events)
            {
                await createHandler.Handle(item);
                await processingV2Handler.Handle(item);
                await preProcessingHandler.Handle(item);
            }
        }
    }
}
