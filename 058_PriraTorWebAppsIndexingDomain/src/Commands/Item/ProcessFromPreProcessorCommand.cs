/*
 * MediatR request with no response pairing an item id with an action id, both fixed at
 * construction.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Item;

public class ProcessFromPreProcessorCommand: IRequest
{
    public Guid ItemId { get; }
    public Guid ActionId { get; }

    public ProcessFromPreProcessorCommand(Guid itemId, Guid actionId)
    {
        ItemId = itemId;
        ActionId = actionId;
    }
}
