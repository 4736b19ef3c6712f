/*
 * Asks a handler to split an item at a page number into a new document with the given name,
 * optionally copying metadata, and passes the posted form collection along.
 */
using System;
using PriraTor.WebApps.App.Indexing.API.Models;
using Microsoft.AspNetCore.Http;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class SplitDocumentRequest : IRequest<SplitDocumentResponse>
    {
        public SplitDocumentRequest(int pageNumber,
            string newDocumentName,
            bool copyMetadata,
            Guid itemId,
            IFormCollection formCollection,
            string filter = null)
        {
            PageNumber = pageNumber;
            NewDocumentName = newDocumentName;
            CopyMetadata = copyMetadata;
            ItemId = itemId;
            Collection = formCollection;
            // Filter defaults to null when omitted; item id and form collection are fixed, while
            // the other values stay settable.
            Filter = filter;
        }

        public int PageNumber { get; set; }

        public string NewDocumentName { get; set; }

        public bool CopyMetadata { get; set; }

        public Guid ItemId { get; }

        public IFormCollection Collection { get; }

        public string Filter { get; set; }
    }
}
