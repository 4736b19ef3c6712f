/*
 * MediatR request returning one item's stored file as a DownloadItemResponse.
 */
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Indexing
{
    public class DownloadItem : IRequest<DownloadItemResponse>
    {
        public DownloadItem(Guid itemId)
        {
            ItemId = itemId;
        }

        public Guid ItemId { get; }
    }
}
