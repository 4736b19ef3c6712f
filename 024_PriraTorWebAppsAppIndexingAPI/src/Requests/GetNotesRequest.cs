/*
 * Carries an item id and a query object to the MediatR handler that returns that item's notes as
 * an array.
 */
using System;
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class GetNotesRequest : IRequest<ItemNote[]>
    {
        public GetNotesRequest(Guid itemId, GetNotesRequestQuery query)
        {
            ItemId = itemId;
            Query = query;
        }

        public Guid ItemId { get; }

        public GetNotesRequestQuery Query { get; }
    }
}
