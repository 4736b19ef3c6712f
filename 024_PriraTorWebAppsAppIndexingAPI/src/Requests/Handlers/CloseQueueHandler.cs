/*
 * Closes or reopens an indexing queue, in each case checking the queue against the read model and
 * the permission service before sending the matching domain command through the mediator. Closing
 * needs Close permission, a queue not already Closed, and every item in Complete status. Reopening
 * needs Reopen permission and a queue not Open. Failures surface as exceptions:
 * InvalidOperationException for a missing queue or wrong state, UnauthorizedAccessException for
 * missing permission. Both paths log a warning with the user id before sending.
 */
using System;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Util;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

public class CloseQueueHandler : IRequestHandler<CloseQueue>, IRequestHandler<ReopenQueue>
{
  private readonly IPermissionsService _authz;
  private readonly IndexingReadContext _readModel;
  private readonly IMediator _mediator;
  private readonly IPrincipal _user;
  private readonly ILogger<CloseQueueHandler> _logger;

  public CloseQueueHandler(IPermissionsService authz, IndexingReadContext readModel, IMediator mediator,
    IPrincipal user, ILogger<CloseQueueHandler> logger)
  {
    _authz = authz;
    _readModel = readModel;
    _mediator = mediator;
    _user = user;
    _logger = logger;
  }

  public async Task Handle(CloseQueue request, CancellationToken cancellationToken)
  {
    // guardQueue throws on any failed check, so the command is sent only after every check passes.
    var queueId = await guardQueue(request);

    _logger.LogWarning("Processing queue close for queue id: {0} by user: {1}",
      queueId, IdentityHelper.GetUserId(_user));

    await _mediator.Send(new CloseQueueCommand(queueId), cancellationToken);
  }

  // Written for the build: IndexingController.ReopenQueue sends ReopenQueue, which nothing handled. It sends the command
  // 016's ActionQueueRequestHandler sends for "reopen", after that handler's check (the queue is not open), with the
  // reopen permission.
  public async Task Handle(ReopenQueue request, CancellationToken cancellationToken)
  {
    var queue = await _readModel.Queues.Where(q => q.Id == request.QueueId).FirstOrDefaultAsync(cancellationToken)
                ?? throw new InvalidOperationException();

    if (!_authz.Authorize(_user, IndexingResource.ForQueue(queue.Id), IndexingOperations.Queue.Reopen))
    {
      throw new UnauthorizedAccessException();
    }

    // Only Open is refused, so a queue in any other status can be reopened.
    if (queue.Status == QueueStatus.Open)
    {
      throw new InvalidOperationException("Queue is already opened");
    }

    _logger.LogWarning("Processing queue reopen for queue id: {0} by user: {1}", queue.Id, IdentityHelper.GetUserId(_user));

    await _mediator.Send(new ReopenQueueCommand(queue.Id), cancellationToken);
  }

  /// <summary>
  /// Checks run in order: existence, Close permission, not already Closed, then items. A queue with
  /// three items, one not Complete, is refused; an empty queue passes because AnyAsync over no
  /// items is false.
  /// </summary>
  private async Task<Guid> guardQueue(CloseQueue request)
  {
    var id = request.QueueId;
    
    var queue = await _readModel.Queues.Where(q => q.Id == id).FirstOrDefaultAsync();

    if (queue == null)
    {
      throw new InvalidOperationException();
    }

    if (!_authz.Authorize(_user,
      IndexingResource.ForQueue(id),
      IndexingOperations.Queue.Close))
    {
      throw new UnauthorizedAccessException();
    }

    if (queue.Status == QueueStatus.Closed)
    { 
      throw new InvalidOperationException("Queue is already closed");
    }

    // Queries the read model again through the queue's Items navigation rather than using the
    // queue loaded above.
    var hasItemsNotComplete = await _readModel.Queues
      .Where(q => q.Id == id)
      .SelectMany(q => q.Items)
      .Where(dto => dto.Status != ItemStatus.Complete)
      .AnyAsync();

    if (hasItemsNotComplete)
    {
      throw new InvalidOperationException("Queue still contains items");
    }

    return id;
  }
}
