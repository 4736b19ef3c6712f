using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.Shared.OAuthProxy;

/// <summary>
/// Extension methods for <see cref="PriraTor.Integrations.Authentication"/> models to use with the OAuthProxy service.
/// </summary>
internal static class OAuthProxyExtensions
{
    /// <summary>
    /// Transform <see cref="OAuth2AuthenticationOptions"/> to use with the OAuthProxy service.
    /// </summary>
    /// <param name="options">Options to update with shared OAuthProxy service endpoints and options.</param>
    public static OAuth2AuthenticationOptions MapToProxyService(this OAuth2AuthenticationOptions options)
    {
        // The original authorise endpoint is saved in forward_to before the endpoint is replaced;
        // reversing these steps would record the proxy's own address.
        options.AuthorizationEndpointAdditionalParameters ??= new Dictionary<string, string>();
        options.AuthorizationEndpointAdditionalParameters["forward_to"] = options.AuthorizationEndpointUri.AbsoluteUri;

        // Changes the passed options in place and returns the same object; calling it twice would
        // set forward_to to the proxy address.
        options.AuthorizationEndpointUri = OAuthProxyEndpoints.AuthoriseUri;
        options.AccessTokenRequestRedirectUri = OAuthProxyEndpoints.CallbackUri;

        return options;
    }
}
