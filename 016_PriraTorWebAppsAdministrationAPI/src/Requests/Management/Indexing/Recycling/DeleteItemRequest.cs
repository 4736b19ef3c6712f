/*
 * Carries the item and file identifiers of a recycled item to delete; sending it through MediatR
 * yields a DeleteItemResponse.
 */
using PriraTor.WebApps.Administration.API.Models.Management.Indexing.Recycling;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Recycling;

public class DeleteItemRequest : IRequest<DeleteItemResponse>
{
    public Guid ItemId { get; set; }
    public Guid FileId { get; set; }

    public DeleteItemRequest(Guid itemId, Guid fileId)
    {
        ItemId = itemId;
        FileId = fileId;
    }
}
