/*
 * Carries an item id to the handler that returns details of that item's failed action.
 */
using System;
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class ItemFailedActionDetailsRequest : IRequest<ItemFailedActionModel>
    {
        public ItemFailedActionDetailsRequest(Guid itemId)
        {
            ItemId = itemId;
        }

        public Guid ItemId { get; set; }
    }
}
