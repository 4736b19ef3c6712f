/*
 * Marks the end of a condition block, tied to its opening stage by the ConditionStageId Guid.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

public class ConditionEndProcessor : StageProcessor
{
    public const string ProcessorId = "condition-end";

    public override string Id => ProcessorId;
        
    public Guid ConditionStageId { get; set; }
}
