/*
 * Reroutes OAuth 2 authorisation through a proxy. The real authorization endpoint is kept as a
 * forward_to parameter, and then the authorization endpoint and the token request redirect URI are
 * swapped for the proxy's endpoints.
 */
using System;
using PriraTor.WebApps.Connectors.Sdk.Authorisation.OAuth2;

namespace PriraTor.WebApps.Connectors.OAuthProxy;

internal static class OAuthProxyEndpoints
{
  public static readonly Uri
    AuthoriseUri = new Uri("https://oauth.connector-proxy.example/v1/authorise"),
    CallbackUri = new Uri("https://oauth.connector-proxy.example/v1/oauth-callback");
}

internal static class OAuthProxyExtensions
{
  public static OAuth2AuthorisationParameters MapToProxyService(this OAuth2AuthorisationParameters options)
  {
    // The extra parameter map is created only when absent, so any entries already set are kept.
    options.AuthorizationEndpointAdditionalParameters ??= new();
    options.AuthorizationEndpointAdditionalParameters["forward_to"] = options.AuthorizationEndpointUri.AbsoluteUri;
    options.AuthorizationEndpointUri = OAuthProxyEndpoints.AuthoriseUri;
    options.AccessTokenRequestRedirectUri = OAuthProxyEndpoints.CallbackUri;
    return options;
  }
}
