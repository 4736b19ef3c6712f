/*
 * Immutable MediatR request for the items of one queue. It pairs the queue id with the caller's
 * parameters and is answered with a GetItemsInQueueResponse.
 */
using System;
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class GetItemsInQueueRequest : IRequest<GetItemsInQueueResponse>
    {
        public Guid QueueId { get; }
        public GetItemsInQueueRequestParameters Parameters { get; }

        public GetItemsInQueueRequest(Guid queueId, GetItemsInQueueRequestParameters parameters)
        {
            QueueId = queueId;
            Parameters = parameters;
        }
    }
}
