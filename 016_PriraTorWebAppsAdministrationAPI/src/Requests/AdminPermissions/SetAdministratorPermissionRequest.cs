/*
 * MediatR request with no response value that carries one AdminUserPermissionModel, set in the
 * constructor and read-only afterwards.
 */
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using MediatR;
namespace PriraTor.WebApps.Administration.API.Requests.AdminPermissions;

public class SetAdministratorPermissionRequest : IRequest
{
    public SetAdministratorPermissionRequest(AdminUserPermissionModel userPermission)
    {
        UserPermission = userPermission;
    }

    public AdminUserPermissionModel UserPermission { get; }
}
