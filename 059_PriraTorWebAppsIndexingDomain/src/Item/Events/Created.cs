/*
 * Carries the ids, uploading user, file name and size of an item created in a queue.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Indexing.Domain.Queue;

namespace PriraTor.WebApps.Indexing.Domain.Item.Events;

/// <summary>
/// This event is raised when an item is Created.
/// </summary>
public class Created : DomainEvent
{
    public Created()
    {
    }

    /// <summary>
    /// The item id comes first here but is assigned last. A size passed here always fills Size,
    /// which stays null only with the parameterless constructor.
    /// </summary>
    public Created(Guid itemId, Guid queueId, Guid fileId, string userId, string fileName, long size)
    {
        QueueId = queueId;
        FileId = fileId;
        UserId = userId;
        FileName = fileName;
        Size = size;
        ItemId = itemId;
    }

    public Guid QueueId { get; set; }
    
    public Guid FileId { get; set; }

    public string UserId { get; set; }

    public Guid ItemId { get; set; }

    public string FileName { get; set; }
    
    public long? Size { get; set; }
}
