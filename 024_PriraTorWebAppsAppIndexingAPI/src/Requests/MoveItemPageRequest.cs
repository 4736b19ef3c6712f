/*
 * Asks a handler to move an item's page from one page number to another; the request returns no
 * value and its properties stay settable.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class MoveItemPageRequest : IRequest
    {
        public MoveItemPageRequest(Guid itemId, int sourcePageNumber, int targetPageNumber)
        {
            ItemId = itemId;
            SourcePageNumber = sourcePageNumber;
            TargetPageNumber = targetPageNumber;
        }

        public Guid ItemId { get; set; }

        public int SourcePageNumber { get; set; }

        public int TargetPageNumber { get; set; }
    }
}
