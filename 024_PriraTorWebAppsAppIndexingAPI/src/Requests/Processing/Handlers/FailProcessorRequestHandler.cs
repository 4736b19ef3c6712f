/*
 * Lets a caller mark an indexing processor as failed, and returns the id of the processor's queue.
 * Handle first runs guard, which finds the enabled indexing page that serves the processor's queue
 * type and checks that the current user may manage it. Handle then loads the processor with its
 * stages and queue, and checks the status of the last stage. Only then does fail send
 * FailProcessorV2Command through MediatR.
 */
using System;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing.Handlers;

public class FailProcessorRequestHandler : IRequestHandler<FailProcessorRequest, Guid>
{
    private readonly IMediator _mediator;
    private readonly IndexingReadContext _read;
    private readonly IPageManagementService _pageManagement;
    private readonly IPrincipal _user;
    private readonly IPermissionsService _authz;
    
    
    public FailProcessorRequestHandler(IMediator mediator, IndexingReadContext read, IPageManagementService pageManagement, IPrincipal user, IPermissionsService authz)
    {
        _mediator = mediator;
        _read = read;
        _pageManagement = pageManagement;
        _user = user;
        _authz = authz;
    }

    public async Task<Guid> Handle(FailProcessorRequest request, CancellationToken cancellationToken)
    {
        // Authorization runs before the processor is loaded, so a caller without a matching
        // enabled page or without permission gets 404 or 403 before any stage status is checked.
        await guard(request, cancellationToken);

        var processor = await _read
            .ProcessorsV2
            .AsNoTracking()
            .Include(y => y.Stages)
            .Include(y => y.Queue)
            .Where(dt => dt.Id == request.ProcessorId)
            .FirstOrDefaultAsync(cancellationToken);

        if (processor == null)
        {
            throw new HttpResponseException(HttpStatusCode.NotFound);
        }

        // The last stage is the one with the highest Order: with stages ordered 1, 2 and 3, stage
        // 3's status decides the outcome.
        var lastStage = processor
            .Stages
            .OrderBy(y => y.Order)
            .LastOrDefault();

        if (lastStage == null)
        {
            throw new HttpResponseException(HttpStatusCode.NotFound);
        }

        // Only a Faulted or FailedToComplete last stage can be failed; any other status gives 409
        // Conflict and sends no command.
        switch (lastStage.Status)
        {
            case StageStatus.Faulted:
            case StageStatus.FailedToComplete:
                await fail(request,  cancellationToken);
                break;
            default:
                throw new HttpResponseException(HttpStatusCode.Conflict);
        }
            
        // The queue id comes from the no-tracking snapshot loaded before the command ran.
        return processor.Queue.Id;
    }
    
   
    private async Task fail(FailProcessorRequest request, CancellationToken cancellationToken)
    {
        await _mediator.Send(new FailProcessorV2Command(request.ProcessorId), cancellationToken);
    }

    private async Task guard(FailProcessorRequest request,CancellationToken cancellationToken)
    {
        // The queue type is reached through the processor's Item, not through the Queue navigation
        // used in Handle.
        var typeId = await _read.ProcessorsV2.AsNoTracking().Where(dto => dto.Id == request.ProcessorId).Select(v2Dto => v2Dto.Item.Queue.TypeId).FirstOrDefaultAsync(cancellationToken: cancellationToken);

        // If several enabled indexing pages list this queue type, the first one returned by
        // GetPages decides which permission is checked.
        var page = _pageManagement.GetPages().Where(p => p.Enabled).OfType<IIndexingPage>().FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == typeId));

        if (page == null)
            throw new HttpResponseException(HttpStatusCode.NotFound);

        // The user needs the page-scoped manage operation; without it the request ends with 403
        // Forbidden.
        if (!_authz.Authorize(_user, IndexingResource.ForPage(page.Id), "http://webapps.prirator.com/authorization/operations/indexing/page#manage"))
            throw new HttpResponseException(HttpStatusCode.Forbidden);
    }



}
