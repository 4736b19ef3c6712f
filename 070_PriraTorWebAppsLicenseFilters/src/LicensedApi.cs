/*
 * Action filter for API actions that lets the action run only when the license is valid and the
 * named module exists and is enabled. Otherwise it substitutes a 403 UnlicensedResult. The license
 * manager is resolved from the request's services on every call. Actions that aren't controller
 * actions, and methods marked with IgnoreLicenseAttribute, pass through unchecked.
 */
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.DependencyInjection;

namespace PriraTor.WebApps.License.Filters
{
    public class LicensedApi : ActionFilterAttribute
    {
        private readonly string _module;

        public LicensedApi(string module)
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

            // Only the action method is inspected, so an IgnoreLicenseAttribute on the controller
            // class does not skip the check.
            var ignoreLicenseAttributes = actionDescriptor.MethodInfo.GetCustomAttributes(typeof(IgnoreLicenseAttribute), true);
            if (ignoreLicenseAttributes.Any())
            {
                return;
            }

            if (licenseManager.Status.Valid && licenseManager.TryGetModule(_module, out var module) && module.Enabled)
                return;

            // Setting Result short-circuits the pipeline, so the action itself never runs.
            filterContext.Result = new UnlicensedResult(_module);

            base.OnActionExecuting(filterContext);
        }
    }
}
