/*
 * Builds the personal intray. The handler reads the current principal's indexing permissions from
 * the cache and gathers ids of queues under personal queue types where the user is not a manager.
 * It forwards them through the mediator as a "Personal" GetIntrayForQueuesRequest, with CountOnly
 * copied across. The manager intray applies the opposite IsManager filter to the same queue types.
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
    public class GetPersonalIntrayRequest : IRequest<GetIntrayResponse>
    {
        public bool CountOnly { get; set; }

        public GetPersonalIntrayRequest(bool countOnly)
        {
            CountOnly = countOnly;
        }
    }

    public class GetPersonalIntrayRequestHandler : IRequestHandler<GetPersonalIntrayRequest, GetIntrayResponse>
    {
        private readonly IPrincipal _user;
        private readonly IIndexingPermissionCache _indexingPermissionCache;
        private readonly IMediator _mediator;
        private readonly ILogger<GetPersonalIntrayRequestHandler> _logger;

        public GetPersonalIntrayRequestHandler(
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

        public async Task<GetIntrayResponse> Handle(GetPersonalIntrayRequest request, CancellationToken cancellationToken)
        {
            var permissions = await _indexingPermissionCache.GetOrAddPermissions(_user);

            // Get the queue ids for where we know the user has permission
            var queueIds = permissions.PagePermissions
                .SelectMany(y => y.QueueTypePermissions.ToList())
                .Where(q => q.PersonalQueueType) // we only want the personal queue type
                .SelectMany(x => x.QueuePermissions.Where(q => !q.IsManager).Select(y => y.QueueId)).ToList();

            // Excluding IsManager queues keeps this list separate from the manager intray's list
            // for the same permissions. A queue reached through several page permissions still
            // appears more than once.
            _logger.LogDebug($"Generating Personal intray for {queueIds.Count} queues");

            // filter the selected queues by those the user has access to
            var getIntrayForQueuesRequest = new GetIntrayForQueuesRequest
            {
                RequestType = "Personal",
                QueueIds = queueIds,
                CountOnly = request.CountOnly
            };

            // There is no access check here, unlike the manager intray. An empty id list is still
            // sent, and the GetIntrayForQueuesRequest handler decides what an empty selection
            // returns.
            return await _mediator.Send(getIntrayForQueuesRequest, cancellationToken);
        }
    }
}
