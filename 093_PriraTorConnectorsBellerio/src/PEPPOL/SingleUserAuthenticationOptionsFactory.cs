/*
 * Builds OAuth2 options for the client-credentials flow, with a token endpoint under the service
 * URL and credentials sent in the request body, but no authorisation endpoint, redirect URI or
 * scope.
 */
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.Bellerio.PEPPOL;

internal class SingleUserAuthenticationOptionsFactory
{
    private const string TOKEN_ENDPOINT = "EINVOICING/oauth2/access_token";

    private readonly ConnectionOptions _connectionOptions;

    public SingleUserAuthenticationOptionsFactory(ConnectionOptions connection_options)
    {
        _connectionOptions = connection_options;
    }

    public OAuth2AuthenticationOptions Create()
    {
        return new OAuth2AuthenticationOptions
        {
            GrantType = OAuth2GrantTypes.ClientCredentials,
            TokenEndpointUri = new Uri(_connectionOptions.ServiceUrl, TOKEN_ENDPOINT),
            ClientAuthenticationMethod = ClientAuthenticationMethods.client_secret_post,
            ClientId = _connectionOptions.ClientId,
            ClientSecret = _connectionOptions.ClientSecret,
        };
    }
}
