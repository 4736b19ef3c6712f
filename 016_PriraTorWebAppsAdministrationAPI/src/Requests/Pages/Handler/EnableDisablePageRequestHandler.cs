/*
 * Enables or disables a batch of app pages as a MediatR request handler. Guard first requires edit
 * permission on every requested id. Handle then narrows the stored pages to those whose state
 * would actually change. For enabling, it checks licences per page type before anything is
 * written. After the change is persisted, the legacy queue facade and indexing permission cache
 * are cleared if any RIA page was touched, and the changed pages come back as models.
 */
using System.Net;
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authorization.Contracts.Administration;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Domain;
using PriraTor.WebApps.License;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using System.Security.Principal;
using PriraTor.WebApps.IndexingPermissions;
using PriraTor.WebApps.Services;
using PriraTor.WebApps.Web.Helpers.Apps.Indexing;
using PriraTor.WebApps.Web.Helpers.Apps.Indexing.Rules;

namespace PriraTor.WebApps.Administration.API.Requests.Pages.Handler
{
    public static class EnableDisablePageRequestHandler
    {
        public class Handler : IRequestHandler<EnableDisablePagesRequest, DomainOperationResult<List<AppPageModel>>>
        {
            private readonly IPageService _pageService;
            private readonly LegacyQueueCreationFacade _legacyQueueCreationFacade;
            private readonly IIndexingPermissionCache _indexingPermissionCache;
            private readonly ILicenseService _licenseService;
            private readonly IPrincipal _user;
            private readonly IPermissionsService _permissionsService;
            private readonly IAdminPermissionService _adminPermissionService;

            public Handler(
                IPageService pageService,
                LegacyQueueCreationFacade legacyQueueCreationFacade,
                IIndexingPermissionCache indexingPermissionCache,
                ILicenseService licenseService,
                IPrincipal user,
                IPermissionsService permissionsService,
                IAdminPermissionService adminPermissionService)
            {
                _pageService = pageService;
                _legacyQueueCreationFacade = legacyQueueCreationFacade;
                _indexingPermissionCache = indexingPermissionCache;
                _licenseService = licenseService;
                _user = user;
                _permissionsService = permissionsService;
                _adminPermissionService = adminPermissionService;
            }

            public async Task<DomainOperationResult<List<AppPageModel>>> Handle(EnableDisablePagesRequest request, CancellationToken cancellationToken)
            {
                // Authorization is checked against the requested ids, not the pages found, and
                // failure throws a 401 instead of returning an error result.
                Guard(request.PageIds);

                // Ids that match no page are dropped silently, and a repeated id does not yield
                // the page twice because the filter runs over the page list.
                var pages = _pageService.GetPages().Where(page => request.PageIds.Contains(page.Id)).ToList();

                if (request.Enabled)
                {
                    // Pages that are already enabled are left out, so they are neither counted
                    // against the licence nor returned.
                    pages = pages.Where(page => !page.Enabled).ToList();

                    var validationResult = ValidateAllPagesCanBeEnabled(pages);
                    if (validationResult.NotSuccessful)
                    {
                        // Returning here means no page is changed when any page type fails its
                        // licence check.
                        return validationResult.WithValue<List<AppPageModel>>(null);
                    }
                }
                else
                {
                    pages = pages.Where(page => page.Enabled).ToList();
                }

                var processedPages = new List<AppPageModel>();

                // This still runs with an empty array when every requested page was already in the
                // target state.
                await _pageService.EnableDisablePages(pages.Select(y => y.Id).ToArray(), request.Enabled);

                // Only a change to an RIA page requires resetting the legacy queue and the
                // indexing permission cache, so other page types skip this.
                var processedRIAPage = pages.Any(y => y is RIAPage);
                if (processedRIAPage)
                {
                    _legacyQueueCreationFacade.Clear();
                    await _indexingPermissionCache.ClearPermissions();
                }

                foreach (var page in pages)
                {
                    processedPages.Add(AppPageModel.ConvertToAppPageModel(page));
                }
                
                return DomainOperationResult.Success(processedPages);
            }
            
            private void Guard(IEnumerable<string> pageIds)
            {
                // All stops at the first id that is not authorized, and an empty id list passes.
                var isAuthorized = pageIds.All(pageId => _permissionsService.Authorize(_user, AppPageOwnerResource.ForPage(pageId), "http://webapps.prirator.com/authorization/operations/page#edit"));
                if (!isAuthorized)
                {
                    throw new HttpResponseException(HttpStatusCode.Unauthorized, "Unable to edit this page");
                }   
            }


            private DomainOperationResult ValidateAllPagesCanBeEnabled(IEnumerable<IAppPage> pagesToEnable)
            {
                // quite layered because some app pages use shared licenses
                var appPageTypes = pagesToEnable.GroupBy(x => x.PageType);

                // Pages are grouped by type because the licence is looked up per page type, and
                // the first failing type ends the check with its error.
                foreach (var page in appPageTypes)
                {

                    // Indexing delivery pages are enabled without any licence lookup.
                    if (page.Key == PageType.IndexingDeliveryPage)
                    {
                        continue;
                    }

                    var (licence, pagesBeingEnabled) = _licenseService.GetModuleLicenceAndEnabledUsedInstanceCount(page.Key.ToString());
                    
                    if (!licence.Enabled)
                    {
                        return DomainOperationResult.Error($"{licence?.Module?.FullName} ({licence?.Module?.ShortName}) requires an active licence before any pages can be enabled");
                    }

                    // The pages were already filtered to disabled ones, so this equals the group
                    // size. With MaxPages 5, a count of 4 from the licence service and 2 pages
                    // being enabled, 6 exceeds 5 and the request fails.
                    var pagesInTotalBeingEnabled = page.Count(x => !x.Enabled);
                    // A MaxPages of zero or less places no limit on the page count.
                    if (licence.MaxPages > 0 && pagesInTotalBeingEnabled + pagesBeingEnabled > licence.MaxPages)
                    {
                        return DomainOperationResult.Error($"Licence for {licence?.Module?.FullName} ({licence?.Module?.ShortName}) is limited to {licence.MaxPages} enabled pages");
                    }
                }

                return DomainOperationResult.Success();
            }
        }
    }
}
