/*
 * One processor run of an action on an item: nullable times, stages, status, a summary of the
 * item, and flags for whether it runs pre-processors and whether they have completed.
 */
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class ItemProcessor
    {
        public Guid Id { get; set; }
        public Guid ActionId { get; set; }
        public DateTimeOffset? Started { get; set; }
        public DateTimeOffset? Finished { get; set; }
        public ItemProcessorStage[] Stages { get; set; }
        public ItemProcessorStatus Status { get; set; }
        public ItemSummary Item { get; set; } 
        public bool RunsPreProcessors { get; set; }
        public bool PreProcessorComplete { get; set; } 
    }
}
