/*
 * Records in item history that an item moved from one page and queue to another, keeping all five
 * values as string metadata with the acting user.
 */
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.Indexing.Domain.History;

public class ItemRoutedEvent : HistoryEvent
{
    /// <summary>
    /// The other history events pass their class's full name to the base, but this one passes the
    /// literal "ItemRouted".
    /// </summary>
    public ItemRoutedEvent(string sourcePageId, string targetPageId, Guid sourceQueueId, Guid targetQueueId, string targetComments, string user) : base("ItemRouted", user)
    {
        this.Metadata.Add(new SingleMetadataItem("sourcePageId"){Value = sourcePageId});
        this.Metadata.Add(new SingleMetadataItem("targetPageId"){Value = targetPageId});
        // Queue ids are stored as text through Guid.ToString(), in the hyphenated 36-character
        // form, under the keys sourceId and targetId.
        this.Metadata.Add(new SingleMetadataItem("sourceId"){Value = sourceQueueId.ToString()});
        this.Metadata.Add(new SingleMetadataItem("targetId"){Value = targetQueueId.ToString()});
        this.Metadata.Add(new SingleMetadataItem("comments"){Value = targetComments});
    }
}
