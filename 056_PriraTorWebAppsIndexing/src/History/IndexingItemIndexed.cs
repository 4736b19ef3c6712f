/*
 * Marks an item as indexed by a user; the event name is the class name, and no metadata is added
 * here.
 */
using PriraTor.WebApps.Indexing.History;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Indexing.History;

public class IndexingItemIndexed: HistoryEvent
{
    public IndexingItemIndexed(string userId) : base(nameof(IndexingItemIndexed), userId)
    {
    }
}
