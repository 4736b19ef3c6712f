/*
 * Stage settings holding an array of checks joined by ConditionOperator, plus a flag for the case
 * where a condition cannot be evaluated.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

public class ConditionProcessor : StageProcessor
{
    public const string ProcessorId = "condition";

    public override string Id => ProcessorId;

    public ConditionStageCheckModel[] Conditions { get; set; }
    public string ConditionOperator { get; set; }
    public bool FailIfConditionImpossible { get; set; }
}
