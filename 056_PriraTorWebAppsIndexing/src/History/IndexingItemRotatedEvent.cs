/*
 * Records a page rotation on an item, keeping the caller-built metadata collection unchanged under
 * a fixed event name.
 */
using PriraTor.WebApps.Indexing.History;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Indexing.History;

public class IndexingItemRotatedEvent: HistoryEvent
{
    public IndexingItemRotatedEvent(string userId, IMetadataCollection metadata) : base("PriraTor.WebApps.Indexing.PageRotated", userId)
    {
        Metadata = metadata;
    }
}
