/*
 * Deletes a note from an item after checking that the note belongs to that item and that the user
 * may view the item's queue. A read-only query fetches the note together with its item and queue
 * ids, and the deletion itself is sent as a RemoveNoteCommand through MediatR.
 */
using System.Security.Principal;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Session;
using PriraTor.WebApps.Util;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

public class RemoveNoteRequestHandler : IRequestHandler<RemoveNoteRequest>
{
    private readonly IMediator _mediator;
    private readonly IndexingReadContext _read;
    private readonly IPermissionsService _authz;
    private readonly IPrincipal _user;

    public RemoveNoteRequestHandler(
        IMediator mediator,
        IndexingReadContext read,
        IPermissionsService authz,
        IPrincipal user)
    {
        _mediator = mediator;
        _read = read;
        _authz = authz;
        _user = user;
    }

    async public Task Handle(RemoveNoteRequest request, CancellationToken cancellationToken)
    {
        // Filters on both ids, so a note that exists under a different item gives 404 just like a
        // missing one; the projection brings back the queue id that guard needs.
        var noteInfo =
            await _read.Notes
                .AsNoTracking()
                .Where(n =>
                    n.Id == request.NoteId && n.Item.Id == request.ItemId)
                .Select(n => new
                {
                    note = n,
                    itemId = n.Item.Id,
                    queueId = n.Item.Queue.Id
                })
                .FirstOrDefaultAsync(cancellationToken);

        if (noteInfo == null)
        {
            // No message is attached, so the response does not say whether the note or the item
            // was missing.
            throw new HttpResponseException( System.Net.HttpStatusCode.NotFound, null );
        }

        guard( noteInfo.queueId );

        // The command carries the note id, the item id and the caller's user id; all the removal
        // work is done by its handler.
        await _mediator.Send(
            new RemoveNoteCommand(
                noteInfo.note.Id,
                noteInfo.itemId,
                _user.GetUserId()),
            cancellationToken);
    }

    /// <summary>
    /// Authorizes the queue view operation for the current user, returning on success and otherwise
    /// ending the request with 403 Forbidden.
    /// </summary>
    void guard( Guid queueId )
    {
        if( _authz.Authorize(
            _user,
            IndexingResource.ForQueue( queueId ),
            "http://webapps.prirator.com/authorization/operations/indexing/queue#view"
        ))
                return;

        throw new HttpResponseException(System.Net.HttpStatusCode.Forbidden, null);
    }
}
