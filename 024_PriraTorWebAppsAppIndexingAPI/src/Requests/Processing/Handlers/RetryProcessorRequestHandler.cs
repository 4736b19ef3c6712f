/*
 * Retries a version-2 processor whose last stage has failed and returns the processor's queue id.
 * guard looks up the processor's queue and requires manage rights on the first enabled indexing
 * page that lists the queue's type. Handle then loads the processor with its stages and queue and
 * takes the stage with the highest Order. It sends RetryProcessorV2Command only when that stage is
 * in Error or FatalError. Failures become HTTP errors: 404 for a missing processor or one with no
 * stages, 403 for a missing page or a denied check, and 409 when the last stage has not failed.
 */
using System.Net;
using System.Security.Principal;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing.Handlers;

public class RetryProcessorRequestHandler : IRequestHandler<RetryProcessorRequest, Guid>
{
    private readonly IMediator _mediator;
    private readonly IndexingReadContext _read;
    private readonly IPermissionsService _authz;
    private readonly IPrincipal _user;
    private readonly IPageManagementService _pageManagement;

    public RetryProcessorRequestHandler(IMediator mediator, IndexingReadContext read, IPermissionsService authz, IPrincipal user, IPageManagementService pageManagement)
    {
        _mediator = mediator;
        _read = read;
        _authz = authz;
        _user = user;
        _pageManagement = pageManagement;
    }

    public async Task<Guid> Handle(RetryProcessorRequest request, CancellationToken cancellationToken)
    {
        await guard(request, cancellationToken);

        // Loaded after guard, with Stages and Queue included so that the ordering and the returned
        // id work from memory.
        var processor = await _read.ProcessorsV2
            .AsNoTracking()
            .Include(y => y.Stages)
            .Include(y => y.Queue)
            .Where(dt => dt.Id == request.ProcessorId).FirstOrDefaultAsync(cancellationToken);
        if (processor == null)
            throw new HttpResponseException(HttpStatusCode.NotFound);

        // NOTE: Successfully validated
        var stageDto = processor.Stages.OrderBy(y => y.Order).LastOrDefault();

        // A processor with no stages gets 404.
        if (stageDto == null)
            throw new HttpResponseException(HttpStatusCode.NotFound);

        switch (stageDto.Status)
        {
            case StageStatus.FatalError:
            case StageStatus.Error:
                await retry(request, cancellationToken);
                break;
            default:
                throw new HttpResponseException(HttpStatusCode.Conflict);
        }

        // The queue was loaded before the retry command was sent.
        return processor.Queue.Id;
    }

    private async Task retry(RetryProcessorRequest request, CancellationToken cancellationToken)
    {
        // Only the processor id is sent; no stage is named here.
        await _mediator.Send(new RetryProcessorV2Command(request.ProcessorId), cancellationToken);
    }

    private async Task guard(RetryProcessorRequest request, CancellationToken cancellationToken)
    {
        // 404 when no processor has the requested id.
        var queue = await _read.ProcessorsV2.AsNoTracking().Where(dto => dto.Id == request.ProcessorId).Select(v2Dto => v2Dto.Item.Queue).FirstOrDefaultAsync(cancellationToken);
        if (queue == null)
            throw new HttpResponseException(HttpStatusCode.NotFound);

        // Retrying needs manage rights on the enabled indexing page for the queue's type.
        var page = _pageManagement.GetPages().Where(p => p.Enabled).OfType<IIndexingPage>()
            .FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == queue.TypeId));

        // A missing page and a denied check both return 403.
        if (page == null || !_authz.Authorize(_user,
                IndexingResource.ForPage(page.Id),
                "http://webapps.prirator.com/authorization/operations/indexing/page#manage"))
            throw new HttpResponseException(HttpStatusCode.Forbidden);
    }
}
