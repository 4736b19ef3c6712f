/*
 * Requests an item's thumbnail as a temporary-file result; the item id is fixed, while Size is
 * optional and assigned afterward.
 */
using PriraTor.WebApps.Seedwork.API.ActionResults;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class GetThumbnailRequest : IRequest<TempFileActionResult>
    {
        public GetThumbnailRequest(string itemId)
        {
            ItemId = itemId;
        }

        public string ItemId { get; }

        public string Size { get; set; }
    }
}
