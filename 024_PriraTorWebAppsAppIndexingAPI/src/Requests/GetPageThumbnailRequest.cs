/*
 * Requests a thumbnail of one page of an item as a temporary-file action result; item id and page
 * number are fixed at construction.
 */
using PriraTor.WebApps.Seedwork.API.ActionResults;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class GetPageThumbnailRequest : IRequest<TempFileActionResult>
    {
        public GetPageThumbnailRequest(string itemId, int pageNumber)
        {
            ItemId = itemId;
            PageNumber = pageNumber;
        }

        public string ItemId { get; }

        public int PageNumber { get; }

        /// <summary>
        /// Not set by the constructor, so it stays null unless a caller assigns it.
        /// </summary>
        public string Size { get; set; }
    }
}
