/*
 * Records an item routed from a source queue to a target queue, with the user and their comments.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.Item.Events;

public class Routed : DomainEvent
{
    public Routed()
    {
    }

    public Guid SourceQueueId { get; set; }
    
    public Guid TargetQueueId { get; set; }
    
    public string UserId { get; set; }

    public string Comments { get; set; }

    /// <summary>
    /// ItemRoutedEvent records the same queue ids and comments in history, and adds page ids that
    /// this event does not carry.
    /// </summary>
    public Routed(Guid sourceQueueId, Guid targetQueueId, string userId, string comments)
    {
        SourceQueueId = sourceQueueId;
        TargetQueueId = targetQueueId;
        UserId = userId;
        Comments = comments;
    }
}
