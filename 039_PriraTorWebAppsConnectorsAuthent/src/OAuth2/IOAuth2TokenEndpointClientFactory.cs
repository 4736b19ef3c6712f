namespace PriraTor.WebApps.Connectors.Authentication.OAuth2;

/// <summary>
/// A factory allowing creation of a token endpoint client using a token endpoint uri and desired authenticator
/// </summary>
public interface IOAuth2TokenEndpointClientFactory
{
    /// <summary>
    /// Create a token client using a token endpoint uri, client id, client secret and desired authenticator
    /// </summary>
    IOAuth2TokenEndpointClient Create(TokenEndpointOptions options);
}
