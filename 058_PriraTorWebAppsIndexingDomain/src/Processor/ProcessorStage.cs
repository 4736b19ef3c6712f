/*
 * Holds one Processor stage's id, its status, which starts as Running, and its recorded result.
 */
namespace PriraTor.WebApps.Indexing.Domain.Processor;

public class ProcessorStage(Guid id)
{
    public StageStatus Status { get; set; } = StageStatus.Running;

    public Guid Id { get; set; } = id;

    public ProcessorStageResult? Result {get;set;}
}

class Stage
{
}
