/*
 * Builds a history entry for an item routed between queues. It uses the same lookup chain as a
 * plain move, but reads the queue ids and the user from the Routed message and appends the routing
 * comments. Each queue id is matched against the supplied queues, then against the queue types of
 * all pages, then against a page; any step that finds nothing is left out of the recorded detail.
 */
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Indexing.History;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.Indexing.History;

public class IndexingItemRouted: HistoryEvent
{
    public IndexingItemRouted(Routed routed, IEnumerable<QueueDto> queues, IEnumerable<IIndexingPage> pages): base("PriraTor.WebApps.Indexing.Routed", routed.UserId)
    {
        // This lazy sequence is re-enumerated on each FirstOrDefault, which walks pages again
        // every time.
        var queueTypes = pages.SelectMany(p => p.QueueTypes);
        // Avoids a copy when the queues are already an array, and materialises them once otherwise
        // for the two lookups.
        var queueArray = queues as QueueDto[] ?? queues.ToArray();

        var sourceQueue = queueArray.FirstOrDefault(q => q.Id == routed.SourceQueueId);
        // A missing source queue leaves the type null, so no page is looked up for it;
        // the same holds for the target.
        var sourceQueueType = queueTypes.FirstOrDefault(q => q.Id == sourceQueue?.TypeId);
        var sourcePage = sourceQueueType != null ? pages.GetPageWithQueueType(sourceQueueType.Id) : null;
        
        // The order of additions fixes the entry order: source queue, optional source page, target
        // queue, optional target page, then comments.
        Metadata.Add(IndexingMetadataBuilderExtensions.QueueMetadataFactory.GetQueue("sourceQueue", routed.SourceQueueId, sourceQueue, sourceQueueType));
        if (sourcePage != null)
            Metadata.Add(IndexingMetadataBuilderExtensions.PageMetadataFactory.BuildMetadata("sourcePage", sourcePage.Id, sourcePage));

        var targetQueue = queueArray.FirstOrDefault(q => q.Id == routed.TargetQueueId);
        var targetQueueType = queueTypes.FirstOrDefault(q => q.Id == targetQueue?.TypeId);
        var targetPage = targetQueueType != null ? pages.GetPageWithQueueType(targetQueueType.Id) : null;
        
        Metadata.Add(IndexingMetadataBuilderExtensions.QueueMetadataFactory.GetQueue("targetQueue", routed.TargetQueueId, targetQueue, targetQueueType));
        if (targetPage != null)
            Metadata.Add(IndexingMetadataBuilderExtensions.PageMetadataFactory.BuildMetadata("targetPage", targetPage.Id, targetPage));
        
        // The comments are stored exactly as the message carries them, after all the queue and
        // page entries.
        Metadata.Add(new SingleMetadataItem("comments", routed.Comments));
    }
}
