/*
 * Builds an AddedToIndexingQueue history event from a Created item event, keeping its user and
 * adding the queue and page ids as metadata.
 */
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using NodaTime.Extensions;

namespace PriraTor.WebApps.Indexing.History
{
    internal class AddedToQueue : HistoryEvent
    {
        public AddedToQueue(Created e, string pageId)
            : base("AddedToIndexingQueue", e.UserId)
        {
            // Takes the time from the Created event rather than from the clock.
            Timestamp = e.Timestamp.ToInstant();

            Metadata.Add( new SingleMetadataItem("queueId", e.QueueId.ToString()) );
            Metadata.Add(new SingleMetadataItem("pageId", pageId));
        }
    }
}
