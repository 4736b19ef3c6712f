/*
 * Batch form taking an array of item identifiers and no file identifiers, answered with the same
 * RestoreItemResponse type.
 */
using PriraTor.WebApps.Administration.API.Models.Management.Indexing.Recycling;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Recycling;

public class RestoreItemsRequest : IRequest<RestoreItemResponse>
{
    public Guid[] ItemIds { get; set; }

    public RestoreItemsRequest(Guid[] itemIds)
    {
        ItemIds = itemIds;
    }
}
