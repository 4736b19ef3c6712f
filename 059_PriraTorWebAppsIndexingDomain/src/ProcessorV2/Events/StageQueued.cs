/*
 * Records a V2 stage being queued, with its Order as an int. The empty constructor leaves Order at
 * 0.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events;

public class StageQueued : DomainEvent
{
    public StageQueued()
    {
    }
    
    public StageQueued(Guid stageId, int order)
    {
        StageId = stageId;
        Order = order;
    }
    public Guid StageId { get; set; }
        
    public int Order { get; set; }
}
