/*
 * MediatR request with no response value; its only data is the item id.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Item;

public class IssueNewItemAddedNotificationCommand: IRequest
{
    public Guid ItemId { get; }

    public IssueNewItemAddedNotificationCommand(Guid itemId)
    {
        ItemId = itemId;
    }
}
