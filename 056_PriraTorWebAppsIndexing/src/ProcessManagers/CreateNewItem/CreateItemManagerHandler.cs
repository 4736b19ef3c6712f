/*
 * Connects domain events to persisted CreateItemManager instances. The item Created event creates
 * a new manager and stores it. Later events look the manager up by item id, apply the event and
 * save it. If no manager is found, the event is silently ignored. The generic overload dispatches
 * any domain event to the matching typed Handle by reflection.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers;
using Enqueued = PriraTor.WebApps.Indexing.Domain.Item.Events.Enqueued;
using Indexed = PriraTor.WebApps.Indexing.Domain.Item.Events.Indexed;

namespace PriraTor.WebApps.Indexing.ProcessManagers.CreateNewItem
{
    public class CreateItemManagerHandler
    {
        private readonly ICreateItemManagerRepository _repository;

        public CreateItemManagerHandler(ICreateItemManagerRepository repository)
        {
            _repository = repository;
        }

        public async Task Handle(Created e)
        {
            var processManager=CreateItemManager.Create();
            processManager.Handle(e);

            await _repository.Create(processManager);
        }

        public async Task Handle(Domain.PreProcessor.Events.Created e)
        {
            // The preprocessor event carries the item id explicitly. Enqueued and Indexed below
            // use their AggregateId as the item id.
            var processManager=await _repository.FindForItem(e.ItemId);
            if (processManager == null) return;

            processManager.Handle(e);

            await _repository.Save(processManager);
        }

        public async Task Handle(Enqueued e)
        {
            var processManager=await _repository.FindForItem(e.AggregateId);
            if (processManager == null) return;
            processManager.Handle(e);
            await _repository.Save(processManager);
        }

        public async Task Handle(Indexed e)
        {
            var processManager=await _repository.FindForItem(e.AggregateId);
            if (processManager == null) return;
            processManager.Handle(e);
            await _repository.Save(processManager);
        }

        /// <summary>
        /// Matching requires each parameter type to equal the runtime event type exactly, so
        /// subclasses of a handled event find no method. This overload itself never matches,
        /// because no runtime type equals the interface.
        /// </summary>
        public async Task Handle(IDomainEvent domainEvent)
        {
            // Dynamic method resolution based on event type
            var handleMethod=typeof(CreateItemManagerHandler).GetMethods()
                .FirstOrDefault( m =>
                    m.Name == "Handle" &&
                    m.GetParameters().All(p => p.ParameterType == domainEvent.GetType())
                );

            // Unmatched event types are dropped without any log. The awaited Task surfaces
            // exceptions from the async handlers unchanged.
            if (handleMethod != null)
            {
                // Invoke the appropriate handle method
                await (Task)handleMethod.Invoke(this, new object[] { domainEvent });
            }
        }
    }
}
