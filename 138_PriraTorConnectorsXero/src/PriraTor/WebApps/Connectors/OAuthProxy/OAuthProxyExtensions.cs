/*
 * Reroutes an OAuth2 authorization flow through a proxy, using fixed proxy endpoints and an
 * extension that rewrites the parameters in place.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Connectors.Sdk.Authorisation.OAuth2;

namespace PriraTor.WebApps.Connectors.OAuthProxy;

internal static class OAuthProxyEndpoints
{
    public static readonly Uri AuthoriseUri  = new("https://oauth.connector-proxy.example/v1/authorise");
    public static readonly Uri CallbackUri = new("https://oauth.connector-proxy.example/v1/oauth-callback");
}

internal static class OAuthProxyExtensions
{
    /// <summary>
    /// The provider's original authorize URI is saved in forward_to before it is overwritten, and
    /// swapping those two lines would forward to the proxy itself. The token endpoint stays
    /// unchanged, while the redirect sent in the token request becomes the proxy callback.
    /// </summary>
    public static OAuth2AuthorisationParameters MapToProxyService(this OAuth2AuthorisationParameters options)
    {
        options.AuthorizationEndpointAdditionalParameters ??= new Dictionary<string, string>();
        options.AuthorizationEndpointAdditionalParameters["forward_to"] = options.AuthorizationEndpointUri.AbsoluteUri;
        options.AuthorizationEndpointUri = OAuthProxyEndpoints.AuthoriseUri;
        options.AccessTokenRequestRedirectUri = OAuthProxyEndpoints.CallbackUri;
        return options;
    }
}
