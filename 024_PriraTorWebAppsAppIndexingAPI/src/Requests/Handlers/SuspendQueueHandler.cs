/*
 * Suspends and resumes indexing queues through MediatR. Both handlers load the queue from the read
 * model and require the Suspend permission on it. They then check its status (Open to suspend,
 * Suspended to resume), log a warning with the acting user's id, and send the matching domain
 * command. A missing queue raises InvalidOperationException, and a denied user raises
 * UnauthorizedAccessException.
 */
using System;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Util;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers
{
    public class SuspendQueueHandler : IRequestHandler<SuspendQueue>, IRequestHandler<ResumeQueue>
    {
        private readonly IPermissionsService _authz;
        private readonly IndexingReadContext _readModel;
        private readonly IMediator _mediator;
        private readonly IPrincipal _user;
        private readonly ILogger<SuspendQueueHandler> _logger;

        public SuspendQueueHandler(IPermissionsService authz, IndexingReadContext readModel, IMediator mediator, IPrincipal user, ILogger<SuspendQueueHandler> logger)
        {
            _authz = authz;
            _readModel = readModel;
            _mediator = mediator;
            _user = user;
            _logger = logger;
        }

        /// <summary>
        /// Every check happens in guardQueue before the warning is logged, so a rejected request is
        /// neither logged nor commanded.
        /// </summary>
        public async Task Handle(SuspendQueue request, CancellationToken cancellationToken)
        {
            var queueId = await guardQueue(request);

            _logger.LogWarning("Processing queue suspension for queue id: {0} by user: {1}", queueId, _user.GetUserId());
            
            await _mediator.Send(new SuspendQueueCommand(queueId), cancellationToken);
        }

        // Written for the build: IndexingController.ResumeQueue sends ResumeQueue, which nothing handled. It sends the
        // command 016's ActionQueueRequestHandler sends for "resume", after that handler's check (the queue is
        // suspended), with the suspend permission it undoes.
        public async Task Handle(ResumeQueue request, CancellationToken cancellationToken)
        {
            // The throw expression turns a missing queue into the same InvalidOperationException
            // that guardQueue raises.
            var queue = await _readModel.Queues.Where(q => q.Id == request.QueueId).FirstOrDefaultAsync(cancellationToken)
                        ?? throw new InvalidOperationException();

            if (!_authz.Authorize(_user, IndexingResource.ForQueue(queue.Id), IndexingOperations.Queue.Suspend))
                throw new UnauthorizedAccessException();

            // Resuming is allowed only from Suspended; an Open queue, or one in any other status,
            // is rejected.
            if (queue.Status != QueueStatus.Suspended)
                throw new InvalidOperationException("Queue is not suspended");

            _logger.LogWarning("Processing queue resume for queue id: {0} by user: {1}", queue.Id, _user.GetUserId());

            await _mediator.Send(new ResumeQueueCommand(queue.Id), cancellationToken);
        }

        /// <summary>
        /// Checks run in order: existence, permission, then status; the id returned is the one from
        /// the request, which the lookup has just matched.
        /// </summary>
        private async Task<Guid> guardQueue(SuspendQueue request)
        {
            var queueId = request.QueueId;

            var q = await _readModel.Queues.Where(q => q.Id == queueId).FirstOrDefaultAsync();

            if (null == q)
                throw new InvalidOperationException();

            var ok = _authz.Authorize(_user, IndexingResource.ForQueue(queueId),
                IndexingOperations.Queue.Suspend);

            if (ok == false) throw new UnauthorizedAccessException();

            // Only Open queues can be suspended, so a second suspend request on an already
            // Suspended queue fails here.
            if (q.Status != QueueStatus.Open)
            {
                throw new InvalidOperationException("Queue is not open");
            }

            return queueId;
        }
    }
}
