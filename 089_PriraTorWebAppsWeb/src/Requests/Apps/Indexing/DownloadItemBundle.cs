/*
 * MediatR request returning an item's file packed as an indexed bundle download.
 */
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Indexing
{
    public class DownloadItemBundle : IRequest<DownloadItemResponse>
    {
        public DownloadItemBundle(Guid itemId)
        {
            ItemId = itemId;
        }

        public Guid ItemId { get; }
    }
}
