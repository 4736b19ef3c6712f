/*
 * Tracks per-item counts in IIndexingCountCache as indexing items change state. Each event adds +1
 * or -1 under the item's aggregate Id, and most events also pass a queue Id to the cache.
 */
using System;
using System.Threading.Tasks;
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.IndexingPermissions;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Web.Bus.Listeners
{
    public class IndexingCountListener : 
        IConsumer<Created>,
        IConsumer<Indexed>,
        IConsumer<Reactivated>,
        IConsumer<Moved>,
        IConsumer<Routed>, 
        IConsumer<Merged>,
        IConsumer<SplitFrom>

    {
        private readonly IIndexingCountCache _indexingCountCache;
        private readonly ILogger<IndexingCountListener> _logger;

        public IndexingCountListener(IIndexingCountCache indexingCountCache, ILogger<IndexingCountListener> logger)
        {
            _indexingCountCache = indexingCountCache;
            _logger = logger;
        }
        
        /// <summary>
        /// A new item counts +1 against the queue it was created in.
        /// </summary>
        public async Task Consume(ConsumeContext<Created> context)
        {
            var key = context.Message.AggregateId;
            await _indexingCountCache.Add(key, 1, context.Message.QueueId);
        }

        /// <summary>
        /// Indexing removes the item's count; no queue Id is passed here.
        /// </summary>
        public async Task Consume(ConsumeContext<Indexed> context)
        {
            var key = context.Message.AggregateId;
            await _indexingCountCache.Add(key, -1);
        }

        public async Task Consume(ConsumeContext<Reactivated> context)
        {
            var key = context.Message.AggregateId;
            await _indexingCountCache.Add(key, 1, context.Message.QueueId);      
        }

        /// <summary>
        /// Decrements the source before incrementing the target, so the item leaves one queue's
        /// count and joins the other's; Routed below does the same with its queue Ids.
        /// </summary>
        public async Task Consume(ConsumeContext<Moved> context)
        {
            var itemId = context.Message.AggregateId;
            await _indexingCountCache.Add(itemId, -1, context.Message.SourceId);
            await _indexingCountCache.Add(itemId, 1, context.Message.TargetId);    
        }

        public async Task Consume(ConsumeContext<Routed> context)
        {
            var itemId = context.Message.AggregateId;
            await _indexingCountCache.Add(itemId, -1, context.Message.SourceQueueId);
            await _indexingCountCache.Add(itemId, 1, context.Message.TargetQueueId);    
        }

        /// <summary>
        /// Merging only decrements, with no queue Id, like Indexed.
        /// </summary>
        public async Task Consume(ConsumeContext<Merged> context)
        {
            var itemId = context.Message.AggregateId;
            await _indexingCountCache.Add(itemId, -1);
        }

        /// <summary>
        /// The item split from counts +1 in its queue, keyed by the aggregate Id of the event.
        /// </summary>
        public async Task Consume(ConsumeContext<SplitFrom> context)
        {
            var splitFromJobId = context.Message.AggregateId;
            await _indexingCountCache.Add(splitFromJobId, 1, context.Message.QueueId);
        }
    }
}
