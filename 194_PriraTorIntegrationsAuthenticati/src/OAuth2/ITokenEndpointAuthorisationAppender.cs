/*
 * Adds client authorisation data to a request meant for the token endpoint.
 */
namespace PriraTor.Integrations.Authentication.OAuth2;

public interface ITokenEndpointAuthorisationAppender
{
    void AddAuthorisation(HttpRequestMessage message);
}
