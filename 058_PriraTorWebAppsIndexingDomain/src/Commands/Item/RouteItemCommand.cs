/*
 * Request with no response; item and target queue are required by the constructor, while UserId
 * and Comments may stay null.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Item;

public class RouteItemCommand: IRequest
{
    public Guid ItemId { get; }
    public Guid TargetQueue { get; }
    public string? UserId { get; set; }
    public string? Comments { get; set; }

    public RouteItemCommand(Guid itemId, Guid targetQueue)
    {
        ItemId = itemId;
        TargetQueue = targetQueue;
    }
}
