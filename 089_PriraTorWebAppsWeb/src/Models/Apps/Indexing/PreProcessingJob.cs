/*
 * View of a pre-processing job: its id and job status. CanRetry starts true unless whoever builds
 * the job sets it otherwise.
 */
using System;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Enums;

namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    public class PreProcessingJob
    {
        public Guid Id { get; set; }
        
        public JobStatus Status { get; set; }

        public bool CanRetry { get; set; } = true;
    }
}
