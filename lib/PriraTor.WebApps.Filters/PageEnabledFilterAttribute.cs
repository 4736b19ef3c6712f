using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Administration.Pages;

namespace PriraTor.WebApps.Filters
{
    /// <summary>
    /// Answers 404 for an action whose route names a page ("pageId") that does not exist or is
    /// disabled. Actions without a pageId pass.
    /// </summary>
    public class PageEnabledFilterAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext context)
        {
            if (!context.RouteData.Values.TryGetValue("pageId", out var value) || value is not string pageId)
            {
                return;
            }

            var pages = context.HttpContext.RequestServices.GetRequiredService<IPageManagementService>();
            var page = pages.GetPage(pageId);
            if (page == null || !page.Enabled)
            {
                context.Result = new NotFoundResult();
            }
        }
    }
}
