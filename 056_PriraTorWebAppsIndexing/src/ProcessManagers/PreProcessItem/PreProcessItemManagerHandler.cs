/*
 * Feeds preprocessor and item events into persisted PreProcessItemManager instances. The
 * preprocessor Created event creates and stores a new manager. Stage events look the manager up
 * with Find using the event's AggregateId, and log a warning when none exists. Item Indexed and
 * Enqueued events look it up with FindForItem and skip silently when none exists. Every manager
 * that is found handles the event and is then saved, so each event costs one load and one save.
 */
using PriraTor.WebApps.Indexing.Domain.ProcessManagers.PreProcessItem;
using PriraTor.WebApps.Indexing.Domain.PreProcessor.Events;
using Serilog;

namespace PriraTor.WebApps.Indexing.ProcessManagers.PreProcessItem
{
    public class PreProcessItemManagerHandler
    {
        private readonly IPreProcessingItemManagerRepository _repository;
        /// <summary>
        /// Serilog attaches this class as the SourceContext, so warnings and errors can be filtered
        /// by handler.
        /// </summary>
        private readonly ILogger _logger=Log.ForContext<PreProcessItemManagerHandler>();

        public PreProcessItemManagerHandler(IPreProcessingItemManagerRepository _repository)
        {
            this._repository = _repository;
        }


        public async Task Handle(Created created)
        {
            // The full namespace is spelled out for the manager type.
            var processManager=PriraTor.WebApps.Indexing.Domain.ProcessManagers.PreProcessItem.PreProcessItemManager.Create();
            processManager.Handle(created);

            await _repository.Create(processManager);
        }

        public async Task Handle(StageQueued queued)
        {
            // Stage events are keyed by their own AggregateId rather than an item id, which is why
            // Find is used here instead of FindForItem.
            var processManager=await _repository.Find(queued.AggregateId);
            if (processManager == null)
            {
                // eventId is a structured property holding the event's own Id, not the aggregate
                // id used for the lookup.
                _logger.Warning("Process manager could not find active process for event id {eventId}",queued.Id);
                return;
            }

            processManager.Handle(queued);

            await _repository.Save(processManager);
        }

        public async Task Handle(Succeeded succeeded)
        {
            var processManager=await _repository.Find(succeeded.AggregateId);
            if (processManager == null)
            {
                _logger.Warning("Process manager could not find active process for event id {eventId}",succeeded.Id);
                return;
            }

            processManager.Handle(succeeded);

            await _repository.Save(processManager);
        }

        public async Task Handle(StageSplit split)
        {
            var processManager=await _repository.Find(split.AggregateId);
            if (processManager == null)
            {
                _logger.Warning("Process manager could not find active process for event id {eventId}",split.Id);
                return;
            }

            processManager.Handle(split);

            await _repository.Save(processManager);
        }

        public async Task Handle(Cancelled cancelled)
        {
            var processManager=await _repository.Find(cancelled.AggregateId);
            if (processManager == null)
            {
                _logger.Warning("Process manager could not find active process for event id {eventId}",cancelled.Id);
                return;
            }

            processManager.Handle(cancelled);

            await _repository.Save(processManager);
        }

        public async Task Handle(Skipped skipped)
        {
            var processManager=await _repository.Find(skipped.AggregateId);
            if (processManager == null)
            {
                _logger.Warning("Process manager could not find active process for event id {eventId}",skipped.Id);
                return;
            }

            processManager.Handle(skipped);

            await _repository.Save(processManager);
        }

        public async Task Handle(Domain.Item.Events.Indexed e)
        {
            // Item events come keyed by item id. A missing manager is normal here, so unlike the
            // stage events no warning is logged.
            var processManager=await _repository.FindForItem(e.AggregateId);
            if (processManager == null) return;

            processManager.Handle(e);

            await _repository.Save(processManager);
        }

        public async Task Handle(Domain.Item.Events.Enqueued e)
        {
            var processManager=await _repository.FindForItem(e.AggregateId);
            if (processManager == null) return;

            processManager.Handle(e);

            await _repository.Save(processManager);
        }

        /// <summary>
        /// Dispatch works the same way as in CreateItemManagerHandler: the first public Handle
        /// whose parameters exactly equal the runtime event type wins.
        /// </summary>
        public async Task Handle(Common.Domain.IDomainEvent domainEvent)
        {
            // Dynamic method resolution based on event type
            var handleMethod=typeof(PreProcessItemManagerHandler).GetMethods()
                .FirstOrDefault( m =>
                    m.Name == "Handle" &&
                    m.GetParameters().All(p => p.ParameterType == domainEvent.GetType())
                );

            // Events with no typed overload are ignored, so subscribing this handler to every
            // event is harmless.
            if (handleMethod == null)
            {
                return;
            }

            // The handlers are async, so an exception inside one comes back as a faulted Task.
            // Awaiting that Task rethrows the original exception rather than a reflection wrapper,
            // so the log shows the real failure.
            try
            {
                // Invoke the appropriate handle method
                await (Task)handleMethod.Invoke(this, new object[] { domainEvent });
            }
            catch (Exception exception)
            {
                _logger.Error(exception,"Failed to process event {id}",domainEvent.Id);
                // Rethrowing keeps the stack trace and lets the caller see that the event failed.
                // Logging alone would swallow the error.
                throw;
            }
        }
    }
}
