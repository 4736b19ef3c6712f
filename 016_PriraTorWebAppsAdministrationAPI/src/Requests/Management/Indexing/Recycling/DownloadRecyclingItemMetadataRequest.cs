/*
 * Immutable MediatR request carrying an item and a file identifier, answered with the same
 * response type the content download uses.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Recycling;

public class DownloadRecyclingItemMetadataRequest : IRequest<DownloadRecyclingItemResponse>
{
    public Guid ItemId { get; }
    public Guid FileId { get; }

    public DownloadRecyclingItemMetadataRequest(Guid itemId, Guid fileId)
    {
        ItemId = itemId;
        FileId = fileId;
    }
}
