/*
 * Records a V2 processor starting for an item in a queue, with the action id, the user and the
 * ProcessorV2Payload that drives it.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events;

public class Started : DomainEvent
{
    /// <summary>
    /// Arguments come in this order: processor, action, item, payload, user, queue. The four Guid
    /// parameters can be swapped without a compile error.
    /// </summary>
    public Started(Guid processorId, Guid actionId, Guid itemId, ProcessorV2Payload payload, string userId, Guid queueId)
    {
        ProcessorId = processorId;
        ActionId = actionId;
        ItemId = itemId;
        Payload = payload;
        UserId = userId;
        QueueId = queueId;
    }

    public Started()
    {
    }
    
    /// <summary>
    /// The new modifier hides an inherited member of this name, so code using a DomainEvent
    /// reference reads the base member instead.
    /// </summary>
    public new Guid ProcessorId { get; set; }
    
    public ProcessorV2Payload Payload { get; set; }
    
    public Guid ItemId { get; set; }
    
    public Guid ActionId { get; set; }
    
    public string UserId { get; set; }
    
    public Guid QueueId { get; set; }
}
