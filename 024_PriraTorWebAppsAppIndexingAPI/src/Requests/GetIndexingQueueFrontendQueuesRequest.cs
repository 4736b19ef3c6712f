/*
 * Immutable MediatR request that pairs a frontend id with a queue-selection queues query and is
 * answered with an array of indexing queue models. Both values are set only in the constructor.
 */
using System;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.App.Indexing.API.Models.Frontends.QueueSelection;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class GetIndexingQueueFrontendQueuesRequest : IRequest<IndexingQueueModel[]>
    {
        public Guid FrontendId { get; }
        public QueueSelectionFrontendQueuesQuery Query { get; }

        public GetIndexingQueueFrontendQueuesRequest(Guid frontendId, QueueSelectionFrontendQueuesQuery query)
        {
            FrontendId = frontendId;
            Query = query;
        }
    }
}
