// Written for the build: IndexingProcessingController sends CancelProcessorRequest and nothing handled it.
using System.Net;
using System.Security.Principal;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing.Handlers;

/// <summary>
/// Cancels a processing run's current stage, checked as a fail is: the scheduler drops the stage if it still waits
/// to run, and the run records it cancelled. Returns the run's queue id.
/// </summary>
public class CancelProcessorRequestHandler(IMediator mediator, IndexingReadContext read, IProcessingStageScheduler scheduler,
    IPageManagementService pageManagement, IPrincipal user, IPermissionsService authz) : IRequestHandler<CancelProcessorRequest, Guid>
{
    public async Task<Guid> Handle(CancelProcessorRequest request, CancellationToken cancellationToken)
    {
        var processor = await read.ProcessorsV2.AsNoTracking().Select(p => new
            {
                p.Id,
                p.ActionId,
                Queue = p.Queue.Id,
                QueueType = p.Item.Queue.TypeId,
                Stage = p.Stages.OrderByDescending(s => s.Order).Select(s => (Guid?)s.StageId).FirstOrDefault()
            }).FirstOrDefaultAsync(dto => dto.Id == request.ProcessorId, cancellationToken)
            ?? throw new HttpResponseException(HttpStatusCode.NotFound);
        var page = pageManagement.GetPages().Where(p => p.Enabled).OfType<IIndexingPage>().FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == processor.QueueType));
        if (page == null || !authz.Authorize(user, IndexingResource.ForPage(page.Id), IndexingPageOperations.Manage))
            throw new HttpResponseException(HttpStatusCode.Forbidden);

        if (processor.Stage is { } stage)
            await scheduler.Cancel(processor.Id, processor.ActionId, stage);
        await mediator.Send(new CancelProcessorV2Command(request.ProcessorId), cancellationToken);
        return processor.Queue;
    }
}
