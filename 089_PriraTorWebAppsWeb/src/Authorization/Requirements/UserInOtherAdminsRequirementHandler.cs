// Written for the build: the handler Startup adds for the "administrator" policy's requirement, for users who are
// not in the administrator role but are among the other administrators the admin permission settings name; what
// they may reach is decided as for the service-key handler (AuthorizeAdminPermissionHandler).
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
        // Administrators are let through by UserHasAdministratorRoleHandler.
        if (context.User.IsInRole("http://norvetra.prirator.com.au/security/roles/administrator"))
            return;

        await _authorizeAdminHandler.ValidateAdminPermission(context, requirement);
    }
}
