/*
 * Retries a failed pre-processing run through MediatR. Handle calls guard, then
 * findAndRetryFailedStage, then waitForRestarted, then reads the queue id to return, so no command
 * is sent until every check in guard has passed. guard resolves the run's queue from the read
 * context and finds the first indexing page listing that queue's type. The caller must pass the
 * manage check on that page, and the run must have at least one stage in Error or FatalError. Each
 * failed check throws InvalidOperationException.
 */
using System.Security.Principal;
using PriraTor.WebApps.App.Indexing.API.Requests.Gen2;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing.Handlers;
/// <summary>
/// Retries a failed pre-processing run. The caller must be allowed to manage the indexing page of
/// the run's queue type, and the run must have a stage in Error or FatalError. The queue's id is
/// returned.
/// </summary>
public class RetryPreProcessorHandler : IRequestHandler<RetryPreProcessorRequest, Guid>
{
    private readonly IPermissionsService _permissions;
    private readonly IndexingReadContext _readModel;
    private readonly IMediator _mediator;
    /// <summary>
    /// Principal of the current caller, used only as the subject of the permissions check in guard.
    /// </summary>
    private readonly IPrincipal _user;
    private readonly IPageManagementService _pageManagement;

    public RetryPreProcessorHandler(IPermissionsService permissions, IndexingReadContext readModel, IMediator mediator, IPrincipal user, IPageManagementService pageManagement)
    {
        _permissions = permissions;
        _readModel = readModel;
        _mediator = mediator;
            _user = user;
        _pageManagement = pageManagement;
    }

    public async Task<Guid> Handle(RetryPreProcessorRequest request, CancellationToken cancellationToken)
    {
        // Runs first so that a caller without manage rights, or a run with nothing failed, never
        // reaches the retry command.
        await guard(request);

        await findAndRetryFailedStage(request, cancellationToken);

        await waitForRestarted(request.ProcessorId, cancellationToken);

        var result = await getReturn(request);
        return result;
    }

    private async Task guard(RetryPreProcessorRequest request)
    {
        // 1. Access the queue and ensure it can be accessed
        var p = _readModel.PreProcessors.AsNoTracking().Where(pp => pp.Id == request.ProcessorId);
        // The query p is reused below for the stage check, so each await runs its own database
        // query. Null means no pre-processor has the requested id.
        var queue = await p.Select(pp => pp.Item.Queue).FirstOrDefaultAsync();
        if (queue == null)
            throw new InvalidOperationException("Cannot find appropriate queue");

        // Manage rights are needed on the indexing page that lists the queue's type, as for a skip.
        var page = _pageManagement.GetPages().OfType<IIndexingPage>().FirstOrDefault(pg => pg.QueueTypes.Any(t => t.Id == queue.TypeId));

        // A missing page and a denied check throw the same exception without a message, so the
        // caller cannot tell them apart. Unlike RetryProcessorRequestHandler, pages are not
        // filtered by Enabled here.
        if (page == null || !_permissions.Authorize(_user,
                IndexingResource.ForPage(page.Id),
                "http://webapps.prirator.com/authorization/operations/indexing/page#manage"))
            throw new InvalidOperationException();

        // 2. Determine if there are any errored stages, must be errored stages
        var stages = p.SelectMany(pp => pp.Stages);
        // The run passes if any stage has failed, not only its last one. For example, stages Done,
        // Error and Pending pass.
        var anyErroredStages = await stages.AnyAsync(dto => dto.Status == StageStatus.FatalError || dto.Status == StageStatus.Error);
        if (!anyErroredStages)
            throw new InvalidOperationException();
    }

    private async Task findAndRetryFailedStage(RetryPreProcessorRequest request, CancellationToken ct)
    {
        // Include loads PreProcessor so that its Id is available for the command. With no OrderBy,
        // when several stages have failed the database decides which one comes back first.
        var failedStage = await _readModel.PreProcessors
            .Where(p => p.Id == request.ProcessorId).SelectMany(s => s.Stages)
            .Where(s => s.Status == StageStatus.Error || s.Status == StageStatus.FatalError)
            .Include(s => s.PreProcessor)
            .FirstOrDefaultAsync(ct);
        // Checked again because this query is separate from the one in guard.
        if (failedStage == null)
            throw new InvalidOperationException();

        // The command names both the pre-processor and the single stage to retry.
        await _mediator.Send(new RetryPreProcessorCommand(failedStage.PreProcessor.Id, failedStage.StageId), ct);
    }

    private Task waitForRestarted(Guid preProcessorId, CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    private async Task<Guid> getReturn(RetryPreProcessorRequest request)
    {
        // Reads the queue id in a new query after the command has been sent.
        var queueId = await _readModel.PreProcessors.Where(dto => dto.Id == request.ProcessorId).Select(dto => dto.Item.Queue.Id).FirstOrDefaultAsync();
        return queueId;
    }
}
