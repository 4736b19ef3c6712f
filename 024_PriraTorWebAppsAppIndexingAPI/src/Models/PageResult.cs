/*
 * Search result for one page: its id, name and the per-queue results found on it.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;
using NJsonSchema.NewtonsoftJson.Converters;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class PageResult
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public QueueResult[] Queues { get; set; }
    }
}
