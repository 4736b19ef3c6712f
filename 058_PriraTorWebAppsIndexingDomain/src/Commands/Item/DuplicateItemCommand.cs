using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Item;

/// <summary>
/// Copies an item into a target queue; returns the new id. The userId argument is not stored.
/// </summary>
public class DuplicateItemCommand: IRequest<Guid>
{
    public Guid SourceId { get; }
    public Guid TargetQueue { get; }

    public DuplicateItemCommand(Guid sourceId, Guid targetQueue, string userId)
    {
        SourceId = sourceId;
        TargetQueue = targetQueue;
    }

    /// <summary>
    /// The duplicate-item stages' (056) form: a copy made by the system, with no user.
    /// </summary>
    public DuplicateItemCommand(Guid sourceId, Guid targetQueue) : this(sourceId, targetQueue, null)
    {
    }
}
