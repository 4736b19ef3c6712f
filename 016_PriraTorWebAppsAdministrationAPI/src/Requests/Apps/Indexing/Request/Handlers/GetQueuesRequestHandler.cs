/*
 * Answers a queue listing request by building a queue query, sending it through the mediator and
 * mapping the returned queue summaries to response models. The query's type filter comes from the
 * request's page and type identifiers: a page contributes the identifiers of its queue types, and
 * a type identifier either stands alone or narrows the page's set. When neither identifier is
 * given, the filter stays null.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Indexing.Queries;
using PriraTor.WebApps.Util;
using MediatR;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Indexing.Request.Handlers
{
    public class GetQueuesRequestHandler : IRequestHandler<GetQueuesRequest, QueueQueryModel[]>
    {
        /// <summary>
        /// Built once for the handler type and shared by every instance, so the mapping
        /// configuration is not rebuilt on each request.
        /// </summary>
        private static readonly IMapper Mapper = createMapper();

        private readonly IMediator _mediator;
        private readonly ILogger<GetQueuesRequestHandler> _logger;
        private readonly IPageManagementService _pageManagement;

        private static IMapper createMapper()
        {
            var config = new MapperConfiguration(expression =>
            {
                expression.CreateMap<IQueueSummary, QueueQueryModel>();
            });
            return config.CreateMapper();
        }

        public GetQueuesRequestHandler(IMediator mediator, IPageManagementService pageManagement,
            ILogger<GetQueuesRequestHandler> logger)
        {
            _mediator = mediator;
            _pageManagement = pageManagement;
            _logger = logger;
        }

        public async Task<QueueQueryModel[]> Handle(GetQueuesRequest request, CancellationToken cancellationToken)
        {
            var result = await getResults(request);

            return Mapper.Map<QueueQueryModel[]>(result.Queues);
        }

        private Task<QueuesQueryResult> getResults(GetQueuesRequest request)
        {
            var query = new QueuesQuery
            {
                // Filter by one or more queue types
                Types = getTypes(request),
                // Include batch counts for each queue
                CalculateCounts = request.IncludeCounts,
                // Include last batch date for each queue
                CalculateDates = request.IncludeDates,
                // Include all status queues
                Status = null
            };

            return _mediator.Send(query);
        }

        /// <summary>
        /// Neither identifier gives null; a page alone gives its type ids; a type alone gives just
        /// that id; both give their intersection.
        /// </summary>
        private Guid[] getTypes(GetQueuesRequest request)
        {
            IEnumerable<Guid> result = null;

            if (request.PageId.IsNullOrWhitespace() == false)
            {
                _logger.LogDebug("PageId {pageId} provided. Getting accessible page types for that page",
                    request.PageId);
                result = getPageTypes(request.PageId);
            }

            if (request.TypeId.HasValue)
            {
                var types = new[] { request.TypeId.GetValueOrDefault() };
                // If the page has types {A, B}, type B yields [B] and type C yields an empty set.
                // With no page set, the single requested type is used as is.
                result = result == null ? types : result.Intersect(types);
            }

            return result?.ToArray();
        }

        private IEnumerable<Guid> getPageTypes(string pageId)
        {
            var page = _pageManagement.GetPages().GetPage<IIndexingPage>(pageId);
            // An unknown page id yields an empty sequence rather than null, so the query receives
            // an empty array instead of no filter.
            return page?.QueueTypes.Select(t => t.Id) ?? Enumerable.Empty<Guid>();
        }
    }
}
