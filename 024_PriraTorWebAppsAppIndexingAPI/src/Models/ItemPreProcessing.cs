/*
 * Wrapper for an item's pre-processor runs; Processors is null until assigned.
 */
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class ItemPreProcessing
    {
        public ItemPreProcessor[] Processors { get; set; }
    }
}
