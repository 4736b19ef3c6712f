/*
 * A factory builds a token endpoint client from options, and that client sends request fields and
 * returns the endpoint's response.
 */
using PriraTor.Integrations.Authentication;


namespace PriraTor.Integrations.Authentication.OAuth2;

public interface IOAuth2TokenEndpointClientFactory
{
    IOAuth2TokenEndpointClient Create(TokenEndpointOptions options);
}

public interface IOAuth2TokenEndpointClient
{
    Task<TokenEndpointResponse> FetchTokenAsync(Dictionary<string, string> request_body);
}
