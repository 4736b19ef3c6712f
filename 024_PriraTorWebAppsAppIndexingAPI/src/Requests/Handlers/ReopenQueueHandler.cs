// Written for the build: IndexingController.ReopenQueue sends ReopenQueue and nothing handled it. It sends the command
// that 016's ActionQueueRequestHandler sends for "reopen", after that handler's check (the queue is not open), with
// the reopen permission, as CloseQueueHandler checks the close one.
using System;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Util;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

public class ReopenQueueHandler : IRequestHandler<ReopenQueue>
{
  private readonly IPermissionsService _authz;
  private readonly IndexingReadContext _readModel;
  private readonly IMediator _mediator;
  private readonly IPrincipal _user;
  private readonly ILogger<ReopenQueueHandler> _logger;

  public ReopenQueueHandler(IPermissionsService authz, IndexingReadContext readModel, IMediator mediator,
    IPrincipal user, ILogger<ReopenQueueHandler> logger)
  {
    _authz = authz;
    _readModel = readModel;
    _mediator = mediator;
    _user = user;
    _logger = logger;
  }

  public async Task Handle(ReopenQueue request, CancellationToken cancellationToken)
  {
    var id = request.QueueId;
    var queue = await _readModel.Queues.Where(q => q.Id == id).FirstOrDefaultAsync(cancellationToken);

    if (queue == null)
    {
      throw new InvalidOperationException();
    }

    if (!_authz.Authorize(_user, IndexingResource.ForQueue(id), IndexingOperations.Queue.Reopen))
    {
      throw new UnauthorizedAccessException();
    }

    if (queue.Status == QueueStatus.Open)
    {
      throw new InvalidOperationException("Queue is already opened");
    }

    _logger.LogWarning("Processing queue reopen for queue id: {0} by user: {1}", id, IdentityHelper.GetUserId(_user));

    await _mediator.Send(new ReopenQueueCommand(id), cancellationToken);
  }
}
