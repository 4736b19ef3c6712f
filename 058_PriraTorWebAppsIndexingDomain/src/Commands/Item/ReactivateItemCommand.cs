/*
 * Request with no response: item and user are set by the constructor, while QueueId and Notes stay
 * null unless assigned afterwards.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Item;

public class ReactivateItemCommand: IRequest
{
    public ReactivateItemCommand(Guid itemId , string userId)
    {
        ItemId = itemId;
        UserId = userId;
    }
    public Guid ItemId { get; }
    public Guid? QueueId { get; set; }
    public string UserId { get; }

    public IEnumerable<NoteCreator> Notes { get; set; }
}
