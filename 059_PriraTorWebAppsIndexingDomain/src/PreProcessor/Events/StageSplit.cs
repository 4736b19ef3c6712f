/*
 * Records a pre-processor stage split, with the job id, the stage id and an optional next stage
 * id.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.PreProcessor.Events;

public class StageSplit : DomainEvent
{
    public StageSplit()
    {
    }

    /// <summary>
    /// The job id comes before the stage id here, the reverse of StageFailed and StageSucceeded. If
    /// nextStageId is left out, it is null.
    /// </summary>
    public StageSplit(Guid jobId, Guid stageId, Guid? nextStageId = default)
    {
        JobId = jobId;
        StageId = stageId;
        NextStageId = nextStageId;
    }

    public Guid JobId { get; set; }
    
    public Guid StageId { get; set; }
    
    public Guid? NextStageId { get; set; }
}
