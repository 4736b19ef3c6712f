/*
 * Builds the shared intray. The handler reads the current principal's indexing permissions from
 * the cache and takes every queue under queue types that are not personal, whatever its IsManager
 * flag. It forwards those ids through the mediator as a "Shared" GetIntrayForQueuesRequest, with
 * CountOnly copied across.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.IndexingPermissions;
using PriraTor.WebApps.Web.Models.Intray;

namespace PriraTor.WebApps.Web.Requests.Intray
{
    public class GetSharedIntrayRequest : IRequest<GetIntrayResponse>
    {
        public bool CountOnly { get; set; }

        public GetSharedIntrayRequest(bool countOnly)
        {
            CountOnly = countOnly;
        }
    }

    public class GetSharedIntrayRequestHandler : IRequestHandler<GetSharedIntrayRequest, GetIntrayResponse>
    {
        private readonly IPrincipal _user;
        private readonly IIndexingPermissionCache _indexingPermissionCache;
        private readonly IMediator _mediator;
        private readonly ILogger<GetPersonalIntrayRequestHandler> _logger;

        public GetSharedIntrayRequestHandler(
            IIndexingPermissionCache indexingPermissionCache,
            IMediator mediator,
            IPrincipal user,
            ILogger<GetPersonalIntrayRequestHandler> logger)
        {
            _user = user;
            _logger = logger;
            _mediator = mediator;
            _indexingPermissionCache = indexingPermissionCache;
        }

        public async Task<GetIntrayResponse> Handle(GetSharedIntrayRequest request, CancellationToken cancellationToken)
        {
            var permissions = await _indexingPermissionCache.GetOrAddPermissions(_user);

            // Get the queue ids for where we know the user has permission
            var queueIds = permissions.PagePermissions
                .SelectMany(y => y.QueueTypePermissions.ToList())
                .Where(q => !q.PersonalQueueType) // we only want the shared queue types
                .SelectMany(x => x.QueuePermissions.Select(y => y.QueueId)).ToList();

            // Manager and non-manager queue permissions both count here, unlike in the personal
            // and manager intrays. A queue listed under several page permissions contributes its
            // id more than once.
            _logger.LogDebug($"Generating Shared intray for {queueIds.Count} queues");

            // filter the selected queues by those the user has access to
            var getIntrayForQueuesRequest = new GetIntrayForQueuesRequest
            {
                RequestType = "Shared",
                QueueIds = queueIds,
                CountOnly = request.CountOnly
            };

            // No early return for an empty list: the request is sent even with zero queue ids, and
            // the downstream handler decides the result.
            return await _mediator.Send(getIntrayForQueuesRequest, cancellationToken);
        }
    }
}
