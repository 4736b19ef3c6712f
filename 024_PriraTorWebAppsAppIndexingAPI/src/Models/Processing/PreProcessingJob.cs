/*
 * A pre-processing job's id and status, with CanRetry true unless set false.
 */
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models.Processing
{
    public class PreProcessingJob
    {
        public Guid Id { get; set; }
        public JobStatus Status { get; set; }
        public bool CanRetry { get; set; } = true;
    }
}
