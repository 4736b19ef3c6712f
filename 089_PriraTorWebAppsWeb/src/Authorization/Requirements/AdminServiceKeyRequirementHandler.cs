/*
 * Handles the service-key requirement for admin API actions. Users in the administrator role go
 * through the shared admin permission check and then succeed. Users in the service-key role
 * succeed only when the action carries an access-key permission attribute whose entity name
 * matches their EntityName claim, and the route or query value that the attribute names matches
 * their EntityId claim. Everyone else fails.
 */
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Routing;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Web.Authorization.Requirements
{
    public class AdminServiceKeyRequirementHandler : AuthorizationHandler<AdminServiceKeyUserRequirement>
    {
        private readonly AuthorizeAdminPermissionHandler _authorizeAdminHandler;

        public AdminServiceKeyRequirementHandler(AuthorizeAdminPermissionHandler authorizeAdminHandler)
        {
            _authorizeAdminHandler = authorizeAdminHandler;
        }

        protected override async Task HandleRequirementAsync(AuthorizationHandlerContext context, AdminServiceKeyUserRequirement requirement)
        {
            if (context.User.IsInRole("http://norvetra.prirator.com.au/security/roles/administrator"))
            {
                await _authorizeAdminHandler.ValidateAdminPermission(context, requirement);
                context.Succeed(requirement);
                return;
            }

            if (!context.User.IsInRole("http://norvetra.prirator.com.au/security/roles/administratorServiceKey"))
            {
                context.Fail();
                return;
            }

            // The resource is taken to be the request's HttpContext and the endpoint a routed
            // controller action; the action's descriptor supplies the method that carries the
            // attribute.
            var httpContext = context.Resource as DefaultHttpContext;
            var endpoint = httpContext.GetEndpoint() as RouteEndpoint;

            var accessKeyPermission = endpoint.Metadata.ToList()
                .Where(y => y is ControllerActionDescriptor)
                .Cast<ControllerActionDescriptor>()
                .FirstOrDefault()
                .MethodInfo.GetCustomAttributes(typeof(NorvetraAccessKeyPermission), false)
                .Cast<NorvetraAccessKeyPermission>()
                .FirstOrDefault();

            // A service key that reaches an action without the attribute both fails the
            // requirement and throws, so the request errors instead of getting a plain denial.
            if (accessKeyPermission == null)
            {
                context.Fail();
                throw new Exception("Route setup incorrectly");
            }

            string entityName = context.User.Claims.FirstOrDefault(y => y.Type == "EntityName")?.Value;
            // Comparisons here ignore case, so an EntityName claim of "Queue" matches an attribute
            // entity name of "queue".
            if (!string.Equals(entityName, accessKeyPermission.EntityName, StringComparison.InvariantCultureIgnoreCase))
            {
                context.Fail();
                return;
            }

            string entityId = context.User.Claims.FirstOrDefault(y => y.Type == "EntityId")?.Value;

            if (accessKeyPermission.EntityIdProp.Contains("."))
            {
                throw new NotImplementedException("Unable to look through request objects");
            }

            // The id is read from the route value named by EntityIdProp, and from the query string
            // only when that value is missing or empty. For example, EntityIdProp "id" with route
            // id "AB12" and an EntityId claim of "ab12" succeeds.
            string requestedEntityId = httpContext.GetRouteValue(accessKeyPermission.EntityIdProp)?.ToString();
            if (string.IsNullOrEmpty(requestedEntityId))
            {
                requestedEntityId = httpContext.Request.Query
                    .Where(y => y.Key == accessKeyPermission.EntityIdProp)
                    .FirstOrDefault()
                    .Value;
            }

            if (!string.Equals(requestedEntityId, entityId, StringComparison.InvariantCultureIgnoreCase))
            {
                context.Fail();
                return;
            }

            context.Succeed(requirement);
        }
    }
}
