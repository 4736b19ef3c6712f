/*
 * Settings for the "condition-end" stage; ConditionStageId is a non-nullable Guid, unlike the base
 * Id.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

public class IndexingCustomActionConditionEndStage : IndexingCustomActionStage
{
    public Guid ConditionStageId { get; set; }
}
