/*
 * Returns the current user's administrative permissions as a string array, or null when none are
 * to be reported. Two gates come first: an unauthenticated principal gets null, and so does one
 * that holds none of three administrator roles. Only then is IAdminPermissionService asked for the
 * user's permissions, which are materialised into an array.
 */
using System.Security.Principal;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Configuration.Handlers;

public class GetCurrentUserPermissionsRequestHandler : IRequestHandler<GetCurrentUserPermissionsRequest, string[]>
{
    private readonly IAdminPermissionService _adminPermissionService;
    private readonly IPrincipal _user;

    public GetCurrentUserPermissionsRequestHandler(IAdminPermissionService adminPermissionService, IPrincipal user)
    {
        _adminPermissionService = adminPermissionService;
        _user = user;
    }

    public async Task<string[]?> Handle(GetCurrentUserPermissionsRequest request, CancellationToken cancellationToken)
    {
        if (!_user.Identity!.IsAuthenticated)
        {
            return null;
        }
        // Holding any one of the three roles is enough to pass this gate.
        if (!_user.IsInRole("http://norvetra.prirator.com.au/security/roles/administrator") &&
            !_user.IsInRole("http://norvetra.prirator.com.au/security/roles/administratorServiceKey") &&
            !_user.IsInRole("http://norvetra.prirator.com.au/security/roles/administratorEditOwner"))
        {
            return null;
        }
        var userPermissions = _adminPermissionService.GetUserPermissions(_user);
        return userPermissions.ToArray();
    }
}
