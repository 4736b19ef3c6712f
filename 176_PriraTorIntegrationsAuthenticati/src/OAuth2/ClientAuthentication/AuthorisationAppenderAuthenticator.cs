// Joined from 039_PriraTorWebAppsConnectorsAuthent/src/OAuth2 (the web app's copy of this OAuth2 client), in the namespace this part's files name.
// Missing from the shipped part: hands a token request to the options' authorisation appender
// (TokenClientAuthenticatorFactory wraps it beside the core client authentication).
namespace PriraTor.Integrations.Authentication.OAuth2.ClientAuthentication;

internal class AuthorisationAppenderAuthenticator : ITokenClientAuthenticator
{
    private readonly ITokenEndpointAuthorisationAppender _appender;

    public AuthorisationAppenderAuthenticator(ITokenEndpointAuthorisationAppender appender)
    {
        _appender = appender;
    }

    public void AddAuthentication(IDictionary<string, string> requestBody)
    {
        // the appender works on the request message only
    }

    public void AddAuthentication(HttpRequestMessage message) => _appender.AddAuthorisation(message);
}
