/*
 * Records an item rename with the new and old names as metadata. A null user id is passed to the
 * base, so no user is recorded for it.
 */
using PriraTor.WebApps.Indexing.History;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.Indexing.History;

public class IndexingItemRename: HistoryEvent
{
    public IndexingItemRename(string newName, string oldName): base("IndexingItemRename", null)
    {
        Metadata = new MetadataCollection
        {
            new SingleMetadataItem("newName", newName),
            new SingleMetadataItem("oldName", oldName)
        };
    }
}
