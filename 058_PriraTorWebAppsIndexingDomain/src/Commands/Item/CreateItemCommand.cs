using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Item;

/// <summary>
/// Creates an item in a queue from a stored file. CorrelationId and Notes are optional and may stay
/// null.
/// </summary>
public class CreateItemCommand: IRequest<Guid>
{
    public CreateItemCommand(string userId, Guid queueId, Guid fileId, string fileName, long size)
    {
        UserId = userId;
        QueueId = queueId;
        FileId = fileId;
        FileName = fileName;
        Size = size;
    }

    /// <summary>The queue scanner's (056) form: an item for a stored file, with no name or size given.</summary>
    public CreateItemCommand(string userId, Guid queueId, Guid fileId) : this(userId, queueId, fileId, null, 0)
    {
    }

    public string UserId { get; }
    public Guid QueueId { get; }
    public Guid FileId { get; }
    public string FileName { get; }
    public long Size { get; }
    public Guid? CorrelationId { get; set; }
    public IEnumerable<NoteCreator> Notes { get; set; }
}
