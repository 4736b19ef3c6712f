/*
 * History event for moving an item from one indexing page and queue to another, attributed to the
 * given user. Metadata gets source queue, source page, target queue and target page entries in
 * that order, plus optional comments.
 */
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.Indexing.History;

public class ItemOutputToIndexingEvent : HistoryEvent
{
    public ItemOutputToIndexingEvent(IIndexingPage sourcePage, IIndexingPage targetPage, QueueDto sourceQueue,
        QueueDto targetQueue, string user, string? comments = null) : base(
        "OutputToIndexingPage", user)
    {
        // The queue type is looked up among this page's own queue types by the queue's TypeId; if
        // none matches, null is passed on to the factory.
        var sourceQueueType = sourcePage.QueueTypes.FirstOrDefault(qt => qt.Id == sourceQueue.TypeId);
        Metadata.Add(IndexingMetadataBuilderExtensions.QueueMetadataFactory.GetQueue("sourceQueue",
            sourceQueue.Id, sourceQueue, sourceQueueType));
        Metadata.Add(IndexingMetadataBuilderExtensions.PageMetadataFactory.BuildMetadata("sourcePage",
            ((IPage)sourcePage).Id, sourcePage));

        var targetQueueType = targetPage.QueueTypes.FirstOrDefault(qt => qt.Id == targetQueue.TypeId);
        Metadata.Add(IndexingMetadataBuilderExtensions.QueueMetadataFactory.GetQueue("targetQueue",
            targetQueue.Id, targetQueue, targetQueueType));
        Metadata.Add(IndexingMetadataBuilderExtensions.PageMetadataFactory.BuildMetadata("targetPage",
            ((IPage)targetPage).Id, targetPage));

        // An empty string still adds a comments entry; only null skips it.
        if (comments is not null)
            Metadata.Add(new SingleMetadataItem("comments", comments));
    }
}
