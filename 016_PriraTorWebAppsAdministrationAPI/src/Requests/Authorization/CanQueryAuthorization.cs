/*
 * Defines a MediatR request that asks whether authorization queries are possible.
 */
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Authorization
{
    public class CanQueryAuthorization : IRequest<bool>
    {
    }
}
