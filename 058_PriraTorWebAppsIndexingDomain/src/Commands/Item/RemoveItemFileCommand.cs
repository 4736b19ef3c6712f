/*
 * Request with no response whose sole data is an item id.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Item;

public class RemoveItemFileCommand: IRequest
{
    public Guid ItemId { get; }

    public RemoveItemFileCommand( Guid itemId)
    {
        ItemId = itemId;
    }
}
