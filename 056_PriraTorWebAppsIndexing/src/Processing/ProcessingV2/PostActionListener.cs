/*
 * Handles each Successful message and, when the action's configuration asks for pre-processors,
 * sends the processed item back through pre-processing. Messages already marked Indexed are
 * ignored. For the other messages, the action is looked up by id across all indexing pages. If it
 * runs pre-processors, the processor aggregate supplies the item id. The listener then polls the
 * read model until that item shows Pending, and only after that sends the dequeue command and then
 * the create-pre-processor command.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using MassTransit;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Polly;
using Polly.Timeout;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2
{
    public class PostActionListener : IConsumer<Successful>
    {
        private readonly IPageManagementService _pageManagement;
        private readonly IMediator _mediator;
        private readonly IRepository<IDomainEvent> _repository;
        private readonly IndexingReadContext _readModel;

        public PostActionListener(IPageManagementService pageManagement, IMediator mediator,
            IRepository<IDomainEvent> repository, IndexingReadContext readModel)
        {
            _pageManagement = pageManagement;
            _mediator = mediator;
            _repository = repository;
            _readModel = readModel;
        }

        public async Task Consume(ConsumeContext<Successful> context)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));
            if (context.Message.Indexed) return;

            // Searches every action of every indexing page, and the RunPreProcessors flag of the
            // first action whose id matches the message's ActionId decides what happens.
            var postProcessors = _pageManagement
                .GetPages()
                .OfType<IIndexingPage>()
                .SelectMany(page => page.Actions)
                .FirstOrDefault(a => a.Id == context.Message.ActionId)
                .RunPreProcessors;

            if(postProcessors)
            {
                var processor = _repository.Get<ProcessorV2>(context.Message.AggregateId);
                // When the repository returns no processor, handling ends without sending any
                // command.
                if (processor != null)
                {
                    await WaitForEnqueue(processor.ItemId);
                    await _mediator.Send(new DequeueItemCommand(processor.ItemId));
                    await _mediator.Send(new CreatePreProcessorCommand(processor.ItemId));
                }
            }
        }


        /// <summary>
        /// Waits for the queue to have finished enqueueing the item being post processed.
        /// 
        /// This is causes by the processor destroying itself as part of the action completion operation. For pre-processing from post processors
        /// to function, the queue needs to reflect the new state before we attempt to dequeue it
        /// </summary>
        private async Task WaitForEnqueue(Guid itemId,CancellationToken cancellation = default)
        {
            // An optimistic timeout works only through the token given to the delegate, which is
            // why ct reaches ReloadAsync and Task.Delay. After 30 seconds that token is cancelled
            // and Polly raises its timeout rejection out of Consume, so neither command is sent.
            await Policy
                .TimeoutAsync(TimeSpan.FromSeconds(30), TimeoutStrategy.Optimistic, (policyContext, span, result) => result)
                .ExecuteAsync(async ct =>
                {
                    while (!ct.IsCancellationRequested)
                    {
                        var readItem = await _readModel.Items
                            .Include(i => i.Queue)
                            .FirstAsync(dto => dto.Id == itemId);

                        // The context may already track this item, and a query then returns the
                        // tracked instance with its old values. Reloading pulls in the current
                        // row, so a status change made elsewhere becomes visible.
                        await _readModel.Entry(readItem).ReloadAsync(ct);
                        if (readItem.Status == ItemDtoStatus.Pending)
                        {
                            break;
                        }

                        // Polls with 50 ms gaps, so fewer than 600 rounds fit within the 30-second
                        // limit.
                        await Task.Delay(50, ct);
                    }
                }, cancellation);


        }
    }
}
