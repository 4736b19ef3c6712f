/*
 * MediatR request for an item's ItemModel, identified by an id that is set once in the
 * constructor.
 */
using System;
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class GetItemDetail : IRequest<ItemModel>
    {
        public GetItemDetail(Guid itemId)
        {
            ItemId = itemId;
        }
        public Guid ItemId { get; }

    }
}
