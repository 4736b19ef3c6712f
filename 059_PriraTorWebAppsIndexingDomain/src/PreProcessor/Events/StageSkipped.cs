/*
 * Records that a pre-processor stage was skipped, naming the stage and the job, given stage first.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.PreProcessor.Events;

public class StageSkipped : DomainEvent
{
    public Guid StageId { get; set; }
    public Guid JobId { get; set; }

    public StageSkipped(Guid stageId, Guid jobId)
    {
        StageId = stageId;
        JobId = jobId;
    }
    
    public StageSkipped()
    {
    }
}
