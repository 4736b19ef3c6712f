/*
 * Records that indexing items were merged, keeping the caller-built metadata collection unchanged
 * under a fixed event name.
 */
using PriraTor.WebApps.Indexing.History;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Indexing.History;

public class IndexingItemMergedEvent: HistoryEvent
{
    public IndexingItemMergedEvent(string userId, IMetadataCollection metadata) : base("PriraTor.WebApps.Indexing.Merged", userId)
    {
        Metadata = metadata;
    }
}
