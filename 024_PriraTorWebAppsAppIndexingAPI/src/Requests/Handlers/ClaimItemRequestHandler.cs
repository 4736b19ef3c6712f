/*
 * Claims an indexing item for the requesting user or reports that someone else holds it. Handle
 * first runs guard, where a missing item and a user without View permission on the item's queue
 * both give NotFound, so a forbidden item looks absent. It then reads the current claim from the
 * read model. An unclaimed item gets a ClaimItemCommand under retry. An item the user already
 * holds gets a keep-alive heartbeat. One held by another user returns AlreadyClaimed.
 */
using System;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Util;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Polly;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

public class ClaimItemRequestHandler : IRequestHandler<ClaimItemRequest, ClaimItemResponse>
{
  private readonly IndexingReadContext _readModel;
  private readonly IPermissionsService _authz;
  private readonly ILogger<ClaimItemRequestHandler> _logger;
  private readonly IMediator _mediator;
  private readonly ClaimKeepAlive _claimKeepAlive;

  public ClaimItemRequestHandler(IndexingReadContext readModel,
    IPermissionsService authz, IMediator mediator, ClaimKeepAlive claimKeepAlive, 
    ILogger<ClaimItemRequestHandler> logger)
  {
    _readModel = readModel;
    _authz = authz;
    _mediator = mediator;
    _claimKeepAlive = claimKeepAlive;
    _logger = logger;
  }

  public async Task<ClaimItemResponse> Handle(ClaimItemRequest request, CancellationToken cancellationToken)
  {
    // guard returns a response to stop early or null to continue; the { } pattern matches only a
    // non-null response.
    if (await guard(request) is { } response)
    {
      return response;
    }

    var itemId = request.ItemId;

    var claim = await currentClaim(itemId, request.User);

    if (claim == null)
    {
      _logger.LogDebug("Item not claimed. Requesting item claim");
      
      // Concurrent claim commands can fail with EventConcurrencyException, so the command is
      // retried up to three more times. A fourth failure propagates to the caller. The command
      // refuses an item another claim took before the read model showed it.
      var claimed = await claimItem(request, cancellationToken, itemId);
      
      // A successful claim yields a default response, with the heartbeat already sent inside
      // claimItem.
      return new ClaimItemResponse { AlreadyClaimed = !claimed };
    }

    // Compares the claim's user id with the caller's id from IdentityHelper.
    var claimedByMe = await alreadyClaimedByMe(claim, request.User);

    if (!claimedByMe)
    {
      _logger.LogDebug("Item already claimed by other user. Returning conflict");
      
      return new ClaimItemResponse { AlreadyClaimed = true };
    }

    _logger.LogDebug("Item already claimed by me. Sending heartbeat");
    
    // Repeating a claim the user already holds refreshes it through the keep-alive instead of
    // sending another command.
    sendHeartbeat(itemId, request.User);

    return new ClaimItemResponse();
    
    }

  /// <summary>
  /// The item exists here because guard found it first; a null Claimed means nobody holds the item.
  /// </summary>
  private async Task<ClaimedDto> currentClaim(Guid itemId, IPrincipal user)
  {
    var item = await _readModel.Items.Where(dto => dto.Id == itemId).FirstOrDefaultAsync();

    return item.Claimed;
  }

  private async Task<bool> claimItem(ClaimItemRequest request, CancellationToken cancellationToken, Guid itemId)
  {
    var claimed = await Policy.Handle<EventConcurrencyException>().RetryAsync(3).ExecuteAsync(async () =>
      await _mediator.Send(new ClaimItemCommand(itemId, IdentityHelper.GetUserId(request.User), false, false), cancellationToken));
    
    // A heartbeat is sent only when the command reports the claim as taken.
    if (claimed)
      sendHeartbeat(itemId, request.User);
    return claimed;
  }

  private void sendHeartbeat(Guid itemId, IPrincipal user)
  {
    _claimKeepAlive.Heartbeat(itemId, IdentityHelper.GetUserId(user));
  }

  private async Task<bool> alreadyClaimedByMe(ClaimedDto claim, IPrincipal user)
  {
    return claim?.UserId == IdentityHelper.GetUserId(user);
  }

  /// <summary>
  /// Reads untracked since the item is only inspected; returning NotFound for the permission
  /// failure keeps unreadable items indistinguishable from missing ones.
  /// </summary>
  private async Task<ClaimItemResponse> guard(ClaimItemRequest request)
  {
    var item = await _readModel.Items.AsNoTracking().Where(dto => dto.Id == request.ItemId).FirstOrDefaultAsync();

    if (item == null)
    {
      _logger.LogDebug("Item {itemId} could not be found", request.ItemId);
      
      return new ClaimItemResponse { NotFound = true };
    }

    if (!_authz.Authorize(request.User,
      IndexingResource.ForQueue(item.QueueId), IndexingOperations.Queue.View))
    {
      _logger.LogDebug("Item {itemId} could not be accessed by user {userId}", request.ItemId,
        IdentityHelper.GetUserId(request.User));
      
      return new ClaimItemResponse { NotFound = true };
    }

    return null;
  }
}
