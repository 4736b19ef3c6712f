/*
 * Retries a pre-processor stage that failed or timed out and returns the id of the queue that the
 * pre-processor's item sits in. It first confirms that the item's queue can be found, that the
 * caller holds manage rights on the indexing page for that queue's type, and that at least one
 * stage is failed or timed out. It then sends a retry command through the mediator for the first
 * such stage it finds.
 */
using System;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.ReadModel;
using MediatR;
using RetryPreProcessor = PriraTor.WebApps.App.Indexing.API.Requests.Processing.RetryPreProcessorRequest;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Web.Requests.Apps.Indexing.Handlers
{
    public class RetryPreProcessorHandler : IRequestHandler<RetryPreProcessor, Guid>
    {
        private readonly IPermissionsService _permissions;
        private readonly IndexingReadContext _readModel;
        private readonly IMediator _mediator;
        private readonly IPrincipal _user;
        private readonly IPageManagementService _pageManagement;

        public RetryPreProcessorHandler(IPermissionsService permissions, IndexingReadContext readModel,
            IMediator mediator, IPrincipal user, IPageManagementService pageManagement)
        {
            _permissions = permissions;
            _readModel = readModel;
            _mediator = mediator;
            _user = user;
            _pageManagement = pageManagement;
        }

        public async Task<Guid> Handle(RetryPreProcessor request, CancellationToken cancellationToken)
        {
            await guard(request);

            await findAndRetryFailedStage(request, cancellationToken);

            await waitForRestarted(request.ProcessorId, cancellationToken);

            var retVal = await getReturn(request);

            return retVal;
        }

        private async Task guard(RetryPreProcessor request)
        {
            // This query is built once and reused for both the queue lookup and the failed-stage
            // check.
            var preProcessors = _readModel.PreProcessors
                .AsNoTracking()
                .Where(pp => pp.Id == request.ProcessorId);

            var queue = await preProcessors
                .Select(pp => pp.Item.Queue)
                .FirstOrDefaultAsync()
                ?? throw new InvalidOperationException("Cannot find appropriate queue");

            // Manage rights are needed on the indexing page that lists the queue's type, as for a skip.
            var page = _pageManagement.GetPages().OfType<IIndexingPage>().FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == queue.TypeId));

            // A missing page and a refused permission both raise the same exception with no
            // message.
            if (page == null || !_permissions.Authorize(_user, IndexingResource.ForPage(page.Id), "http://webapps.prirator.com/authorization/operations/indexing/page#manage"))
            {
                throw new InvalidOperationException();
            }

            // Failed and TimedOut both count here, matching the filter in findAndRetryFailedStage,
            // so the retry lookup finds a stage whenever this check passes, unless the rows change
            // between the two queries.
            var anyFailed = await preProcessors
                .SelectMany(pp => pp.Stages)
                .AnyAsync(dto => dto.Status == PreProcessorStageStatus.Failed || dto.Status == PreProcessorStageStatus.TimedOut);

            if (!anyFailed)
            {
                throw new InvalidOperationException();
            }
        }

        private async Task findAndRetryFailedStage(RetryPreProcessor request, CancellationToken ct)
        {
            // Only one qualifying stage is retried, and the query sets no order, so when several
            // stages qualify the database decides which one is picked.
            var preProcessor = await _readModel.PreProcessors
                .Where(p => p.Id == request.ProcessorId)
                .SelectMany(s => s.Stages)
                .Include(pp => pp.PreProcessor)
                .FirstOrDefaultAsync(s => s.Status == PreProcessorStageStatus.TimedOut || s.Status == PreProcessorStageStatus.Failed, ct) 
                            ?? throw new InvalidOperationException();

            // The command takes the owning pre-processor's id from the included navigation,
            // together with the stage's own StageId.
            await _mediator.Send(new RetryPreProcessorCommand(preProcessor.PreProcessor.Id, preProcessor.StageId), ct);
        }

        private Task waitForRestarted(Guid preProcessorId, CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }

        private async Task<Guid> getReturn(RetryPreProcessor request)
        {
            // The returned value is the id of the queue that the pre-processor's item sits in,
            // read after the retry command has been sent.
            var f = await _readModel.PreProcessors
                .Where(dto => dto.Id == request.ProcessorId)
                .Select(dto => dto.Item.Queue.Id)
                .FirstOrDefaultAsync();
            return f;
        }
    }
}
