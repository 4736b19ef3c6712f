// Written for the build: IndexingController.ResumeQueue sends ResumeQueue and nothing handled it. It sends the command
// that 016's ActionQueueRequestHandler sends for "resume", after that handler's check (the queue is suspended), with
// the suspend permission it undoes, as SuspendQueueHandler checks it.
using System;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Util;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers
{
    public class ResumeQueueHandler : IRequestHandler<ResumeQueue>
    {
        private readonly IPermissionsService _authz;
        private readonly IndexingReadContext _readModel;
        private readonly IMediator _mediator;
        private readonly IPrincipal _user;
        private readonly ILogger<ResumeQueueHandler> _logger;

        public ResumeQueueHandler(IPermissionsService authz, IndexingReadContext readModel, IMediator mediator, IPrincipal user, ILogger<ResumeQueueHandler> logger)
        {
            _authz = authz;
            _readModel = readModel;
            _mediator = mediator;
            _user = user;
            _logger = logger;
        }

        public async Task Handle(ResumeQueue request, CancellationToken cancellationToken)
        {
            var queueId = request.QueueId;
            var queue = await _readModel.Queues.Where(q => q.Id == queueId).FirstOrDefaultAsync(cancellationToken);

            if (queue == null)
                throw new InvalidOperationException();

            if (!_authz.Authorize(_user, IndexingResource.ForQueue(queueId), IndexingOperations.Queue.Suspend))
                throw new UnauthorizedAccessException();

            if (queue.Status != QueueStatus.Suspended)
                throw new InvalidOperationException("Queue is not suspended");

            _logger.LogWarning("Processing queue resume for queue id: {0} by user: {1}", queueId, _user.GetUserId());

            await _mediator.Send(new ResumeQueueCommand(queueId), cancellationToken);
        }
    }
}
