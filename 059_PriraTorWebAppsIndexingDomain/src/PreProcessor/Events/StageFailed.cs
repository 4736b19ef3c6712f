/*
 * Records that a pre-processor stage failed, naming the stage and the job. The constructor takes
 * the stage id first, then the job id.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.PreProcessor.Events;

public class StageFailed : DomainEvent
{
    public Guid StageId { get; set; }
    public Guid JobId { get; set; }
    
    public StageFailed()
    {
    }
    
    public StageFailed(Guid stageId, Guid jobId)
    {
        StageId = stageId;
        JobId = jobId;
    }
}
