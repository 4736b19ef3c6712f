/*
 * Requests the queues an item can be routed to, given the item's id and an optional target page
 * id.
 */
using System;
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests {
    public class GetRouteQueues : IRequest<IndexingQueueModel[]> {
        public Guid ItemId { get; }
        public string PageId { get; }

        public GetRouteQueues(Guid itemId, string pageId) {
            ItemId = itemId;
            PageId = pageId;
        }
    }
}
