/*
 * Records that a V2 stage failed, naming the stage and the job, given stage first. Both ids are
 * required here.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events;

public class StageFailed : DomainEvent
{
    public StageFailed()
    {
    }
    
    public StageFailed(Guid stageId, Guid jobId)
    {
        StageId = stageId;
        JobId = jobId;
    }
    
    public Guid StageId { get; set; }
    public Guid JobId { get; set; }
}
