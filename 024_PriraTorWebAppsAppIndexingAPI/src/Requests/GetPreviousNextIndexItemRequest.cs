/*
 * Asks a handler for the neighbouring item id of an item within a queue, in the direction chosen
 * by IsNext and under an optional filter string; the answer comes back wrapped in the response
 * class below, whose id is nullable.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class GetPreviousNextIndexItemRequest : IRequest<GetPreviousNextIndexItemResponse>
    {
        public GetPreviousNextIndexItemRequest(Guid itemId, Guid queueId, bool isNext, string filter)
        {
            ItemId = itemId;
            QueueId = queueId;
            IsNext = isNext;
            Filter = filter;
        }

        public Guid ItemId { get; set; }
        public Guid QueueId { get; set; }
        public bool IsNext { get; set; }
        public string Filter { get; set; }
    }

    public class GetPreviousNextIndexItemResponse
    {
        public Guid? NextItemId { get; set; }
    }
}
