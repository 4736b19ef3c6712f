// Written for the build: the handler Startup adds for the "administrator" policy's requirement. What an administrator
// the admin permission settings restrict may reach is decided on each request as for the service-key handler
// (AuthorizeAdminPermissionHandler): a refused permission fails the requirement, whatever role the sign-in gave.
using Microsoft.AspNetCore.Authorization;

namespace PriraTor.WebApps.Web.Authorization.Requirements;

public class UserInOtherAdminsRequirementHandler : AuthorizationHandler<AdministrativeUserRequirement>
{
    private readonly AuthorizeAdminPermissionHandler _authorizeAdminHandler;

    public UserInOtherAdminsRequirementHandler(AuthorizeAdminPermissionHandler authorizeAdminHandler)
    {
        _authorizeAdminHandler = authorizeAdminHandler;
    }

    protected override async Task HandleRequirementAsync(AuthorizationHandlerContext context, AdministrativeUserRequirement requirement)
    {
        await _authorizeAdminHandler.ValidateAdminPermission(context, requirement);
    }
}
