/*
 * Immutable MediatR request naming a file whose content its handler copies into a temporary,
 * self-deleting read stream.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Recycling;

public class DownloadRecyclingItemRequest: IRequest<DownloadRecyclingItemResponse>
{
    public Guid ItemId { get; }
    public Guid FileId { get; }

    public DownloadRecyclingItemRequest(Guid itemId, Guid fileId)
    {
        ItemId = itemId;
        FileId = fileId;
    }
}
