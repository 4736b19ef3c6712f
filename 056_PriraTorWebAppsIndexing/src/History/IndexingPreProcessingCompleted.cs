/*
 * Marks the end of preprocessing for an item, with a fixed event name and a null user id.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Indexing.History;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Indexing.History;

internal class IndexingPreProcessingCompleted: HistoryEvent
{
    public IndexingPreProcessingCompleted() : base("IndexingPreProcessingCompleted", null)
    {
    }
}
