/*
 * Records a processor created for an item, together with the ProcessPayload it is to run with.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Indexing.Domain.Processor.Events;

public class Created : DomainEvent
{
    /// <summary>
    /// The new modifier hides an inherited member of this name, so reading it through a DomainEvent
    /// reference gives the base member, not this value.
    /// </summary>
    public new Guid ProcessorId { get; set; }
    
    public Guid ItemId { get; set; }
    
    public ProcessPayload Payload { get; set; }

    public Created()
    {
    }
    
    public Created(Guid processorId, Guid itemId, ProcessPayload payload)
    {
        ProcessorId = processorId;
        ItemId = itemId;
        Payload = payload;
    }
}
