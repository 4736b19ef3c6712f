/*
 * Builds a history event of kind "OutputToIndexingPage" for the given user, storing both page ids
 * and both queue ids as single-valued metadata items.
 */
using System;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.Indexing.Domain.History
{
    public class ItemOutputToIndexingEvent : HistoryEvent
    {
        public ItemOutputToIndexingEvent(string sourcePageId, string targetPageId, Guid sourceQueueId, Guid targetQueueId, string user) : 
            base("OutputToIndexingPage", user)
        {
            Metadata.Add(new SingleMetadataItem("sourcePageId") { Value = sourcePageId });
            Metadata.Add(new SingleMetadataItem("targetPageId") { Value = targetPageId });
            // Queue Guids are stored as default-format strings under the shorter keys "sourceId"
            // and "targetId".
            Metadata.Add(new SingleMetadataItem("sourceId") { Value = sourceQueueId.ToString() });
            Metadata.Add(new SingleMetadataItem("targetId") { Value = targetQueueId.ToString() });
        }
    }
}
