/*
 * Records a router created for an item and a target, with the user. All four properties are
 * read-only and are set once, in the only constructor.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.ItemRouter.Events;

public class Created : DomainEvent
{
    public Guid RouterId { get; }

    public Guid ItemId { get; }
    
    public Guid TargetId { get; }
    
    public string UserId { get; }

    public Created(Guid routerId,  Guid itemId, Guid targetId, string userId)
    {
        RouterId = routerId;
        ItemId = itemId;
        TargetId = targetId;
        UserId = userId;
    }
}
