/*
 * Builds OAuth2 options for the authorisation-code flow, with the login and token endpoints
 * resolved against the connection's service URL and the client id and secret sent in the token
 * request body.
 */
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.Bellerio.PEPPOL;

internal sealed class MultiUserAuthenticationOptionsFactory
{
    private static readonly string[] SCOPE = ["global"];
    private const string AUTHORISATION_ENDPOINT = "oauth2/login";
    private const string TOKEN_ENDPOINT = "oauth2/token";

    private readonly ConnectionOptions _connectionOptions;

    public MultiUserAuthenticationOptionsFactory(ConnectionOptions connection_options)
    {
        _connectionOptions = connection_options;
    }

    public OAuth2AuthenticationOptions Create()
    {
        return new OAuth2AuthenticationOptions
        {
            GrantType = OAuth2GrantTypes.AuthorizationCode,
            AuthorizationEndpointUri = new Uri(_connectionOptions.ServiceUrl, AUTHORISATION_ENDPOINT),
            TokenEndpointUri = new Uri(_connectionOptions.ServiceUrl, TOKEN_ENDPOINT),
            ClientAuthenticationMethod = ClientAuthenticationMethods.client_secret_post,
            ClientId = _connectionOptions.ClientId,
            ClientSecret = _connectionOptions.ClientSecret,
            DesktopRedirectUri = _connectionOptions.RedirectUri,
            Scope = SCOPE,
        };
    }
}
