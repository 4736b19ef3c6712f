/*
 * One job within a processor stage, with nullable times and a JobStatus; unlike
 * ItemPreProcessorJob, its status carries no converter attribute.
 */
using System;
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class ItemProcessorJob
    {
        public Guid Id { get; set; }
        public DateTimeOffset? Started { get; set; }
        public DateTimeOffset? Finished { get; set; }
        public JobStatus Status { get; set; } 
    }
}
