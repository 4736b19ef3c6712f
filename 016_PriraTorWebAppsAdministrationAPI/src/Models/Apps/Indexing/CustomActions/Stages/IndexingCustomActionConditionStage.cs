/*
 * Settings for the "condition" stage: a nullable array of checks, each an input, operator and
 * target string, plus a combining operator string and a FailIfConditionImpossible flag that
 * defaults to false.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

public class ConditionStageCheckModel
{
    public string? Input { get; set; }
    public string? Operator { get; set; }
    public string? Target { get; set; }
}

public class IndexingCustomActionConditionStage : IndexingCustomActionStage
{
    public ConditionStageCheckModel[]? Conditions { get; set; }
    public string? ConditionOperator { get; set; }
    public bool FailIfConditionImpossible { get; set; }
}
