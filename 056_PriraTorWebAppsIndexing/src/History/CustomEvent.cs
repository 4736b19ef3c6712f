/*
 * Records a history event of a caller-chosen type for a user, optionally with comments.
 */
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.Indexing.History
{
    internal class CustomEvent : HistoryEvent
    {
        public CustomEvent(string EventType, string userId, string? comments = null)
            : base(EventType, userId)
        {
            // A null leaves the metadata without a comments entry.
            if (comments != null)
            {
                Metadata.Add(new SingleMetadataItem("comments", comments));
            }
        }
    }
}
