/*
 * Imports a custom action by loading the indexing page through the mediator, appending the action
 * with its hooks reset, and sending the whole page back as an update. The same action object, with
 * its new empty hooks, is returned.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions;
using MediatR;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Indexing.Request.Handlers
{
    public class ImportCustomActionRequestHandler : IRequestHandler<ImportCustomActionRequest, IndexingCustomAction>
    {
        private IMediator _mediator;

        public ImportCustomActionRequestHandler(IMediator mediator)
        {
            _mediator = mediator;
        }

        public async Task<IndexingCustomAction> Handle(ImportCustomActionRequest request, CancellationToken cancellationToken)
        {
            var indexingPage = await _mediator.Send(new GetIndexingPage.Request(request.PageId), cancellationToken);
            var actions = indexingPage.Actions.ToList();
            // Any hooks carried in by the imported action are dropped before it is stored.
            request.CustomAction.Hooks = new IndexingCustomActionHooks();
            actions.Add(request.CustomAction);
            indexingPage.Actions = actions.ToArray();
            await _mediator.Send(new UpdateIndexingPage(request.PageId, indexingPage), cancellationToken);
            return request.CustomAction;
        }
    }
}
