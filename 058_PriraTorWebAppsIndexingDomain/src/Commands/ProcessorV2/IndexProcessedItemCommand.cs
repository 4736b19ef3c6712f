/*
 * MediatR request with no response carrying an action id, an item id and a user id, which is null
 * when the caller omits it.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;

public class IndexProcessedItemCommand: IRequest
{
    public Guid ActionId { get; }
    public Guid ItemId { get; }
    public string UserId { get; }

    public IndexProcessedItemCommand(Guid actionId, Guid itemId, string? userId = null)
    {
        ActionId = actionId;
        ItemId = itemId;
        UserId = userId;
    }
}
