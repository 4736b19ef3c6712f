/*
 * Immutable MediatR request that pairs a frontend id with a queue-selection pages query and is
 * answered with an array of indexing page models. Both values are fixed in the constructor.
 */
using System;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.App.Indexing.API.Models.Frontends;
using PriraTor.WebApps.App.Indexing.API.Models.Frontends.QueueSelection;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class GetIndexingQueueFrontendPagesRequest : IRequest<IndexingPageModel[]>
    {
        public Guid FrontendId { get; }

        public QueueSelectionFrontendPagesQuery Query { get; }

        public GetIndexingQueueFrontendPagesRequest(Guid frontendId, QueueSelectionFrontendPagesQuery query)
        {
            FrontendId = frontendId;
            Query = query;
        }
    }
}
