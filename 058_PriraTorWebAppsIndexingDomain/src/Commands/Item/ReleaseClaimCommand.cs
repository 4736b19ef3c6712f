/*
 * MediatR request with no response value, carrying only one item id.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Item;

public class ReleaseClaimCommand: IRequest
{
    public Guid ItemId { get; }

    public ReleaseClaimCommand(Guid itemId)
    {
        ItemId = itemId;
    }
}
