/*
 * Where an upload goes, given by any of stage, queue, page, queue type or item ids, each of which
 * may be left null.
 */
using Newtonsoft.Json;
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class UploadTarget
    {
        /// <summary>
        /// Each property is left out of the JSON when null, so only the ids that are set are sent.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Guid? StageId { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Guid? QueueId { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string PageId { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Guid? QueueTypeId { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Guid? ItemId { get; set; }
    }
}
