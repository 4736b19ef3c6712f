// Written for the build: IndexingProcessingController sends CancelPreProcessorRequest and nothing handled it.
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.Processing.PreProcessing;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing.Handlers
{
    /// <summary>
    /// Cancels a pre-processor, checked as a skip is: a running job is cancelled by the coordinator, which records
    /// it cancelled; with none running the pre-processor itself is cancelled. Returns the owning queue's id.
    /// </summary>
    public class CancelPreProcessorHandler(
        IndexingReadContext readModel, IMediator mediator, IStageExecutionCoordinator coordinator,
        IPageManagementService pageManagement, IPermissionsService authz, IPrincipal user) : IRequestHandler<CancelPreProcessorRequest, Guid>
    {
        /// <summary>
        /// The steps run in order. An unknown pre-processor, or a queue type that no indexing page
        /// lists, gives NotFound. The page's Manage permission is checked next, and only then does
        /// any cancellation happen.
        /// </summary>
        public async Task<Guid> Handle(CancelPreProcessorRequest request, CancellationToken cancellationToken)
        {
            // One projection fetches only the ids that are needed. The running job is searched
            // across all stages as a nullable Guid, so when none is running it reads as null
            // rather than an empty Guid. The id filter applies to the projected Id.
            var preProcessor = await readModel.PreProcessors.Select(p => new
            {
                p.Id,
                Queue = p.Item.Queue.Id,
                QueueType = p.Item.Queue.TypeId,
                Job = p.Stages.SelectMany(s => s.Jobs).Where(j => j.Status == JobStatus.Running).Select(j => (Guid?)j.Id).FirstOrDefault()
            }).FirstOrDefaultAsync(arg => arg.Id == request.ProcessorId, cancellationToken)
                ?? throw new HttpResponseException(HttpStatusCode.NotFound);
            var page = pageManagement.GetPages().OfType<IIndexingPage>().FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == preProcessor.QueueType))
                ?? throw new HttpResponseException(HttpStatusCode.NotFound);
            // A refused caller gets Unauthorized here rather than Forbidden.
            if (!authz.Authorize(user, IndexingResource.ForPage(page.Id), IndexingPageOperations.Manage))
                throw new HttpResponseException(HttpStatusCode.Unauthorized);

            if (preProcessor.Job is { } job)
                await coordinator.CancelJob(job);
            else
                await mediator.Send(new CancelRunningStageCommand(request.ProcessorId), cancellationToken);
            // The owning queue's id is returned whichever cancellation path ran.
            return preProcessor.Queue;
        }
    }
}
