/*
 * Handles an enable-page request by finding the page by id, setting Enabled to true and saving it
 * through the page service. Only for RIAPage pages, it then clears the legacy queue facade and
 * awaits clearing of the indexing permission cache. It finishes by returning the page as an API
 * model.
 */
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.IndexingPermissions;
using PriraTor.WebApps.Web.Helpers.Apps.Indexing;
using MediatR;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Administration.API.Requests.Pages.Handler
{
    public static class EnablePageHandler
    {
        public class Handler : IRequestHandler<EnablePageRequest, AppPageModel>
        {
            private readonly IPageService _pageService;
            private readonly LegacyQueueCreationFacade _legacyQueueCreationFacade;
            private readonly IIndexingPermissionCache _indexingPermissionCache;

            public Handler(IPageService pageService,
                LegacyQueueCreationFacade legacyQueueCreationFacade,
                IIndexingPermissionCache indexingPermissionCache)
            {
                _pageService = pageService;
                _legacyQueueCreationFacade = legacyQueueCreationFacade;
                _indexingPermissionCache = indexingPermissionCache;
            }

            public async Task<AppPageModel> Handle(EnablePageRequest request, CancellationToken cancellationToken)
            {
                // As in the disable handler, an unknown id gives null here, and the next line then
                // throws.
                var page = _pageService.GetPages().FirstOrDefault(p => p.Id == request.PageId);

                page.Enabled = true;

                // The update runs before the clears below, so both caches are emptied only after
                // UpdatePage has returned.
                _pageService.UpdatePage(page);

                // If it is indexing we need to enable any queues in the RI index
                if (page is RIAPage)
                {
                    // Pages of any other type skip both clears and return straight after the
                    // update.
                    _legacyQueueCreationFacade.Clear();
                    // This is the only awaited call in Handle, so for RIAPage pages the returned
                    // task completes only after the permission cache is cleared.
                    await _indexingPermissionCache.ClearPermissions();
                }

                return AppPageModel.ConvertToAppPageModel(page);
            }
        }
    }
}
