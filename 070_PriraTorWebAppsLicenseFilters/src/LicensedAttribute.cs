/*
 * Action filter that checks the same license conditions as LicensedApi. On failure it redirects to
 * the License controller's Status action instead of returning 403. The license manager comes from
 * the request's services. Actions that aren't controller actions, and methods marked with
 * IgnoreLicenseAttribute, skip the check.
 */
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;

namespace PriraTor.WebApps.License.Filters
{
    public class LicensedAttribute : ActionFilterAttribute
    {
        private readonly string _module;

        public LicensedAttribute(string module)
        {
            _module = module;
        }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            //validate license
            var licenseManager = filterContext.HttpContext.RequestServices.GetService<ILicenseManager>();
            var actionDescriptor = filterContext.ActionDescriptor as ControllerActionDescriptor;
            if (actionDescriptor == null)
            {
                return;
            }

            var ignoreLicenseAttributes = actionDescriptor.MethodInfo.GetCustomAttributes(typeof(IgnoreLicenseAttribute), true);
            if (ignoreLicenseAttributes.Any())
            {
                return;
            }

            // All three conditions must hold: a valid license whose module is missing or disabled
            // still fails.
            if (licenseManager.Status.Valid && licenseManager.TryGetModule(_module, out var module) && module.Enabled)
                return;

            // The message naming the module travels as a route value, so it can end up in the
            // redirect URL's query string.
            filterContext.Result = new RedirectToRouteResult(new RouteValueDictionary(new
            {
                controller = "License",
                action = "Status",
                message = $"It appears PriraTor WebApps is not licensed for module \"{_module}\""
            }));

            base.OnActionExecuting(filterContext);
        }
    }
}
