/*
 * Records a pre-processor created for an item, with an optional parent job and an optional queue.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.PreProcessor.Events;

public class Created : DomainEvent
{
    /// <summary>
    /// The new modifier hides an inherited member of this name, so code reading it through a
    /// DomainEvent reference sees the base member, not this value.
    /// </summary>
    public new Guid PreProcessorId { get; set; }
    
    public Guid ItemId { get; set; }
    
    public Guid? ParentJobId { get; set; }

    public Guid? QueueId { get; set; }
    
    public Created()
    {
    }

    public Created(Guid preProcessorId, Guid itemId, Guid? parentJobId, Guid? queueId)
    {
        PreProcessorId = preProcessorId;
        ItemId = itemId;
        ParentJobId = parentJobId;
        QueueId = queueId;
    }
}
