/*
 * Skips a pre-processor on behalf of the caller. It reads the pre-processor's queue and queue type
 * from the read model, then finds the indexing page that serves that queue type. It checks that
 * the caller may manage that page, sends the skip command through the mediator and returns the
 * queue's id.
 */
using PriraTor.WebApps.Administration;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.ReadModel;
using MediatR;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.Indexing.ReadModel.PreProcessing;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using System;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing.Handlers
{
    public class SkipPreProcessorHandler(
        IndexingReadContext readModel, IMediator mediator, IPageManagementService pageManagement,
        IPermissionsService authz, IPrincipal user) : IRequestHandler<SkipPreProcessorRequest, Guid>
    {
        private readonly IndexingReadContext _readModel = readModel;
        private readonly IMediator _mediator = mediator;
        private readonly IPageManagementService _pageManagement = pageManagement;
        private readonly IPermissionsService _authz = authz;
        private readonly IPrincipal _user = user;

        public async Task<Guid> Handle(SkipPreProcessorRequest request, CancellationToken cancellationToken)
        {
            // Projects only the id, status, queue id and queue type, so the item and queue
            // navigations are read in the same query without loading them as entities.
            var preProcessor = await _readModel.PreProcessors.Select(p => new
            {
                p.Id,
                p.Status,
                Queue = p.Item.Queue.Id,
                QueueType = p.Item.Queue.TypeId
            }).FirstOrDefaultAsync(arg => arg.Id == request.ProcessorId, cancellationToken);

            if (preProcessor == null)
            {
                throw new HttpResponseException(HttpStatusCode.NotFound);
            }
            // The first indexing page whose queue types include this type decides the permission
            // checked, so if pages share a type, the order from GetPages picks which one applies.
            var page = _pageManagement.GetPages().OfType<IIndexingPage>().FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == preProcessor.QueueType));
            if (page == null)
            {
                throw new HttpResponseException(HttpStatusCode.NotFound);
            }
            // make sure authorized for the page
            if (!_authz.Authorize(_user, IndexingResource.ForPage(page.Id), IndexingPageOperations.Manage))
            {
                throw new HttpResponseException(HttpStatusCode.Unauthorized);
            }
            // This runs only after both lookups and the permission check pass, so a missing record
            // or unauthorized caller never reaches the command.
            await _mediator.Send(new SkipPreProcessorCommand(request.ProcessorId), cancellationToken);

            // Returns the queue id from the projection read before the skip, not the pre-processor
            // id that came in.
            return preProcessor.Queue;
        }
    }
}
