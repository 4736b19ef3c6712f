/*
 * Request with no response value, holding one read-only item id.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Item;

public class IndexItemCommand: IRequest
{
    public Guid ItemId { get; }
    public IndexItemCommand(Guid itemId)
    {
        ItemId = itemId;
    }
}
