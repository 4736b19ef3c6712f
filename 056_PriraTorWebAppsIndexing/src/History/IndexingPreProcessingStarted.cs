/*
 * Marks the start of preprocessing for an item, with a fixed event name and a null user id.
 */
using PriraTor.WebApps.Indexing.History;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Indexing.History;

public class IndexingPreProcessingStarted: HistoryEvent
{
    public IndexingPreProcessingStarted() : base("IndexingPreProcessingStarted", null)
    {
    }
}
