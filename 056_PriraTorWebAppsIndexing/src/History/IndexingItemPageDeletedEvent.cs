/*
 * Records that a page was deleted from an item, keeping the caller-built metadata collection
 * unchanged under a fixed event name.
 */
using PriraTor.WebApps.Indexing.History;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Indexing.History;

public class IndexingItemPageDeletedEvent : HistoryEvent
{
    public IndexingItemPageDeletedEvent(string userId, IMetadataCollection metadata) : base("PriraTor.WebApps.Indexing.PageDeleted", userId)
    {
        Metadata = metadata;
    }
}
