/*
 * MediatR request carrying no data, answered with the current user's permission strings.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.AdminPermissions;

public class GetCurrentUserPermissionsRequest : IRequest<string[]>
{
}
