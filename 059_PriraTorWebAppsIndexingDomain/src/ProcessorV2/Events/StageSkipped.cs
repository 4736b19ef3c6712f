/*
 * Records that a V2 stage was skipped, with the stage id, an optional job id and an optional next
 * stage id.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events;

public class StageSkipped : DomainEvent
{
    public StageSkipped()
    {
    }
    
    /// <summary>
    /// Only the stage id is required. The job id and next stage id default to null.
    /// </summary>
    public StageSkipped(Guid stageId,  Guid? jobId = default, Guid? nextStage = default)
    {
        StageId = stageId;
        JobId = jobId;
        NextStage = nextStage;
    }
    
    public Guid StageId { get; set; }
    
    public Guid? JobId { get; set; }
    public Guid? NextStage { get; set; }
}
