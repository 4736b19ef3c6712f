/*
 * One stage of a pre-processor run: nullable times, the configured stage id, a status, its jobs
 * and any child items linked to it.
 */
using System;
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class ItemPreProcessorStage
    {
        public Guid Id { get; set; }
        public DateTimeOffset? Started { get; set; }
        public DateTimeOffset? Finished { get; set; }
        public Guid StageId { get; set; }

        /// <summary>
        /// Status is written as a camel-case string name.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter), true)]
        public StageStatus Status { get; set; }
        public ItemPreProcessorJob[] Jobs { get; set; }

        public ItemDetail[] Children { get; set; }
    }
}
