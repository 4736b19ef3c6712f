/*
 * MediatR request with no response carrying an action id and an item id, both read-only.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;

public class EnqueueProcessedItemCommand : IRequest
{
    public Guid ActionId { get; }
    public Guid ItemId { get; }

    public EnqueueProcessedItemCommand(Guid actionId, Guid itemId)
    {
        ActionId = actionId;
        ItemId = itemId;
    }
}
