/*
 * Records a finished pre-processor run: whether the item was indexed, an optional action id and an
 * optional queue to route to.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.PreProcessor.Events;

public class Succeeded : DomainEvent
{
    public Succeeded()
    {
    }

    /// <summary>
    /// All three arguments are optional, so leaving them out gives Indexed false and both ids null,
    /// the same as the parameterless constructor.
    /// </summary>
    public Succeeded(bool indexed  = false, Guid? actionId = default, Guid? routeQueueId = default)
    {
        Indexed = indexed;
        ActionId = actionId;
        RouteQueueId = routeQueueId;
    }
    
    public bool Indexed { get; set; }
    
    public Guid? ActionId { get; set; }
    
    public Guid? RouteQueueId { get; set; }
}
