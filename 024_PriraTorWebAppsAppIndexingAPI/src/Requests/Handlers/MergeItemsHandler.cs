/*
 * Merges source items into a target item in the indexing read model. It first checks that the
 * target and all sources share one queue the user may view, then sends a pre-merge hook request
 * for each source other than the target. Processors that those hooks ask to wait on are polled
 * until none is running, and any failed stage aborts the merge. Only then is the merge service
 * called, after which the handler polls until the merged sources read as indexed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Util;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Polly;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

// Inside the namespace, so that it is found before the namespace PriraTor.WebApps.Domain.
using Domain = PriraTor.WebApps.Indexing.Domain;

public class MergeItemsHandler : IRequestHandler<MergeItems>
{
    private readonly IndexingReadContext _read;
    private readonly IPermissionsService _authz;
    private readonly System.Security.Principal.IPrincipal _user;
    private readonly IMergeService _service;
    private readonly IMediator _mediator;

    public MergeItemsHandler(
        IndexingReadContext read,
        IPermissionsService authz,
        System.Security.Principal.IPrincipal user,
        IMergeService service,
        IMediator mediator)
    {
        _read = read;
        _authz = authz;
        _user = user;
        _service = service;
        _mediator = mediator;
    }

    /// <summary>
    /// Order matters: the guard runs before any hook fires, and the hooks must settle before the
    /// merge. The target is passed to Merge but left out of the hooks and the projection wait.
    /// </summary>
    public async Task Handle(MergeItems request, CancellationToken cancellationToken)
    {
        await guard(request);
        // Except is set-based, so a source listed twice gets only one hook request, and the target
        // is removed even if it appears among the sources.
        var preMergeProcessorsWaitingOn = await HandlePreMerge(request.Payload.Sources.Except(new[] { request.ItemId }));

        // Wait for the pre-merge actions to finish
        if (preMergeProcessorsWaitingOn.Any())
        {
            await waitForActionsToFinish(cancellationToken, preMergeProcessorsWaitingOn);
        }

        await _service.Merge(request.ItemId, request.Payload.Sources);
        await waitForProjection(request.Payload.Sources.Except(new[] { request.ItemId }));
    }

    /// <summary>
    /// The condition passed in is true while any source is not yet Indexed. AllAsync over no rows
    /// yields true, so an empty source set settles at once. The wait grows by 100 ms per attempt,
    /// for example 100, 200, then 300 ms.
    /// </summary>
    private async Task waitForProjection(IEnumerable<Guid> payloadSources) =>
        await PollyHelpers.PollWithTimeout(
            token => _read.Items.Where(dto => payloadSources.Any(guid => dto.Id == guid))
                .AllAsync(dto => dto.Status == PriraTor.WebApps.Indexing.ReadModel.Enums.Status.Indexed, token),
            result => !result,
            TimeSpan.FromSeconds(30),
            wait: i => TimeSpan.FromMilliseconds(100 * i));

    private async Task waitForActionsToFinish(CancellationToken cancellationToken, List<Guid> processors)
    {
        // The optimistic timeout only stops work that observes ct, which is why the loop checks it
        // and passes it to the reloads and delays.
        await Policy.TimeoutAsync(TimeSpan.FromSeconds(60), Polly.Timeout.TimeoutStrategy.Optimistic,
            (context, span, result) => result)
            .ExecuteAsync(async ct =>
            {
                while (!ct.IsCancellationRequested)
                {
                    var awaiting =
                        await _read.ProcessorsV2
                            .Include(s => s.Stages)
                            .Where(dto => processors.Any(guid => dto.Id == guid))
                            .ToListAsync(cancellationToken);

                    if (awaiting.Any())
                    {
                        foreach (var processorDto in awaiting)
                        {
                            // The context hands back entities it already tracks without refreshing
                            // their values, so each one is reloaded to see its current status.
                            await _read.Entry(processorDto).ReloadAsync(ct);
                        }

                        // Waiting continues until every processor is in the read model and none
                        // has status Running.
                        if (awaiting.Count == processors.Count && awaiting.All(y => y.Status != Domain.ProcessorV2.Status.Running))
                        {
                            foreach (var processorDto in awaiting)
                            {
                                foreach (var processorStageDto in processorDto.Stages)
                                {
                                    // Stages loaded through Include are tracked too, so they are
                                    // reloaded before their failure status is checked.
                                    await _read.Entry(processorStageDto).ReloadAsync(ct);
                                }
                            }

                            if (awaiting.Any(s => (s.Stages.Any(a => a.Status == Domain.ProcessorV2.StageStatus.Failed))))
                            {
                                throw new Exception("An error occurred while running pre-merge hooks. An action failed to execute. Processors:" +
                                                    string.Join(",", awaiting));
                            }

                            break;
                        }

                        await Task.Delay(100, ct);    
                    }
                    
                }
            }, cancellationToken);

       
    }

    private async Task<List<Guid>> HandlePreMerge(IEnumerable<Guid> mergedItemIds)
    {
        var processors = new List<Guid>();

        foreach (var id in mergedItemIds)
        {
            var preMerge = await _mediator.Send(
                new HandleHookActionRequest(id, HookActionType.PreMerge, null, null));

            if (preMerge.Result == HookActionResultType.WaitForAction)
            {
                // A WaitForAction result is expected to carry a processor id.
                processors.Add(preMerge.ProcessorId!.Value);
            }
        }

        return processors;
    }

    private async Task guard(MergeItems request)
    {
        // Collects the distinct queues of the target and its sources.
        var queueIds = await _read.Items
            .Where(i => i.Id == request.ItemId || request.Payload.Sources.Any(s => s == i.Id))
            .Select(dto => dto.Queue.Id)
            .Distinct()
            .ToListAsync();

        // The count is zero when none of the ids exist and above one when the items span queues;
        // both give 400.
        if (queueIds.Count() != 1)
        {
            throw new HttpResponseException(HttpStatusCode.BadRequest);
        }

        // The caller needs view rights on that single queue, or the request ends with 403.
        if (!_authz.Authorize(_user, IndexingResource.ForQueue(queueIds.First()), "http://webapps.prirator.com/authorization/operations/indexing/queue#view"))
            throw new HttpResponseException(HttpStatusCode.Forbidden);
    }
}
