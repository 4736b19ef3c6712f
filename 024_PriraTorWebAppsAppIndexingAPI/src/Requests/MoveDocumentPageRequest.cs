/*
 * Asks a handler to move one page of an item from a source page number to a target page number;
 * the response reports an item id and a page number.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class MoveDocumentPageRequest : IRequest<MoveDocumentPageResponse>
    {
        public MoveDocumentPageRequest(Guid itemId, int pageSource, int pageTarget)
        {
            ItemId = itemId;
            PageSource = pageSource;
            PageTarget = pageTarget;
        }

        public Guid ItemId { get; }

        public int PageSource { get; }

        public int PageTarget { get; }
    }

    public class MoveDocumentPageResponse
    {
        public Guid ItemId { get; set; }

        public int PageNumber { get; set; }
    }
}
