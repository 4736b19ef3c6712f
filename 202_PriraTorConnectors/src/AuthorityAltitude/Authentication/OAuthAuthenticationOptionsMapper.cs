/*
 * Translates the connector's OAuth options record into the integration library's OAuth2 options.
 * Each field is copied one to one, except that the client authentication method is fixed in code.
 */
using System.Linq;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.AuthorityAltitude.Authentication
{
    internal static class OAuthAuthenticationOptionsMapper
    {
        public static OAuth2AuthenticationOptions Map(OAuthAuthenticationOptions options)
        {
            // Client credentials go in the POST body whatever the options say. The scope list is
            // copied to a new array, and a null list stays null. A null options argument throws
            // NullReferenceException here.
            var result = new OAuth2AuthenticationOptions
            {
                GrantType = options.GrantType,
                AuthorizationEndpointUri = options.AuthorisationEndpoint,
                TokenEndpointUri = options.TokenEndpoint,
                ClientAuthenticationMethod = ClientAuthenticationMethods.ClientIdAndClientSecretInPostBody,
                ClientId = options.ClientId,
                ClientSecret = options.ClientSecret,
                Username = options.Username,
                Password = options.Password,
                DesktopRedirectUri = options.RedirectUri,
                IgnoreSslCertificateErrors = options.IgnoreSslCertificateErrors,
                Scope = options.OAuthScopes?.ToArray()
            };

            return result;
        }
    }
}
