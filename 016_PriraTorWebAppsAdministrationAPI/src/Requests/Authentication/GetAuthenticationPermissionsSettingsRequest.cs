/*
 * Defines a MediatR request that asks for the administration authentication permissions settings.
 */
using PriraTor.WebApps.Administration.API.Models.Authentication;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Authentication
{
    public class GetAuthenticationPermissionsSettingsRequest : IRequest<AdminAuthenticationPermissionsSettings>
    {
    }
}
