/*
 * MediatR request with no response naming a target item id and the source item ids, held as the
 * same sequence object passed in.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Item;

public class MergeItemCommand: IRequest
{
    public Guid TargetId { get; }
    public IEnumerable<Guid> Sources { get; }

    public MergeItemCommand(Guid targetId, IEnumerable<Guid> sources)
    {
        TargetId = targetId;
        Sources = sources;
    }
}
