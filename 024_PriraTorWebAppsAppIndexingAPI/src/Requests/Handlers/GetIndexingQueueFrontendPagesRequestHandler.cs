/*
 * Decides which indexing pages a queue-selection frontend should offer. The frontend is found by
 * id among the actions of all indexing pages, and the page that owns it supplies the group
 * context; if either lookup fails, the request ends with a 404. The frontend's SelectionType then
 * picks the set: viewable enabled pages, just the owning page, or enabled pages narrowed by group,
 * app page group and an explicit restriction list. The results carry only page id and name.
 */
using System.Net;
using System.Security.Claims;
using System.Security.Principal;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

public class GetIndexingQueueFrontendPagesRequestHandler(
    IPageManagementService pageManagement,
    IPermissionsService authz,
    IPrincipal user,
    SettingsModel settings
) : IRequestHandler<GetIndexingQueueFrontendPagesRequest, IndexingPageModel[]>
{
    public async Task<IndexingPageModel[]> Handle(GetIndexingQueueFrontendPagesRequest request,
        CancellationToken cancellationToken)
    {
        // If several pages hold a frontend with this id, only the first one found is used as the
        // owning page.
        var indexPage =
            pageManagement.GetPages().OfType<IIndexingPage>().FirstOrDefault(p =>
                p.Actions.Any(a => a.Frontends.OfType<QueueSelectionFrontend>().Any(f => f.Id == request.FrontendId)));

        if (indexPage == null)
            throw new HttpResponseException(HttpStatusCode.NotFound);

        var frontend = indexPage.Actions.SelectMany(a => a.Frontends)
            .OfType<QueueSelectionFrontend>()
            .FirstOrDefault(f => f.Id == request.FrontendId);

        if (frontend == null)
            throw new HttpResponseException(HttpStatusCode.NotFound);


        // Global checks view authorization and Enabled per page, with the checks running lazily
        // during ToArray. It returns before the restriction list is applied.
        if (frontend.SelectionType == FrontEndQueueSelectionType.Global)
        {
            var g = pageManagement.GetPages()
                .OfType<IIndexingPage>()
                .Where(p =>
                {
                    return authz.Authorize(user,
                               IndexingResource.ForPage(p.Id),
                               "http://webapps.prirator.com/authorization/operations/indexing/page#view")
                           && p.Enabled;
                });

            return g
                .Select(mapPage)
                .ToArray();
        }


        if (frontend.SelectionType == FrontEndQueueSelectionType.Queue)
        {
            // Queue returns the owning page as it is, with no Enabled check, no authorization
            // check and no restriction list.
            return [mapPage(indexPage)];
        }

        // Every remaining selection type starts from all enabled indexing pages, with no
        // authorization check.
        var results = pageManagement.GetPages()
            .OfType<IIndexingPage>()
            .Where(p => p.Enabled)
            .ToList();

        // Group narrows only when the owning page belongs to a group; if it has none, all enabled
        // pages stay.
        if (frontend.SelectionType == FrontEndQueueSelectionType.Group && indexPage.Group != null)
        {
            var groupList = indexPage.Group.Pages.ToList();
            results = results
                .Where(p => groupList.Contains(p.Id))
                .ToList();
        }

        if (frontend.SelectionType == FrontEndQueueSelectionType.AppQueueGroup)
        {
            // When SpecificGroupId is missing or matches no entry in AppPageGroups, the list is
            // left as it is.
            if (frontend.SpecificGroupId.HasValue)
            {
                var appGroup = settings.AppPageGroups.Where(y => y.Id == frontend.SpecificGroupId.Value)
                    .FirstOrDefault();

                if (appGroup != null)
                {
                    results = results
                        .Where(p => appGroup.Pages.Any(y => y.Identifier == p.Id))
                        .ToList();
                }
            }
        }


        // This is applied after any group narrowing, so a page must pass both filters. A null or
        // empty list leaves the results unchanged.
        if (frontend.RestrictedPageIds?.Any() == true) // If specific page/pages are picked
        {
            results = results
                .Where(p => frontend.RestrictedPageIds.Contains(p.Id))
                .ToList();
        }


        return results.Select(mapPage).ToArray();
    }

    /// <summary>
    /// Only Id and Name are set, so Queues keeps its default value in these results.
    /// </summary>
    private static IndexingPageModel mapPage(IIndexingPage page)
    {
        return new IndexingPageModel()
        {
            Id = page.Id,
            Name = page.Name
        };
    }
}
