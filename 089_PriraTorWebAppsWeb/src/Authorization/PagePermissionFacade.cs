/*
 * Decides whether the current user may view an app page. The principal, permission service and
 * settings are fixed at construction, so one instance answers for one user only. CanView first
 * rejects missing or disabled pages. Unless settings show app pages to anonymous users, it also
 * rejects unauthenticated users. It then picks a resource and a view operation by page type and
 * asks the permission service. Legacy pages are instead checked against their own user and group
 * lists.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Barcode;
using PriraTor.WebApps.Administration.Pages.Classification;
using PriraTor.WebApps.Administration.Pages.Dashboard;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Monitoring;
using PriraTor.WebApps.Administration.Pages.QuickLinks;
using PriraTor.WebApps.Administration.Pages.Upload;
using PriraTor.WebApps.Authorization.Contracts.Pages.Barcode;
using PriraTor.WebApps.Authorization.Contracts.Pages.Classification;
using PriraTor.WebApps.Authorization.Contracts.Pages.Coversheet;
using PriraTor.WebApps.Authorization.Contracts.Pages.Dashboard;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.Contracts.Pages.Monitoring;
using PriraTor.WebApps.Authorization.Contracts.Pages.QuickLinks;
using PriraTor.WebApps.Authorization.Contracts.Pages.Upload;
using PriraTor.WebApps.Authorization.PermissionService;
using System.Linq;
using System.Security.Principal;

using MonitoringResource = PriraTor.WebApps.Authorization.Contracts.Pages.Monitoring.MonitoringResource;
namespace PriraTor.WebApps.Web.Authorization
{
    public class PagePermissionFacade
    {
        private readonly IPermissionsService _permissionService;
        private readonly IPrincipal _user;
        private readonly SettingsModel _settingsModel;

        public PagePermissionFacade(IPermissionsService permissionService, IPrincipal user, SettingsModel settingsModel)
        {
            _permissionService = permissionService;
            _user = user;
            _settingsModel = settingsModel;
        }

        /// <summary>
        /// Case order matters: a page that implements more than one page interface is judged only
        /// by the first case that matches. For example, a page that is both an indexing and a forms
        /// page is authorized with the indexing resource.
        /// </summary>
        public bool CanView(IPage p)
        {
            if (p == null || !p.Enabled)
            {
                return false;
            }

            // Anonymous users pass this gate only when the home-page setting allows it, and they
            // still face the per-type checks below.
            if (!_user.Identity.IsAuthenticated && !_settingsModel.GeneralSettings.HomePageSettings.ShowAppPagesForAnonymousUsers)
            {
                return false;
            }

            // Each case builds a resource from the page id and pairs it with that page type's view
            // operation identifier; the permission service's answer is returned unchanged.
            switch (p)
            {
                case IIndexingPage _:
                    return _permissionService.Authorize(_user, IndexingResource.ForPage(p.Id), "http://webapps.prirator.com/authorization/operations/indexing/page#view");
                case IFormsPage _:
                    return _permissionService.Authorize(_user, FormsResource.ForPage(p.Id), "http://webapps.prirator.com/authorization/operations/forms/page#view");
                case IMonitoringPage monitoringPage:
                    return _permissionService.Authorize(_user, MonitoringResource.ForPage(monitoringPage.Id), "http://webapps.prirator.com/authorization/operations/monitoring/page#view");
                case IQuickLinkPage _:
                    return _permissionService.Authorize(_user, QuickLinkResource.ForPage(p.Id), "http://webapps.prirator.com/authorization/operations/quickLinks/page#view");
                case IUploadPage _:
                    return _permissionService.Authorize(_user, UploadResource.ForPage(p.Id), "http://webapps.prirator.com/authorization/operations/upload/page#view");
                case IDashboardPage _:
                    return _permissionService.Authorize(_user, DashboardResource.ForPage(p.Id), "http://webapps.prirator.com/authorization/operations/dashboard/page#view");
                case IClassificationPage _:
                    return _permissionService.Authorize(_user, ClassificationResource.ForPage(p.Id), "http://webapps.prirator.com/authorization/operations/classification/page#view");
                case IBarcodeCoversheetPage _:
                    return _permissionService.Authorize(_user, CoversheetResource.ForPage(p.Id), "http://webapps.prirator.com/authorization/operations/coversheet/page#view");
                case ICustomBarcodePage _:
                    return _permissionService.Authorize(_user, BarcodeResource.ForPage(p.Id), "http://webapps.prirator.com/authorization/operations/barcode/page#view");
                case LegacyPage legacyPage:
                    return canViewUnknown(legacyPage);
                // Page types not listed above are never viewable.
                default:
                    return false;
            }
        }

        /// <summary>
        /// A legacy page with no permissions object, or with empty allowed-user and allowed-group
        /// lists, is open to everyone who passed CanView's earlier checks. For example, a single
        /// allowed group makes access depend on the page's own UserCanAccess check for this user.
        /// </summary>
        private bool canViewUnknown(LegacyPage unknown)
        {
            if (unknown.Page.Permissions != null
                && (unknown.Page.Permissions.AllowedUsers.Any() || unknown.Page.Permissions.AllowedGroups.Any()))
            {
                return unknown.Page.UserCanAccess(_user);
            }

            return true;
        }
    }
}
