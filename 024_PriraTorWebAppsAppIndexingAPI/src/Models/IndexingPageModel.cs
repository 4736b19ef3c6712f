/*
 * An indexing page as returned to clients: id, name, its queues and the ids of its scan profiles.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;
using Newtonsoft.Json;
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class IndexingPageModel
    {
        public string Id { get; set; }
        /// <summary>
        /// When Queues is null the property is left out of the JSON entirely, so clients see no
        /// queues key rather than a null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public IndexingQueueModel[] Queues { get; set; }
        public string Name { get; set; }
        public Guid[] ScanProfiles { get; set; }
    }
}
