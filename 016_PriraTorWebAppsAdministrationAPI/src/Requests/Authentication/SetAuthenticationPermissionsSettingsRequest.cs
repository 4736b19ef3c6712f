/*
 * Defines two MediatR requests that carry new authentication settings to a handler, one for
 * permissions and one for provider settings. Neither returns a value. Each takes its settings
 * object in the constructor and exposes it as a read-only property.
 */
using PriraTor.WebApps.Administration.API.Models.Authentication;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Authentication
{
    public class SetAuthenticationPermissionsSettingsRequest : IRequest
    {
        public SetAuthenticationPermissionsSettingsRequest(AdminAuthenticationPermissionsSettings permissionsSettings)
        {
            PermissionsSettings = permissionsSettings;
        }
        
        public AdminAuthenticationPermissionsSettings PermissionsSettings { get; }
    }
    
    /// <summary>
    /// Provider settings travel in this request in the same way permissions settings travel in the
    /// request above.
    /// </summary>
    public class SetAuthenticationProviderSettingsRequest : IRequest
    {
        public SetAuthenticationProviderSettingsRequest(AdminAuthenticationProviderSettings providerSettings)
        {
            ProviderSettings = providerSettings;
        }
        
        public AdminAuthenticationProviderSettings ProviderSettings { get; }
    }
}
