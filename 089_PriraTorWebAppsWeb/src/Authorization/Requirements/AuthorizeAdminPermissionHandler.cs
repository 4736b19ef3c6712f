/*
 * Shared admin permission check used by requirement handlers. It calls Succeed or Fail on the
 * given requirement, and on some paths neither, which leaves the outcome to other handlers.
 */
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Routing;
using System.Linq;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Web.Authorization.Requirements
{
    public class AuthorizeAdminPermissionHandler
    {
        private readonly SettingsManager _settings;
        private readonly IAdminPermissionService _adminPermissionService;

        public AuthorizeAdminPermissionHandler(SettingsManager settings, IAdminPermissionService adminPermissionService)
        {
            _settings = settings;
            _adminPermissionService = adminPermissionService;
        }

        public async Task ValidateAdminPermission(AuthorizationHandlerContext context, IAuthorizationRequirement requirement)
        {
            // Without an HttpContext resource there is no action to map, so only the other-admin
            // check can grant success; this path never fails the requirement.
            if (context.Resource == null || !(context.Resource is DefaultHttpContext))
            {
                if (_adminPermissionService.IsOtherAdmin(context.User))
                {
                    context.Succeed(requirement);
                }
                return;
            }

            var httpContext = context.Resource as DefaultHttpContext;
            var endpoint = httpContext.GetEndpoint() as RouteEndpoint;

            // A null result from IsIgnored counts as not ignored; ignored routes are treated like
            // the no-HttpContext case.
            if (TranslateRoute.IsIgnored(endpoint).GetValueOrDefault())
            {
                if (_adminPermissionService.IsOtherAdmin(context.User))
                {
                    context.Succeed(requirement);
                }
                return;
            }

            string route = TranslateRoute.Process(endpoint);
            bool isAdmin = TranslateRoute.IsAdmin(endpoint);

            // Non-admin routes, and users without admin permissions, return here with no decision
            // at all.
            if (!isAdmin || !_adminPermissionService.HasPermissions(context.User))
            {
                return;
            }

            // The permission comes first from an attribute on the action method, then from any
            // such attribute in the endpoint metadata. With neither, the translated route is
            // mapped to an action and that action is checked instead.
            var permission = endpoint.Metadata.ToList()
                .Where(y => y is ControllerActionDescriptor)
                .Cast<ControllerActionDescriptor>()
                .FirstOrDefault()
                .MethodInfo.GetCustomAttributes(typeof(NorvetraPermission), false)
                .Cast<NorvetraPermission>()
                .FirstOrDefault();

            if (permission == null)
            {
                permission = endpoint.Metadata
                    .Where(y => y is NorvetraPermission)
                    .Cast<NorvetraPermission>()
                    .FirstOrDefault();
            }

            bool hasAccess = permission != null
                ? _adminPermissionService.HasAccess(context.User, permission.Permission)
                : _adminPermissionService.HasAccess(context.User, TranslateRoute.MapAction(route));

            // Once a permission has been looked up, the requirement either succeeds or fails
            // outright.
            if (hasAccess)
            {
                context.Succeed(requirement);
            }
            else
            {
                context.Fail();
            }
        }
    }
}
