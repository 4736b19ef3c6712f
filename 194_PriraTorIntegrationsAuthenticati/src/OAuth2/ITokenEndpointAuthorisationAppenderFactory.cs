/*
 * Creates an authorisation appender set up from one set of OAuth2 authentication options.
 */
namespace PriraTor.Integrations.Authentication.OAuth2;

public interface ITokenEndpointAuthorisationAppenderFactory
{
    ITokenEndpointAuthorisationAppender Create(OAuth2AuthenticationOptions options);
}
