/*
 * Response holding an item id and a single page number.
 */
using System;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class DeleteDocumentPageResponse
    {
        public Guid ItemId { get; set; }
        public int PageNumber { get; set; }
    }
}
