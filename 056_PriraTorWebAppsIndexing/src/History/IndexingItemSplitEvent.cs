/*
 * Records that an item was split, keeping the caller-built metadata collection unchanged under a
 * fixed event name.
 */
using PriraTor.WebApps.Indexing.History;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Indexing.History;

public class IndexingItemSplitEvent : HistoryEvent
{
    public IndexingItemSplitEvent(string userId, IMetadataCollection metadata) : base("PriraTor.WebApps.Indexing.ItemSplit", userId)
    {
        Metadata = metadata;
    }
}
