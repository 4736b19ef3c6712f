/*
 * Requests the indexing pages that the item with the given id may be routed to.
 */
using System;
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests {
    public class GetRoutePages : IRequest<IndexingPageModel[]> {
        public Guid ItemId { get; }

        public GetRoutePages(Guid itemId) {
            ItemId = itemId;
        }
    }
}
