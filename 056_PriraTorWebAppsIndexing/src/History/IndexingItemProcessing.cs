/*
 * Records that processing started for an action on an item. The event is named by the class's full
 * type name, and the payload's action id is stored as text under "action".
 */
using PriraTor.WebApps.Indexing.Domain.Processor;
using PriraTor.WebApps.Indexing.History;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.Indexing.History;

internal class IndexingItemProcessing: HistoryEvent
{
    public string? Action
    {
        get => (Metadata["action"] as SingleMetadataItem)?.Value;
        // Each set replaces the "action" entry with a new item rather than editing the old one.
        set => Metadata["action"] = new SingleMetadataItem("action", null)
        {
            Value = value
        };
    }
    
    
    public IndexingItemProcessing(ProcessPayload payload): base(typeof(IndexingItemProcessing).FullName, payload.User)
    {
        Action = payload.ActionId.ToString();
    }
}
