/*
 * Processor settings listing condition checks, the combining operator as a string, and whether an
 * impossible condition fails the stage; Conditions is null until set.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;

public class ConditionPreProcessorStage : StageProcessor
{
    public ConditionCheck[] Conditions { get; set; }
    public string ConditionOperator { get; set; }
    public bool FailIfConditionImpossible { get; set; }
}
