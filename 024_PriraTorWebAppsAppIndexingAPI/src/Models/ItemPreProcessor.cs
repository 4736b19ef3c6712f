/*
 * One pre-processor run for an item, with nullable start and finish times, a status, its stages
 * and a link back to the parent item both as an object and as an id.
 */
using System;
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class ItemPreProcessor
    {
        public Guid Id { get; set; }
        public DateTimeOffset? Started { get; set; }
        public DateTimeOffset? Finished { get; set; }

        /// <summary>
        /// StringEnumConverter with camelCaseText set to true writes the status as a camel-case
        /// name, not a number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter), true)]
        public ItemPreProcessingStatus Status { get; set; }
        public ItemPreProcessorStage[] Stages { get; set; }
        public ItemDetail Parent { get; set; }
        public Guid? ParentId { get; set; }
    }
}
