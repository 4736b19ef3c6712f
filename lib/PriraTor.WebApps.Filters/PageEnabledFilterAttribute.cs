using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;

namespace PriraTor.WebApps.Filters
{
    /// <summary>
    /// Answers 404 for an action whose route names a page ("pageId": a page id, or a forms page's
    /// link id or alias) that does not exist or is disabled. A link's page passes whatever the
    /// link's own state: its action answers a disabled or expired link. Actions without a pageId pass.
    /// </summary>
    public class PageEnabledFilterAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext context)
        {
            if (!context.RouteData.Values.TryGetValue("pageId", out var value) || value is not string pageId)
            {
                return;
            }

            var pages = context.HttpContext.RequestServices.GetRequiredService<IPageLocator>();
            var page = pages.GetPage(pageId);
            if (page is ILinkedFormsPage linked)
            {
                page = linked.Page;
            }
            if (page == null || !page.Enabled)
            {
                context.Result = new NotFoundResult();
            }
        }
    }
}
