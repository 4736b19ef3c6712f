/*
 * Action filter that gates a controller action on the module's concurrent-user limit. It first
 * makes sure the request carries a session token the session service recognises, creating a new
 * session if needed. It then asks the concurrent-user service whether this user and session may
 * use the module. Denied requests are redirected to a status page or answered with 403, and
 * allowed ones proceed to the action.
 */
using System.Threading.Tasks;
using PriraTor.WebApps.Session;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;


namespace PriraTor.WebApps.License.ConcurrentUsers;

public class ConcurrentUserCheck : ActionFilterAttribute
{
    private readonly string _module;
    private readonly bool _isRedirect;

    public ConcurrentUserCheck(string module, bool isRedirect = true)
    {
        _module = module;
        _isRedirect = isRedirect;
    }

    public override async Task OnActionExecutionAsync(ActionExecutingContext filterContext,
        ActionExecutionDelegate next)
    {
        var concurrentUserService = filterContext.HttpContext.RequestServices.GetService<IConcurrentUserService>();

        var currentSessionId = filterContext.HttpContext.GetSessionId();
        var sessionService = filterContext.HttpContext.RequestServices.GetService<ISessionService>();
        // An empty token, or one the session service no longer knows, is replaced by a freshly
        // initiated session, so CanUse receives a live token.
        if (string.IsNullOrEmpty(currentSessionId) || !sessionService.TryGet(currentSessionId, out var _, true))
        {
            var session = sessionService!.Initiate(filterContext.HttpContext.User,null);
            filterContext.HttpContext.SetSessionId(session);
            currentSessionId = session.Token;
        }

        var currentUserId = filterContext.HttpContext.User.Identity.Name;
        var moduleAccess = await concurrentUserService.CanUse(_module, currentSessionId, currentUserId);
        if (!moduleAccess)
        {
            var userStatus = concurrentUserService.CurrentUserStatus(_module, currentSessionId, currentUserId);
            
            // Setting Result without calling next short-circuits the pipeline, so the action never
            // runs.
            if (_isRedirect)
            {
                filterContext.Result = new RedirectToRouteResult(new RouteValueDictionary(new
                {
                    controller = "ConcurrentUser",
                    action = "Status",
                    module = _module,
                }));
            }
            else
            {
                // In non-redirect mode the response is status 403 with the module name as its
                // body.
                filterContext.Result = new ObjectResult(_module)
                {
                    StatusCode = StatusCodes.Status403Forbidden
                };
            }

        }
        else
        {
            await next.Invoke();
        }
    }
}
