namespace PriraTor.WebApps.Connectors.Authentication.OAuth2;

/// <summary>
/// This interface defines the requirement for an appender that can take an HttpRequestMessage
/// representing a call to an OAuth2 token endpoint, and append the properties, headers, or other
/// elements required to affect the authentication required for the call.
/// </summary>
public interface ITokenEndpointAuthorisationAppender
{
    /// <summary>
    /// Add the client authentication elements to the Http request message.
    /// </summary>
    /// <param name="message">The outgoing request, usually for an OAuth2 token endpoint.</param>
    void AddAuthorisation(HttpRequestMessage message);
}
