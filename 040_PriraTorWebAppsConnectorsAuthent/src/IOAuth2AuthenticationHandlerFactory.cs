namespace PriraTor.WebApps.Connectors.Authentication.OAuth2;

/// <summary>
/// An interface for a concrete implementation of the factory class used to
/// create or select the appropriate OAuth2 authentication handler.
/// </summary>
public interface IOAuth2AuthenticationHandlerFactory
{
    /// <summary>
    /// Create an OAuth2 authentication handler based on the provided OAuth2 options.
    /// </summary>
    /// <param name="options">Configuration describing the requested grant type, client authentication, and tokens service endpoint(s).</param>
    /// <returns>An instance of an OAuth2 authentication handler.</returns>
    IOAuth2AuthenticationHandler Create(OAuth2AuthenticationOptions options);
}
