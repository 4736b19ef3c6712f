/*
 * One stage of a processor run, with nullable times, a status and the stage's id, type and name
 * held in Details.
 */
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class ItemProcessorStage
    {
        public Guid Id { get; set; }
        public DateTimeOffset? Started { get; set; }
        public DateTimeOffset? Finished { get; set; }
        public ItemProcessorStageStatus Status { get; set; }
        public ItemProcessorStageDetails Details { get; set; }
    }
}
