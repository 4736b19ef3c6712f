/*
 * Handles a SkipPreProcessor request in four steps. It looks up the processor in the indexing read
 * model, then finds the indexing page whose queue types include the processor's queue type. Next
 * it checks that the user may manage that page, and only then sends a SkipPreProcessorCommand
 * through the mediator. A missing processor or page gives 404 and a failed permission check gives
 * 401. On success it returns the queue id of the processor's item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.Indexing.ReadModel;

namespace PriraTor.WebApps.Web.Requests.Apps.Indexing.Handlers
{
    public class SkipPreProcessorHandler : IRequestHandler<SkipPreProcessor, Guid>
    {
        private const string ManageOperation = "http://webapps.prirator.com/authorization/operations/indexing/page#manage";

        private readonly IndexingReadContext _readModel;
        private readonly IMediator _mediator;

        private readonly IPageManagementService _pageManagement;
        private readonly IPermissionsService _authz;
        private readonly IPrincipal _user;

        public SkipPreProcessorHandler(IndexingReadContext readModel, IMediator mediator, IPageManagementService pageManagement, IPermissionsService authz, IPrincipal user)
        {
            _readModel = readModel;
            _mediator = mediator;
            _pageManagement = pageManagement;
            _authz = authz;
            _user = user;
        }

        public async Task<Guid> Handle(SkipPreProcessor request, CancellationToken cancellationToken)
        {
            // Projects just the ids and the item's queue id and type into an anonymous object, so
            // the query does not load a whole entity.
            var preProcessor = await _readModel.PreProcessors.Select(p => new {p.Id, p.Status, Queue = p.Item.Queue.Id, QueueType = p.Item.Queue.TypeId})
                                               .FirstOrDefaultAsync(p => p.Id == request.ProcessorId, cancellationToken);

            if (preProcessor == null)
                throw new HttpResponseException(HttpStatusCode.NotFound);

            // Scans only pages that are IIndexingPage. If several list the same queue type, the
            // first one found is used.
            var page = _pageManagement.GetPages().OfType<IIndexingPage>().FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == preProcessor.QueueType));

            if (page == null)
                throw new HttpResponseException(HttpStatusCode.NotFound);
            
            // Permission is checked against the page's resource, not the processor's, so manage
            // rights on the page cover every processor in its queues.
            if(!_authz.Authorize(_user, IndexingResource.ForPage(page.Id), ManageOperation))
                throw new HttpResponseException(HttpStatusCode.Unauthorized);
 
            await _mediator.Send(new SkipPreProcessorCommand(request.ProcessorId), cancellationToken);

            // The queue id comes from the record read before the command was sent.
            return preProcessor.Queue;
        }
    }
}
