/*
 * History event recording that an item was reactivated, attributed to the message's user, with its
 * metadata replaced by only the queue id and the given page id.
 */
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.Indexing.History;

public class ItemReactivatedEvent : HistoryEvent
{
    public ItemReactivatedEvent(Reactivated contextMessage, string pageId) : base("ItemReactivated", contextMessage.UserId)
    {
        QueueId = contextMessage.QueueId;

        Metadata = new MetadataCollection
        {
            new SingleMetadataItem("queueId", QueueId.ToString()),
            new SingleMetadataItem("pageId", pageId)
        };
    }

    private Guid QueueId { get; }
}
