/*
 * Runs the creation process for one item as a small state machine. The item Created event sets Id
 * and ItemId. The preprocessor Created event records PreProcessorId, and either Enqueued or
 * Indexed marks it Completed. Commands asks a shared static suggester which commands fit the
 * current state: it creates a preprocessor while none is recorded and the process is not complete,
 * and issues a new-item notification once complete. The four state fields round-trip through a
 * momento, so the repository can store the manager and rebuild it with Restore.
 */
using PriraTor.WebApps.Common;
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Indexing.Domain.PreProcessor.Events;
using MediatR;
using Created = PriraTor.WebApps.Indexing.Domain.Item.Events.Created;
using Enqueued = PriraTor.WebApps.Indexing.Domain.Item.Events.Enqueued;
using Indexed = PriraTor.WebApps.Indexing.Domain.Item.Events.Indexed;

namespace PriraTor.WebApps.Indexing.ProcessManagers.CreateNewItem
{
    public class CreateItemManager : IManager<CreateItemManagerMomento>
    {
        private static readonly ManagerSuggester<CreateItemManager> Suggester;

        static CreateItemManager()
        {
            // The suggester is built once per type and holds only predicates over a manager, so
            // every instance can share it.
            Suggester=new ManagerSuggesterBuilder<CreateItemManager>()
                .Condition(
                    manager => manager.PreProcessorId is null && !manager.Completed,
                    builder =>
                    {
                        builder.Command(
                            momento => new CreatePreProcessorCommand(momento.ItemId)
                        );
                    }
                ).Condition(
                    manager => manager.Completed,
                    builder =>
                    {
                        builder.Command(
                            momento => new IssueNewItemAddedNotificationCommand(momento.ItemId)
                        );
                    }
                )
                .Build();
        }

        public Guid Id { get; private set; }

        public Guid? PreProcessorId { get; private set; }

        public bool Completed { get; private set; }

        /// <summary>
        /// The suggestions are recomputed on every access, so they always reflect the state after
        /// the latest Handle or SetMomento call.
        /// </summary>
        public IEnumerable<IRequest> Commands => Suggester.Suggestions(this);

        private CreateItemManager()
        {
        }

        public static CreateItemManager Create() => new();

        /// <summary>
        /// Uses the private constructor and then overwrites all four fields from the momento, so
        /// nothing depends on default values.
        /// </summary>
        public static CreateItemManager Restore(CreateItemManagerMomento momento)
        {
            var result=new CreateItemManager();

            result.SetMomento(momento);

            return result;
        }

        public Guid ItemId { get; private set; }

        public void Handle(Created e)
        {
            Id = e.Id;
            ItemId = e.ItemId;
        }

        public void Handle(Domain.PreProcessor.Events.Created e)
        {
            PreProcessorId = e.PreProcessorId;
        }

        public void Handle(Enqueued e)
        {
            // Enqueued and Indexed both end the process. Whichever arrives first switches the
            // suggestion to the notification command, and a later second one leaves the state
            // unchanged.
            Completed = true;
        }

        public void Handle(Indexed e)
        {
            Completed = true;
        }

        public CreateItemManagerMomento CreateMomento()
        {
            return new CreateItemManagerMomento
            {
                Id = this.Id,
                ItemId = this.ItemId,
                PreProcessorId = this.PreProcessorId,
                Completed = this.Completed
            };
        }

        public void SetMomento(CreateItemManagerMomento momento)
        {
            Id = momento.Id;
            ItemId = momento.ItemId;
            PreProcessorId = momento.PreProcessorId;
            Completed = momento.Completed;
        }
    }
}
