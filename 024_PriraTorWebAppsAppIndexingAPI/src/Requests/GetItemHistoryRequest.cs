/*
 * MediatR request for an item's history, keyed by an item id fixed at construction, and answered
 * with a GetItemHistoryResponse.
 */
using System;
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class GetItemHistoryRequest : IRequest<GetItemHistoryResponse>
    {
        public GetItemHistoryRequest(Guid itemId)
        {
            ItemId = itemId;
        }

        public Guid ItemId { get; }
    }
}
