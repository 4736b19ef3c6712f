/*
 * Processor settings naming an action by nullable ActionId, whether validation issues fail the
 * stage, and an optional minimum confidence level.
 */
using System;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;

public class AutoProcessPreProcessorStage : StageProcessor
{
    public Guid? ActionId { get; set; }
    public bool FailOnValidationIssue { get; set; }
    public decimal? MinimumConfidenceLevel { get; set; }
}
