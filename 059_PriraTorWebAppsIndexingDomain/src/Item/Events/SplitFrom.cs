/*
 * Records an item split from a source item, with the queue and file it gets and the user who split
 * it.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.Item.Events;

public class SplitFrom : DomainEvent
{
    public Guid ItemId { get; set; }

    public Guid SourceId { get; set; }

    public Guid QueueId { get; set; }

    public Guid FileId { get; set; }

    public string UserId { get; set; }

    public SplitFrom()
    {
    }

    /// <summary>
    /// Arguments come in a fixed order: item, source, queue, file, then user. The four Guids can be
    /// swapped without a compile error.
    /// </summary>
    public SplitFrom(Guid itemId, Guid sourceId, Guid queueId, Guid fileId, string userId)
    {
        ItemId = itemId;
        SourceId = sourceId;
        QueueId = queueId;
        FileId = fileId;
        UserId = userId;
    }
}
