/*
 * MediatR request without data whose handler replies with a boolean.
 */
using MediatR;
namespace PriraTor.WebApps.Administration.API.Requests.AdminPermissions;

public class CurrentUserIsSuperAdminRequest : IRequest<bool>
{
}
