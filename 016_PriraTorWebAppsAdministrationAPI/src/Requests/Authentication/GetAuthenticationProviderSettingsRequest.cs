/*
 * Defines a MediatR request that asks for the administration authentication provider settings.
 */
using PriraTor.WebApps.Administration.API.Models.Authentication;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Authentication
{
    public class GetAuthenticationProviderSettingsRequest : IRequest<AdminAuthenticationProviderSettings>
    {
    }
}
