/*
 * Pre-processing settings with an optional action id, a fail-on-validation flag and an optional
 * minimum confidence, where null means unset.
 */
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing
{
    public class AutoProcessPreProcessorStage : StageProcessor
    {
        public Guid? ActionId { get; set; }

        public bool FailOnValidationIssue { get; set; }

        public decimal? MinimumConfidenceLevel { get; set; }
    }
}
