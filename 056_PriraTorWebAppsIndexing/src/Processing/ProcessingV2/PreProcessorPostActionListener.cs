/*
 * Handles successful processor runs that did not index. It finds the run's action by id among the
 * actions of all indexing pages, and when that action is set to run pre-processors it loads the
 * processor aggregate for its item id. It then waits for the read model to show the item as
 * enqueued, dequeues the item and creates a pre-processor for it, in that order.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using MassTransit;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Polly;
using Polly.Timeout;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2
{
    public class PreProcessorPostActionListener : IConsumer<Successful>
    {
        private readonly IPageManagementService _pageManagement;
        private readonly IMediator _mediator;
        private readonly IRepository<Common.Domain.IDomainEvent> _repository;
        private readonly IndexingReadContext _readModel;

        public PreProcessorPostActionListener(IPageManagementService pageManagement,
            IMediator mediator,
            IRepository<Common.Domain.IDomainEvent> repository,
            IndexingReadContext readModel)
        {
            _pageManagement = pageManagement;
            _mediator = mediator;
            _repository = repository;
            _readModel = readModel;
        }

        public async Task Consume(ConsumeContext<Successful> context)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));

            // Runs that already indexed need no pre-processing.
            if (context.Message.Indexed) return;

            var pageManagement = _pageManagement
                .GetPages()
                .OfType<IIndexingPage>();

            // This takes the first action with the message's action id across all indexing pages.
            // If none is found, nothing is done.
            var actionTask = pageManagement
                .SelectMany(page => page.Actions)
                .FirstOrDefault(a => a.Id == context.Message.ActionId);


            if (actionTask?.RunPreProcessors == true)
            {
                var aggregate = _repository.Get<ProcessorV2>(context.Message.AggregateId);
                // A missing aggregate ends the handler without sending any command.
                if (aggregate != null)
                {
                    // The dequeue is sent only after the wait, so it is not issued before the read
                    // model shows the item in the queue.
                    await WaitForEnqueue(aggregate.ItemId);
                    await _mediator.Send(new DequeueItemCommand(aggregate.ItemId));

                    await _mediator.Send(new CreatePreProcessorCommand(aggregate.ItemId));
                }
            }
        }

        private async Task WaitForEnqueue(Guid itemId, CancellationToken cancellation = default)
        {
            // Polly's default optimistic timeout cancels the loop's token after 30 seconds. A
            // cancelled reload or delay then surfaces as TimeoutRejectedException out of Consume,
            // so no command is sent. A loop that instead exits on the token check returns
            // normally, and the commands still follow.
            var policy = Policy
                .TimeoutAsync(TimeSpan.FromSeconds(30), onTimeoutAsync: (context, span, arg3) => arg3);

            await policy.ExecuteAsync(async ct =>
            {
                while (!ct.IsCancellationRequested)
                {
                    // FirstAsync throws if the item is absent. The query is tracked, so repeat
                    // passes get the same cached instance with old values, and ReloadAsync
                    // refreshes it from the database before Status is read.
                    var readItem = await _readModel.Items
                        .Include(i => i.Queue)
                        .FirstAsync(dto => dto.Id == itemId);

                    await _readModel.Entry(readItem).ReloadAsync(ct);

                    if (readItem.Status == Status.Enqueued)
                    {
                        break;
                    }

                    // Polls every 50 ms until the item is enqueued or the token is cancelled.
                    await Task.Delay(50, ct);
                }
            }, cancellation);
        }
    }
}
