/*
 * MediatR request without data whose handler returns one AdminPermissionsModel.
 */
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using MediatR;
namespace PriraTor.WebApps.Administration.API.Requests.AdminPermissions;

public class GetAdministratorSettingsRequest : IRequest<AdminPermissionsModel>
{
}
