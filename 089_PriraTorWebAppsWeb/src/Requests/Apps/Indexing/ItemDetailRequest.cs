/*
 * MediatR query for an item's DetailModel, carrying optional source and item queue ids, a PDF
 * viewer page number and a filter string.
 */
using PriraTor.WebApps.Web.Models.Apps.Indexing;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Indexing
{
    public class ItemDetailRequest : IRequest<DetailModel?>
    {
        public ItemDetailRequest(Guid itemId)
        {
            ItemId = itemId;
        }

        public Guid ItemId { get; }

        public Guid? SourceQueueId { get; set; }

        public Guid? ItemQueueId { get; set; }

        public int PdfViewerPageNumber { get; set; }

        public string? Filter { get; set; }
    }
}
