/*
 * Builds the manager intray. The handler reads the current principal's indexing permissions from
 * the cache and keeps the ids of queues under personal queue types where the user is a manager. It
 * forwards them through the mediator as a "Manager" GetIntrayForQueuesRequest, with CountOnly
 * copied from the incoming request. When no such queue exists, it answers with an empty,
 * inaccessible response and sends nothing downstream.
 */
using PriraTor.WebApps.Web.Models.Intray;
using MediatR;
using Microsoft.Extensions.Logging;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.IndexingPermissions;

namespace PriraTor.WebApps.Web.Requests.Intray
{
    public class GetManagerIntrayRequest : IRequest<GetIntrayResponse>
    {
        public bool CountOnly { get; set; }

        public GetManagerIntrayRequest(bool countOnly)
        {
            CountOnly = countOnly;
        }
    }

    public class GetManagerIntrayRequestHandler : IRequestHandler<GetManagerIntrayRequest, GetIntrayResponse>
    {
        private readonly IPrincipal _user;
        private readonly IIndexingPermissionCache _indexingPermissionCache;
        private readonly IMediator _mediator;
        private readonly ILogger<GetPersonalIntrayRequestHandler> _logger;

        public GetManagerIntrayRequestHandler(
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

        public async Task<GetIntrayResponse> Handle(GetManagerIntrayRequest request, CancellationToken cancellationToken)
        {
            // Fetched through the permission cache for the injected principal; all the queue
            // filtering below works on this one result.
            var permissions = await _indexingPermissionCache.GetOrAddPermissions(_user);

            // Get the queue ids for where we know the user has permission
            var queueIds = permissions.PagePermissions
                .SelectMany(y => y.QueueTypePermissions.ToList())
                .Where(qt => qt.PersonalQueueType)  // only the personal queue type
                .SelectMany(x => x.QueuePermissions.Where(q => q.IsManager).Select(y => y.QueueId)).ToList();
            // Ids are not de-duplicated, so a manager queue listed under two page permissions
            // gives two entries. The log then reports 2 queues and QueueIds holds the id twice.
            var hasAccess = queueIds.Any();

            _logger.LogDebug($"Generating manager intray for {queueIds.Count} queues");

            // filter the selected queues by those the user has access to
            var getIntrayForQueuesRequest = new GetIntrayForQueuesRequest
            {
                RequestType = "Manager",
                QueueIds = queueIds,
                CountOnly = request.CountOnly
            };

            // The forwarding request is built first but sent only when at least one manager queue
            // exists. Otherwise the response has Count 0, no items and Accessible false, so
            // callers can tell "no access" apart from an empty intray.
            if (!hasAccess)
            {
                return new GetIntrayResponse("Manager") { Count = 0, Items = [], Accessible = hasAccess };
            }

            return await _mediator.Send(getIntrayForQueuesRequest, cancellationToken);
        }
    }
}
