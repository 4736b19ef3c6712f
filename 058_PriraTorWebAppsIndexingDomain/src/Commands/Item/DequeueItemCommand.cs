/*
 * MediatR request with no response, carrying only the id of an item.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Item;

public class DequeueItemCommand: IRequest
{
    public Guid ItemId { get; }

    public DequeueItemCommand(Guid itemId)
    {
        ItemId = itemId;
    }
}
