/*
 * A pre-processor as shown in summaries: id, name, status, nullable times, the item it works on
 * and its stages.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.App.Indexing.API.Models.Processing
{
    public class PreProcessor
    {
        public Guid Id { get; set; }
        public PreProcessingItem Item { get; set; }
        public ItemPreProcessingStatus Status { get; set; }
        public string Name { get; set; }
        public IEnumerable<PreProcessingStage> Stages { get; set; }
        public DateTimeOffset? Finished { get; set; }
        public DateTimeOffset? Started { get; set; }
    }
}
