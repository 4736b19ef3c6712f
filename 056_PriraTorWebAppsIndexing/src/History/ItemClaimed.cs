/*
 * History event recording that the named user claimed an index item for processing.
 */
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Indexing.History;

internal class ItemClaimed : HistoryEvent
{
    public ItemClaimed(string username) : base("IndexItemClaimedForProcessingEvent", username)
    {
    }
}
