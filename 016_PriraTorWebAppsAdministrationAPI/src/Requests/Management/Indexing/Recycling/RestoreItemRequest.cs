/*
 * MediatR request carrying one item identifier and one file identifier, answered with a
 * RestoreItemResponse; both properties stay settable after construction.
 */
using PriraTor.WebApps.Administration.API.Models.Management.Indexing.Recycling;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Recycling;

public class RestoreItemRequest : IRequest<RestoreItemResponse>
{
    public Guid ItemId { get; set; }
    public Guid FileId { get; set; }

    public RestoreItemRequest(Guid itemId, Guid fileId)
    {
        ItemId = itemId;
        FileId = fileId;
    }
}
