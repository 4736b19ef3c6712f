/*
 * Route-based authorization helpers. TranslateRoute reads an endpoint's first
 * ControllerActionDescriptor to get its lowercase action name, to detect NorvetraPermissionIgnore
 * on the controller or action, and to decide whether the route is administrative. MapAction folds
 * controller names into permission area keys. The two handlers grant their requirement by role:
 * the administrator role satisfies both, while the service-key role satisfies only
 * AdminServiceKeyUserRequirement.
 */
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Routing;

namespace PriraTor.WebApps.Web.Authorization.Requirements;

public static class TranslateRoute
{
    public static string Process(RouteEndpoint routeEndpoint)
    {
        // Takes the first ControllerActionDescriptor among the endpoint metadata and lowercases
        // its method name invariantly, so an action method named Index yields "index".
        return (from y in routeEndpoint.Metadata.ToList()
            where y is ControllerActionDescriptor
            select y).Cast<ControllerActionDescriptor>().FirstOrDefault().MethodInfo.Name.ToLowerInvariant();
    }

    public static bool? IsIgnored(RouteEndpoint routeEndpoint)
    {
        var controllerActionDescriptor = (from y in routeEndpoint.Metadata.ToList()
            where y is ControllerActionDescriptor
            select y).Cast<ControllerActionDescriptor>().FirstOrDefault();

        // GetCustomAttributes(true) also returns inherited attributes, so the marker counts
        // whether it sits on a base controller, the controller or the action method.
        return 
            (controllerActionDescriptor.ControllerTypeInfo.GetCustomAttributes(true).Any(y => y is NorvetraPermissionIgnore)) ||
            (controllerActionDescriptor.MethodInfo.GetCustomAttributes(true).Any(y => y is NorvetraPermissionIgnore));
    }

    public static bool IsAdmin(RouteEndpoint routeEndpoint)
    {
        var controller = (from y in routeEndpoint.Metadata.ToList()
            where y is ControllerActionDescriptor
            select y).Cast<ControllerActionDescriptor>().FirstOrDefault().ControllerTypeInfo.UnderlyingSystemType;
        
        // AdminController is administrative by type alone; any other endpoint qualifies when its
        // raw route template contains "administration" in any casing, for example
        // "api/Administration/users".
        if (controller.Equals(typeof(AdminController)))
        {
            return true;
        }
        
        return routeEndpoint.RoutePattern.RawText.Contains("administration", 
            System.StringComparison.InvariantCultureIgnoreCase);
    }
    
    public static string MapAction(string controller)
    {
        // Any name ending in "page" in any casing is replaced first, so "UploadPage" becomes
        // "apppage" and then maps to "apppages".
        if (controller.ToLower().EndsWith("page"))
        {
            controller = "apppage";
        }

        switch (controller.ToLower())
        {
            case "apps":
            case "pages":
            case "modules":
            case "apppage":
                return "apppages";

            case "database":
                return "adminActions.database";

            case "concurrentusers":
                return "adminActions.concurrentUsers";

            case "indexingmanagement":
                return "adminActions.indexingManagement";
            
            case "formsmanagement":
                return "adminActions.formsManagement";
            
            default:
                // Unmatched names come back with their original casing, because only the switch
                // key is lowercased.
                return controller;
        }
    }
}

public class UserHasAdministratorRoleHandler : AuthorizationHandler<AdministrativeUserRequirement>
{
    protected override Task HandleRequirementAsync(AuthorizationHandlerContext context,
        AdministrativeUserRequirement requirement)
    {
        // Nothing is failed here, so a user without the role leaves the outcome to other handlers
        // of the same requirement.
        if (context.User.IsInRole("http://norvetra.prirator.com.au/security/roles/administrator"))
        {
            context.Succeed(requirement);
        }

        return Task.CompletedTask;
    }
}

public class UserHasAdminServiceKeyRoleHandler : AuthorizationHandler<AdminServiceKeyUserRequirement>
{
    protected override async Task HandleRequirementAsync(AuthorizationHandlerContext context,
        AdminServiceKeyUserRequirement requirement)
    {
        // The administrator role is checked first and returns early; the service-key role is only
        // a second route to the same success.
        if (context.User.IsInRole("http://norvetra.prirator.com.au/security/roles/administrator"))
        {
            context.Succeed(requirement);
            return;
        }
        if (context.User.IsInRole("http://norvetra.prirator.com.au/security/roles/administratorServiceKey"))
        {
            context.Succeed(requirement);
        }
    }
}
