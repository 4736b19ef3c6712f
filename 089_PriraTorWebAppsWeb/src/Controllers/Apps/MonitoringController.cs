/*
 * Serves the browse view of a configured monitoring page at app/monitor/pages/{pageId}. The action
 * finds the monitoring page by id, checks the caller's view permission on that page's resource,
 * and renders the view with the page as model. The class attributes require an authenticated user,
 * the page-enabled filter and the "MTF" license.
 */
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Monitoring;
using PriraTor.WebApps.Authorization.Contracts.Pages.Monitoring;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Filters;
using PriraTor.WebApps.License.Filters;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PriraTor.WebApps.Web.Controllers.Apps;

[Authorize]
[PageEnabledFilter]
[Licensed("MTF")]
public class MonitoringController : Controller
{
    private readonly IPermissionsService _permissions;
    private readonly IPageManagementService _pageManagement;

    public MonitoringController(IPermissionsService permissions, IPageManagementService pageManagement)
    {
        _permissions = permissions;
        _pageManagement = pageManagement;
    }

    [HttpGet]
    [Route("app/monitor/pages/{pageId}")]
    public IActionResult Index(string pageId)
    {
        var page = _pageManagement.GetPages()
            .OfType<IMonitoringPage>()
            .FirstOrDefault(p => p.Id == pageId);
        // An unknown page and a denied permission both return NotFound, so the response does not
        // show whether a page exists to a caller who cannot view it.
        if (page is null) return NotFound();

        if (!_permissions.Authorize(User, MonitoringResource.ForPage(pageId), "http://webapps.prirator.com/authorization/operations/monitoring/page#view"))
        {
            return NotFound();
        }

        ViewBag.Title = page.Name;
        ViewBag.SubTitle = "Browse";
        return View(page);
    }
}
