/*
 * Client authenticators can add token request body fields as well as changes to the HTTP request
 * message.
 */
namespace PriraTor.Integrations.Authentication.OAuth2;

public interface ITokenClientAuthenticator : ITokenHttpRequestAuthenticator
{
    void AddAuthentication(IDictionary<string, string> request_body);
}

public interface ITokenHttpRequestAuthenticator
{
    
    void AddAuthentication(HttpRequestMessage message);
}
