/*
 * MediatR command with no return value to merge items; the item id and payload are set only
 * through the constructor and cannot be changed afterwards.
 */
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Models;

public class MergeItems : IRequest
{ 
    public Guid ItemId { get; }
    public MergeItemsPayload Payload { get; } 
    public MergeItems(Guid itemId, MergeItemsPayload payload)
    {
        ItemId = itemId;
        Payload = payload;
    }
}
