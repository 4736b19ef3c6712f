/*
 * Records a user reactivating an item into the given queue. The parameterless form leaves QueueId
 * Guid.Empty and UserId null.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.Item.Events;

public class Reactivated : DomainEvent
{
    public Reactivated()
    {
    }

    public Reactivated(string userId, Guid queueId)
    {
        UserId = userId;
        QueueId = queueId;
    }

    public Guid QueueId { get; set; }
    public string UserId { get; set; }
}
