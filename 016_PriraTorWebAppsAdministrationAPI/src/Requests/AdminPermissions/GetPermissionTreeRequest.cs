/*
 * MediatR request without data, answered by a list of AccessibleFeatureOption items.
 */
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.AdminPermissions;

public class GetPermissionTreeRequest : IRequest<List<AccessibleFeatureOption>>
{
}
