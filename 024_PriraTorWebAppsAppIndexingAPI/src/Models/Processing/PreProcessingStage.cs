/*
 * A pre-processor stage as listed in summaries: stage id, name, status, jobs and a nullable
 * timestamp.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;

namespace PriraTor.WebApps.App.Indexing.API.Models.Processing
{
    public class PreProcessingStage
    {
        /// <summary>
        /// The internal setters mean only code in this assembly can assign the id, name and status.
        /// </summary>
        public Guid StageId { get; internal set; }
        public string Name { get; internal set; }
        public StageStatus Status { get; internal set; }
        public IEnumerable<PreProcessingJob> Jobs { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
     
    }
}
