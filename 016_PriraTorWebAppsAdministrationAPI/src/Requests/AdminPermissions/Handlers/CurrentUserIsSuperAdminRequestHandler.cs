/*
 * Answers whether the current principal counts as a super admin by negating the permission
 * service's HasPermissions check.
 */
using System.Security.Principal;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.AdminPermissions.Handlers;

public class CurrentUserIsSuperAdminRequestHandler : IRequestHandler<CurrentUserIsSuperAdminRequest, bool>
{
    private readonly IPrincipal _user;
    private readonly IAdminPermissionService _adminPermissionService;

    public CurrentUserIsSuperAdminRequestHandler(IPrincipal user, IAdminPermissionService adminPermissionService)
    {
        _user = user;
        _adminPermissionService = adminPermissionService;
    }

    /// <inheritdoc />
    public async Task<bool> Handle(CurrentUserIsSuperAdminRequest request, CancellationToken cancellationToken)
    {
        // This is true when the service reports no permissions for the caller. The delete guard
        // and the feature handler branch on the same call.
        return !_adminPermissionService.HasPermissions(_user);
    }
}
