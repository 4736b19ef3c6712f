/*
 * MediatR request with no response value that carries a single Permission given at construction.
 */
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using MediatR;
namespace PriraTor.WebApps.Administration.API.Requests.AdminPermissions;

public class DeleteAdminPermissionsRequest : IRequest
{
    public DeleteAdminPermissionsRequest(Permission user)
    {
        User = user;
    }

    public Permission User { get; }
}
