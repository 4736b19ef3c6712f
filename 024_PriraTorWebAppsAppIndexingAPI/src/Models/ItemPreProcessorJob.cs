/*
 * One job in a pre-processor stage, with an id, a status and nullable start and finish times.
 */
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class ItemPreProcessorJob
    {
        public Guid Id { get; set; }
        /// <summary>
        /// Despite the blank line, this attribute applies to Status, writing it as a camel-case
        /// name.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter), true)]

        public JobStatus Status { get; set; }
        public DateTimeOffset? Started { get; set; }
        public DateTimeOffset? Finished { get; set; }
    }
}
