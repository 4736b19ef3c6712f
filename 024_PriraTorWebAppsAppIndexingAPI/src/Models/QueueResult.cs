/*
 * Search result for one queue: string id, type and name, with the matching items as full
 * ItemDetail objects.
 */
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;
using NJsonSchema.NewtonsoftJson.Converters;
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class QueueResult
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public string Name { get; set; }
        public ItemDetail[] Items { get; set; }
    }
}
