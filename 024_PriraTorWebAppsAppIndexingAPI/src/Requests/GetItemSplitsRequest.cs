/*
 * Carries one item id to the MediatR handler that answers with that item's split model.
 */
using System;
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class GetItemSplitsRequest : IRequest<ItemSplitModel>
    {
        public GetItemSplitsRequest(Guid itemId)
        {
            ItemId = itemId;
        }

        public Guid ItemId { get; }
    }
}
