/*
 * Routes OAuth2 authorisation through a fixed proxy service. MapToProxyService edits the given
 * parameters in place and returns the same instance, replacing the authorise endpoint and the
 * token-request redirect URI with the proxy's.
 */
using PriraTor.WebApps.Connectors.Authentication.OAuth2;
using PriraTor.WebApps.Connectors.Sdk.Authorisation.OAuth2;
using System;

namespace PriraTor.WebApps.Connectors.OAuthProxy
{
    static class OAuthProxyEndpoints
    {
        public static readonly Uri AuthoriseUri = new("https://oauth-proxy.example/v1/authorise");
        public static readonly Uri CallbackUri = new("https://oauth-proxy.example/v1/oauth-callback");
    }

    static class OAuthProxyExtensions
    {
        public static OAuth2AuthorisationParameters MapToProxyService(this OAuth2AuthorisationParameters options)
        {
            options.AuthorizationEndpointAdditionalParameters ??= new();

            // Copies the real endpoint before it is overwritten below; a null endpoint throws
            // here.
            options.AuthorizationEndpointAdditionalParameters["forward_to"] = options.AuthorizationEndpointUri!.AbsoluteUri;

            options.AuthorizationEndpointUri = OAuthProxyEndpoints.AuthoriseUri;
            options.AccessTokenRequestRedirectUri = OAuthProxyEndpoints.CallbackUri;

            return options;
        }
    }
}
