/*
 * One processor run in a processing summary: id, name, nullable times, the item, the action it
 * runs, its stages and its status.
 */
using System;
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;

namespace PriraTor.WebApps.App.Indexing.API.Models.Processing
{
    public class ProcessingSummaryItemModel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public DateTimeOffset? Started { get; set; } 
        public DateTimeOffset? Finished { get; set; }
 
        /// <summary>
        /// Reuses the pre-processing item shape of id, status and queue.
        /// </summary>
        public PreProcessingItem Item { get; set; }
        public ProcessingSummaryActionModel Action { get; set; }
        public ProcessingSummaryItemStageModel[] Stages { get; set; }
        public ItemProcessingStatus Status { get; set; }
    }
}
