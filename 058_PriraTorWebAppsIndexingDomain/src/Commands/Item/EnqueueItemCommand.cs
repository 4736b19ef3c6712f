/*
 * MediatR request with no response that carries a single item id.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Item;

public class EnqueueItemCommand: IRequest
{
    public Guid ItemId { get; }

    public EnqueueItemCommand(Guid itemId)
    {
        ItemId = itemId;
    }
}
