/*
 * Carries a read-only item id to the handler that returns that item's processing details response.
 */
using System;
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class ItemProcessingDetailsRequest: IRequest<ItemProcessingDetailsResponse>
    {
        public ItemProcessingDetailsRequest(Guid itemId)
        {
            ItemId = itemId;
        }

        public Guid ItemId { get; }   
    }
}
