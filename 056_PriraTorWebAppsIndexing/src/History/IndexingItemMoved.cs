/*
 * Builds a history entry for an item moving between two queues, recording both queues and, where
 * one can be resolved, the page that owns each queue's type. Each queue id is matched against the
 * supplied queues, then the queue's type id against the queue types of every page, and that type
 * against a page. The queue factory records whatever was found, so an unmatched queue still
 * appears with just its id.
 */
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Indexing.History;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Indexing.History;

public class IndexingItemMoved: HistoryEvent
{
    public IndexingItemMoved(string userId, Guid sourceQueueId, Guid targetQueueId, IEnumerable<QueueDto> queues, IEnumerable<IIndexingPage> pages) : base("PriraTor.WebApps.Indexing.Moved", userId)
    {
        // This lazy sequence is not materialised, so each FirstOrDefault below enumerates pages
        // again.
        var queueTypes = pages.SelectMany(p => p.QueueTypes);
        // Reuses the array when queues already is one; otherwise it copies once, so the two
        // lookups don't enumerate the source twice.
        var queueArray = queues as QueueDto[] ?? queues.ToArray();

        var sourceQueue = queueArray.FirstOrDefault(q => q.Id == sourceQueueId);
        // An unknown source queue gives a null type here, so no page is looked up for it; the same
        // holds for the target.
        var sourceQueueType = queueTypes.FirstOrDefault(q => q.Id == sourceQueue?.TypeId);
        var sourcePage = sourceQueueType != null ? pages.GetPageWithQueueType(sourceQueueType.Id) : null;
        
        // Entries are added to the existing Metadata rather than a new collection, so the order is
        // source queue, optional source page, target queue, optional target page.
        Metadata.Add(IndexingMetadataBuilderExtensions.QueueMetadataFactory.GetQueue("sourceQueue", sourceQueueId, sourceQueue, sourceQueueType));
        if (sourcePage != null)
            Metadata.Add(IndexingMetadataBuilderExtensions.PageMetadataFactory.BuildMetadata("sourcePage", sourcePage.Id, sourcePage));

        var targetQueue = queueArray.FirstOrDefault(q => q.Id == targetQueueId);
        var targetQueueType = queueTypes.FirstOrDefault(q => q.Id == targetQueue?.TypeId);
        var targetPage = targetQueueType != null ? pages.GetPageWithQueueType(targetQueueType.Id) : null;
        
        Metadata.Add(IndexingMetadataBuilderExtensions.QueueMetadataFactory.GetQueue("targetQueue", targetQueueId, targetQueue, targetQueueType));
        if (targetPage != null)
            Metadata.Add(IndexingMetadataBuilderExtensions.PageMetadataFactory.BuildMetadata("targetPage", targetPage.Id, targetPage));
    }
    
}
