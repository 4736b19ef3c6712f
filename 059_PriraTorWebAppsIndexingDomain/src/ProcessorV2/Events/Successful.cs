/*
 * Records that a V2 processor finished successfully, with whether it indexed the item and an
 * optional action id, which default to false and null.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events;

public class Successful : DomainEvent
{
    public Successful()
    {
    }
    
    public Successful(bool indexed = false, Guid? actionId = default)
    {
        Indexed = indexed;
        ActionId = actionId;
    }
    
    public bool Indexed { get; set; }
    
    public Guid? ActionId { get; set; }
}
