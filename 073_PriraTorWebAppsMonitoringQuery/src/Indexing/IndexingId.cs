/*
 * Identifies an indexing item by queue type, queue and item ids; Json.NET leaves null ids out of
 * the serialized JSON.
 */
using Newtonsoft.Json;

namespace PriraTor.WebApps.Monitoring.Query.Indexing
{
    internal class IndexingId
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string QueueTypeId { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string QueueId { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string ItemId { get; set; }
    }
}
