/*
 * Records that an indexing item was duplicated, keeping the caller-built metadata collection
 * unchanged under a fixed event name.
 */
using PriraTor.WebApps.Indexing.History;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Indexing.History;

public class IndexingItemDuplicatedEvent: HistoryEvent
{
    public IndexingItemDuplicatedEvent(string userId, IMetadataCollection metadata) : base("PriraTor.WebApps.Indexing.ItemDuplicated", userId)
    {
        Metadata = metadata;
    }
}
