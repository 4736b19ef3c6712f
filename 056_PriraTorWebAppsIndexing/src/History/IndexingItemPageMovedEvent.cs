/*
 * Records that a page was moved within an item, keeping the caller-built metadata collection
 * unchanged under a fixed event name.
 */
using PriraTor.WebApps.Indexing.History;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Indexing.History;

public class IndexingItemPageMovedEvent: HistoryEvent
{
    public IndexingItemPageMovedEvent(string userId, IMetadataCollection metadata) : base("PriraTor.WebApps.Indexing.PageMoved", userId)
    {
        Metadata = metadata;
    }
}
