/*
 * Answers GetCurrentUserPermissionsRequest by asking the admin permission service for the
 * permissions of the injected principal. The request holds no data, so which user is asked about
 * comes only from the IPrincipal given to the constructor.
 */
using System.Security.Principal;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.AdminPermissions.Handlers;

public class GetCurrentUserPermissionsRequestHandler: IRequestHandler<GetCurrentUserPermissionsRequest, string[]>
{
    private readonly IAdminPermissionService _adminPermissionService;
    private readonly IPrincipal _user;

    public GetCurrentUserPermissionsRequestHandler(
        IAdminPermissionService adminPermissionService,
        IPrincipal user)
    {
        _adminPermissionService = adminPermissionService;
        _user = user;
    }
    
    public async Task<string[]> Handle(GetCurrentUserPermissionsRequest request, CancellationToken cancellationToken)
    {
        var response = _adminPermissionService.GetUserPermissions(_user);
        // ToArray copies the service's result into the string[] the request type promises.
        return response.ToArray();
    }
}
