/*
 * Copies the connector's OAuth settings onto the integration library's OAuth 2 options object,
 * renaming the endpoint and redirect fields as it goes, for code that needs the library's options
 * type.
 */
using PriraTor.Connectors.IxlevanAuthority.Purchases.Authentication;
using PriraTor.Integrations.Authentication.OAuth2;
using System.Linq;

namespace PriraTor.Connectors.IxlevanAuthority.Authentication
{
    internal static class OAuthAuthenticationOptionsMapper
    {
        public static OAuth2AuthenticationOptions Map(OAuthAuthenticationOptions options)
        {
            // Client authentication is always set to PostValues, whatever the source options hold.
            // A null OAuthScopes gives a null Scope rather than an empty array.
            var result = new OAuth2AuthenticationOptions
            {
                GrantType = options.GrantType,
                AuthorizationEndpointUri = options.AuthorisationEndpoint,
                TokenEndpointUri = options.TokenEndpoint,
                ClientAuthenticationMethod = ClientAuthenticationMethods.PostValues,

                ClientId = options.ClientId,
                ClientSecret = options.ClientSecret,
                Username = options.Username,
                Password = options.Password,
                DesktopRedirectUri = options.RedirectUri,
                Scope = options.OAuthScopes?.ToArray(),
                IgnoreSslCertificateErrors = options.IgnoreSslCertificateErrors,
            };

            return result;
        }
    }
}
