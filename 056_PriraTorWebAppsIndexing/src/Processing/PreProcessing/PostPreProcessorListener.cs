/*
 * Reacts to Succeeded pre-processor messages that carry a route queue and decides whether the
 * routed item must be pre-processed again; messages without a route queue are ignored. It loads
 * the PreProcessor aggregate and waits until the item's read-model status is back at its default
 * value. It then compares the original queue and the route queue by queue type, and by how many
 * indexing pages handle those types. Only when the types differ and more than one page covers them
 * is the item dequeued and a new pre-processor created, in that order, through MediatR.
 */
using MassTransit;

using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Contracts;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.PreProcessor.Events;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Util.Logging;

using MediatR;

using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

using Polly;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing
{
    public class PostPreProcessorListener : IConsumer<Succeeded>
    {
        private readonly IPageManagementService _pageManagement;
        private readonly IMediator _mediator;
        private readonly IRepository<IDomainEvent> _repository;
        private readonly IndexingReadContext _readModel;
        private ILogger<PostPreProcessorListener> _logger;

        public PostPreProcessorListener(IPageManagementService pageManagement,
                                        IMediator mediator, 
                                        IRepository<IDomainEvent> repository, 
                                        IndexingReadContext readModel, 
                                        ILogger<PostPreProcessorListener> logger)
        {
            _pageManagement = pageManagement;
            _mediator = mediator;
            _repository = repository;
            _readModel = readModel;
            _logger = logger;
        }

        public async Task Consume(ConsumeContext<Succeeded> context)
        {

            if (context.Message.RouteQueueId.HasValue)
            {
                var preProcessor = _repository.Get<PreProcessor>(context.Message.AggregateId);
                _logger.LogDebug("Getting preprocessor domain object for original queue");
                // Blocks for up to 30 seconds until the read model shows the item at the default
                // status, so the queue checks below run against that state.
                await WaitForEnqueue(preProcessor.ItemId);
                _logger.LogDebug("item {0} has original queue {1}", preProcessor.ItemId, preProcessor.QueueId);
                var originalQueueId = preProcessor.QueueId;
                // With no original queue there is nothing to compare, so nothing is requeued.
                if (originalQueueId == null) return;
                if (originalQueueId == context.Message.RouteQueueId.Value)
                {
                    _logger.LogInformation("Item has same queue as preprocessor route destination. Skipping preprocessor requeue");
                    return;
                }

                var queueIds = new List<Guid>() { originalQueueId.Value, context.Message.RouteQueueId.Value };

                _logger.LogDebug("Querying read for queue types");
                // Example: an original queue of type T1 and a route queue of type T2 give two
                // distinct type ids and continue. Two queues of the same type give one id, which
                // stops at the next check.
                var queueTypes = await _readModel.Queues.Where(y => queueIds.Contains(y.Id)).AsNoTracking()
                    .Select(y => y.TypeId)
                    .Distinct()
                    .ToListAsync();

                if (queueTypes.Count <= 1)
                {
                    _logger.LogDebug("route result is a queue within the same type. Skipping preprocessor requeue");
                    return;
                }
                _logger.LogDebug("Found {0} queue types from read", queueTypes.Count);
                // Counts the indexing pages whose queue types include either type. With one such
                // page or none, the item stays where the route put it.
                if (_pageManagement.GetPages().OfType<IIndexingPage>()
                    .Where(y => y.QueueTypes.Any(q => queueTypes.Contains(q.Id))
                    ).Count() <= 1)
                {
                    return; //Still have one page that is type defined by route queue.
                }
                
                _logger.LogInformation("Running preprocessors on item {0} as result of route from preprocessor: {1}", 
                    preProcessor.ItemId, preProcessor.Id);
                // The dequeue is sent and awaited before the new pre-processor is created.
                await _mediator.Send(new DequeueItemCommand(preProcessor.ItemId));
                await _mediator.Send(new CreatePreProcessorCommand(preProcessor.ItemId));
            }

        }

        /// <summary>
        /// Polls the read model every 50 ms. The loop ends when the status reaches its default
        /// value, or when ct is cancelled by the 30-second optimistic timeout or by the caller.
        /// Cancellation is also observed by the reload and the delay.
        /// </summary>
        private async Task WaitForEnqueue(Guid itemId, CancellationToken cancellation = default)
        {
            var policy = Policy.TimeoutAsync(TimeSpan.FromSeconds(30), Polly.Timeout.TimeoutStrategy.Optimistic, onTimeoutAsync: (context, span, result) => result);

            await policy.ExecuteAsync(async ct =>
            {
             
                while (!ct.IsCancellationRequested)
                {
                    // FirstAsync throws when no read item has this id. The context tracks the
                    // entity after the first query, and later queries keep its cached values.
                    // ReloadAsync is what brings in the current database status on each pass.
                    var readItem = await _readModel.Items.Include(i => i.Queue).FirstAsync(dto => dto.Id == itemId);

                    await _readModel.Entry(readItem).ReloadAsync(ct);
                    if (readItem.Status == default(ReadModel.ItemStatus)) break;
                    await Task.Delay(50, ct);
                    
                }
            }, cancellation);
        }
    }

}
