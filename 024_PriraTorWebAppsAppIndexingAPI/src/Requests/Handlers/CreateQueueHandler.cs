/*
 * Creates a personal or shared indexing queue and returns its details. guard checks Create
 * permission on the queue type, finds the type among every indexing page's queue types, and
 * refuses a name already used within that type. createQueue turns the type into an open
 * configuration and sends CreateQueueCommand, which returns the new id. Handle then waits for that
 * id to appear in the read model before sending GetQueueDetailsRequest, which builds the result.
 */
using System;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Util;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

public class CreateQueueHandler : IRequestHandler<CreateQueue, QueueDetails>
{
  private readonly IPermissionsService _authz;
  private readonly IMediator _mediator;
  private readonly IPageManagementService _pageManagement;
  private readonly IndexingReadContext _readModel;
  private readonly IPrincipal _user;
  private readonly ILogger<CreateQueueHandler> _logger;

  public CreateQueueHandler(IPermissionsService authz, IMediator mediator, IPageManagementService pageManagement,
    IndexingReadContext readModel, IPrincipal user, ILogger<CreateQueueHandler> logger)
  {
    _authz = authz;
    _mediator = mediator;
    _pageManagement = pageManagement;
    _readModel = readModel;
    _user = user;
    _logger = logger;
  }

  public async Task<QueueDetails> Handle(CreateQueue request, CancellationToken cancellationToken)
  {
    var type = await guard(request);

    var queueId = await createQueue(type, request.Payload.Name, cancellationToken);

    await waitForRead(queueId, cancellationToken);

    var result = await _mediator.Send(new GetQueueDetailsRequest(queueId), cancellationToken);

    return result;
  }

  /// <summary>
  /// Polls an untracked existence check for the new id; the delay grows by 100 ms per attempt (100,
  /// 200, 300 ms and so on) within a 30-second limit, and the caller's token is passed through.
  /// </summary>
  private async Task waitForRead(Guid queueId, CancellationToken cancellationToken)
  {
    await PollyHelpers.PollWithTimeout(async token =>
      {
        return await _readModel.Queues.AsNoTracking().AnyAsync(dto => dto.Id == queueId, token);
      }, 
      b => !b, 
      TimeSpan.FromSeconds(30), attempt => TimeSpan.FromMilliseconds(attempt * 100),
      cancellationToken);
  }

  private Task<Guid> createQueue(IQueueType type, string name, CancellationToken cancellationToken)
  {
    // Only PersonalQueueType and SharedQueueType can be opened; any other queue type throws.
    OpenQueueConfiguration config = type switch
    {
      PersonalQueueType personal => new OpenPersonalQueueConfiguration(personal, name),
      SharedQueueType shared => new OpenSharedQueueConfiguration(shared, name),
      _ => throw new InvalidOperationException("Cannot open queue of type {queueType}")
    };

    return _mediator.Send(new CreateQueueCommand(config), cancellationToken);
  }

  private async Task<IQueueType> guard(CreateQueue request)
  {
    var typeId = request.Payload.TypeId;

    // Permission is checked before the type lookup, so a caller without Create permission gets 403
    // even for an unknown type id.
    if (!_authz.Authorize(_user, IndexingResource.ForQueueType(typeId),
          IndexingOperations.QueueType.Create))
    {
      _logger.LogDebug("User does not have access to resource");
      throw new HttpResponseException(HttpStatusCode.Forbidden);
    }

    // Searches queue types across all indexing pages; if two pages share a type id, the first page
    // found wins.
    var type = _pageManagement.GetPages().OfType<IIndexingPage>()
      .SelectMany(page => page.QueueTypes)
      .FirstOrDefault(t => t.Id == request.Payload.TypeId);

    if (type == null)
    {
      _logger.LogDebug($"QueueType Id {request.Payload.TypeId} doesn't exist");
      throw new HttpResponseException(HttpStatusCode.NotFound);
    }

    // Names are compared in upper case and only within the same type, so "Invoices" and "INVOICES"
    // under one type conflict with a 409, while the same name under another type is allowed.
    var alreadyExists = await _readModel.Queues.AnyAsync(q =>
      q.TypeId == type.Id && string.Equals(q.Name.ToUpper(), request.Payload.Name.ToUpper()));

    if (alreadyExists)
    {
      _logger.LogDebug("Queue with specified name " + request.Payload.Name + " already exists");
      throw new HttpResponseException(HttpStatusCode.Conflict,
        "Queue with specified name " + request.Payload.Name + " already exists");
    }

    return type;
  }
}
