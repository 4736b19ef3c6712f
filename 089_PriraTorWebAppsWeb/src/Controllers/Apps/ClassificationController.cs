/*
 * Shows one classification page, chosen by id from all configured pages. The page must exist, must
 * be a classification page, and the user must hold the view operation on it before the view is
 * rendered.
 */
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Classification;
using PriraTor.WebApps.Authorization.Contracts.Pages.Classification;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Filters;
using PriraTor.WebApps.License.Filters;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PriraTor.WebApps.Web.Controllers.Apps
{
    [Licensed("DCA")]
    [Authorize]
    [PageEnabledFilter]
    [Route("app/classification")]
    public class ClassificationController : Controller
    {
        private readonly IPermissionsService _permissions;
        private readonly IPageManagementService _pageManagement;

        public ClassificationController(IPermissionsService permissions, IPageManagementService pageManagement)
        {
            _permissions = permissions;
            _pageManagement = pageManagement;
        }

        [HttpGet]
        [Route("{pageId}")]
        public async Task<ActionResult> Index(string pageId)
        {
            var pages = _pageManagement.GetPages();
            // Pages of other kinds with the same id are skipped by OfType, so they also give
            // NotFound.
            var page = pages.OfType<IClassificationPage>().FirstOrDefault(p => p.Id == pageId);
            if (page == null)
                return NotFound();

            // A denied user gets the same NotFound as for a missing page, so both cases look alike
            // to the caller.
            if (!_permissions.Authorize(User, ClassificationResource.ForPage(pageId), "http://webapps.prirator.com/authorization/operations/classification/page#view"))
                return NotFound();
            
            // Title and id go into ViewBag for the layout, while the page itself is the model.
            ViewBag.Title = page.Name;
            ViewBag.PageId = page.Id;
            return View(page);
        }
    }
}
