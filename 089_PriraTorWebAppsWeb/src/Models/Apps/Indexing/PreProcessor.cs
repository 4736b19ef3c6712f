/*
 * View of a pre-processor: its item, status, name and stages. Started and Finished are nullable,
 * so either may be absent.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Indexing.ReadModel.PreProcessing;

namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    public class PreProcessor
    {
        public Guid Id { get; set; }
        public PreProcessingItem Item { get; set; }
        public Status Status { get; set; }
        public string Name { get; set; }
        public IEnumerable<PreProcessingStage> Stages { get; set; }
        public DateTimeOffset? Finished { get; set; }
        public DateTimeOffset? Started { get; set; }
    }
}
