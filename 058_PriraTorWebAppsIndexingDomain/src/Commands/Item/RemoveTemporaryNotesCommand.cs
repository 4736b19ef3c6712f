/*
 * Request with no response carrying an item id and a user id, both read-only after construction.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Item;


public class RemoveTemporaryNotesCommand: IRequest
{
    public RemoveTemporaryNotesCommand(Guid itemId, string userId)
    {
        ItemId = itemId;
        UserId = userId;
    }
    public Guid ItemId { get; }
    public string UserId { get; }
}
