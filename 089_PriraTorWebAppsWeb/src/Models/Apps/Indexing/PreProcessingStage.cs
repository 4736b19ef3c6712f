/*
 * View of one pre-processing stage. Id, Name and Status have internal setters, so only this
 * assembly can assign them, while Jobs can be set publicly.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Indexing.ReadModel.PreProcessing;

namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    public class PreProcessingStage
    {
        public Guid Id { get; internal set; }

        public string Name { get; internal set; }

        public StageStatus Status { get; internal set; }

        public IEnumerable<PreProcessingJob> Jobs { get; set; }
    }
}
