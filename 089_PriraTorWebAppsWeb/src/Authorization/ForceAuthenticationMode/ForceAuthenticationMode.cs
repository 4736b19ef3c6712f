/*
 * Gates MVC actions behind authentication while the process-wide static switch is on, and lets
 * every action run unchanged while it is off. An action runs when the current user is already
 * authenticated, or the default scheme succeeds, or the "API Key" scheme succeeds, unless
 * configuration turns that scheme off. Any other request gets a 401. The same flag is read by
 * ForceAuthenticationModeRequirement.
 */
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace PriraTor.WebApps.Web.Authorization.ForceAuthenticationMode
{
    public class ForceAuthenticationMode : ActionFilterAttribute
    {
        /// <summary>
        /// Static, so one setting applies to every request and every use of this attribute.
        /// </summary>
        public static bool IsInForceAuthenticationMode { get; set; }

        public override async Task OnActionExecutionAsync(ActionExecutingContext filterContext, ActionExecutionDelegate next)
        {
            if (IsInForceAuthenticationMode)
            {
                await handleAuthentication(filterContext, next);
                return;
            }

            await next.Invoke();            
        }

        private async Task handleAuthentication(ActionExecutingContext filterContext, ActionExecutionDelegate next)
        {
            var result = await filterContext.HttpContext.AuthenticateAsync();

            var authenticated = await isAuthenticated(filterContext);
            if (!authenticated)
            {
                // Setting Result without calling next short-circuits the pipeline, so the action
                // never runs.
                filterContext.Result = new StatusCodeResult((int) HttpStatusCode.Unauthorized);
                return;
            }

            await next.Invoke();
        }

        private async Task<bool> isAuthenticated(ActionExecutingContext filterContext)
        {

            if (filterContext.HttpContext.User.Identity.IsAuthenticated)
                return true;
            
            var result = await filterContext.HttpContext.AuthenticateAsync();
            if (result.Succeeded)
            {
                // The principal is put on HttpContext.User so later filters and the action see the
                // authenticated user.
                filterContext.HttpContext.User = result.Principal;
                return true;
            }

            var configuration = filterContext.HttpContext.RequestServices.GetService<IConfiguration>();
            // A missing setting falls back to true. A missing configuration service or section
            // gives null, which also goes on to try the API key.
            var requestApiKey = configuration?.GetSection("Authentication")?.GetValue<bool?>("EnableApiKey", true);

            // Only an explicit false stops the API-key attempt.
            if (requestApiKey.HasValue && !requestApiKey.Value)
            {
                return false;
            }

            result = await filterContext.HttpContext.AuthenticateAsync("API Key");
            if (result.Succeeded)
            {
                filterContext.HttpContext.User = result.Principal;
                return true;
            }

            return false;
        }
    }
}
