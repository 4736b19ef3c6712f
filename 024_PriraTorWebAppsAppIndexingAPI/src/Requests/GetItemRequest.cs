/*
 * MediatR request for an item's ItemDetail by id. Its history and metadata include flags stay null
 * unless set, and AllowIndexed defaults to false.
 */
using System;
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class GetItemRequest : IRequest<ItemDetail>
    {
        public Guid ItemId { get; }

        public bool? IncludeHistory { get; set; }
        public bool? IncludeMetadata { get; set; }

        public bool AllowIndexed { get; set; } = false;

        public GetItemRequest(Guid itemId)
        {
            ItemId = itemId;
        }
    }
}
