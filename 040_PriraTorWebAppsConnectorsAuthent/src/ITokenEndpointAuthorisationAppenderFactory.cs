namespace PriraTor.WebApps.Connectors.Authentication.OAuth2;

/// <summary>
/// A token endpoint authorisation appender factory that can create options-specific authorisation appender instances.
/// </summary>
public interface ITokenEndpointAuthorisationAppenderFactory
{
    /// <summary>
    /// Create a token endpoint authorisation appender based on the provided OAuth2 options.
    /// </summary>
    /// <param name="options">Configuration describing the requested grant type, client authentication, and tokens service endpoint(s).</param>
    /// <returns>An instance of an authorisation appender capable of the required client authentication, for example, a client credentials grant.</returns>
    ITokenEndpointAuthorisationAppender Create(OAuth2AuthenticationOptions options);
}
