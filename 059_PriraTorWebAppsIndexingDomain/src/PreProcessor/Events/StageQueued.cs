/*
 * Records a pre-processor stage being queued. It names only the stage and has no job id.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.PreProcessor.Events;

public class StageQueued : DomainEvent
{
    public Guid StageId { get; set; }
    
    public StageQueued()
    {
    }
    
    public StageQueued(Guid stageId )
    {
        StageId = stageId;
    }
}
