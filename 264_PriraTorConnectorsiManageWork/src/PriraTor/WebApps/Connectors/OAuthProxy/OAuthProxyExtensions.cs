/*
 * Reroutes OAuth2 sign-in through a proxy by mutating the given parameters and returning the same
 * instance.
 */
using PriraTor.WebApps.Connectors.Sdk.Authorisation.OAuth2;

namespace PriraTor.WebApps.Connectors.OAuthProxy
{
    internal static class OAuthProxyExtensions
    {
        public static OAuth2AuthorisationParameters MapToProxyService(this OAuth2AuthorisationParameters options)
        {
            options.AuthorizationEndpointAdditionalParameters ??= new();

            // The real endpoint must be copied into forward_to before the next line overwrites it
            // with the proxy address.
            options.AuthorizationEndpointAdditionalParameters["forward_to"] = options.AuthorizationEndpointUri.AbsoluteUri;

            options.AuthorizationEndpointUri = OAuthProxyEndpoints.AuthoriseUri;
            options.AccessTokenRequestRedirectUri = OAuthProxyEndpoints.CallbackUri;

            return options;
        }
    }
}
