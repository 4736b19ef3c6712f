/*
 * Builds an authenticated API client for a connection, picking the multi-user or single-user
 * client by connection type. Each path turns the connection options into OAuth2 options through
 * its own options factory. It wraps the OAuth2 handler from the injected factory in a bearer-token
 * handler, then gives that handler and a logging handler to a new HttpClient. The chosen client
 * receives that HttpClient along with the service URL and logger. Nothing is cached: every call
 * creates new handlers and a new HttpClient.
 */
using System.Diagnostics;
using PriraTor.Connectors.Bellerio.ApiClients.MultiUser;
using PriraTor.Connectors.Bellerio.ApiClients.SingleUser;
using PriraTor.Connectors.Bellerio.PEPPOL;
using PriraTor.Connectors.Shared.Http;
using PriraTor.Connectors.Shared.Http.Authentication;
using PriraTor.Connectors.Shared.Http.MessageHandlers;
using PriraTor.Integrations.Authentication.OAuth2;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Bellerio.ApiClients;

internal sealed class ClientFactory
{
    private readonly HttpClientFactory _httpClientFactory;
    private readonly IOAuth2AuthenticationHandlerFactory _oauthAuthenticationHandlerFactory;
    private readonly ILogger _logger;

    public ClientFactory(HttpClientFactory http_client_factory, IOAuth2AuthenticationHandlerFactory oauth_authentication_handler_factory, ILogger logger)
    {
        _httpClientFactory = http_client_factory;
        _oauthAuthenticationHandlerFactory = oauth_authentication_handler_factory;
        _logger = logger;
    }

    public IApiClient CreateClient(ConnectionOptions connection_options)
    {
        // Any enum value other than the two handled cases throws UnreachableException rather than
        // returning a client.
        return connection_options.ConnectionType switch
        {
            ConnectionTypes.MultiUser => CreateMultiUserClient(connection_options),
            ConnectionTypes.SingleUser => CreateSingleUserClient(connection_options),
            _ => throw new UnreachableException($"Unexpected connection type '{connection_options.ConnectionType}'"),
        };
    }

    private MultiUserClient CreateMultiUserClient(ConnectionOptions connection_options)
    {
        var auth_options = new MultiUserAuthenticationOptionsFactory(connection_options).Create();
        var auth_handler = CreateOAuthAuthenticationHandler(auth_options);
        var http_client = CreateHttpClient(auth_handler);
        var client = new MultiUserClient(connection_options.ServiceUrl, _logger, http_client);

        return client;
    }

    private SingleUserClient CreateSingleUserClient(ConnectionOptions connection_options)
    {
        var auth_options = new SingleUserAuthenticationOptionsFactory(connection_options).Create();
        var auth_handler = CreateOAuthAuthenticationHandler(auth_options);
        var http_client = CreateHttpClient(auth_handler);
        var client = new SingleUserClient(connection_options.ServiceUrl, _logger, http_client);

        return client;
    }

    private HttpClient CreateHttpClient(AuthenticationHandler authentication_handler)
    {
        // The handlers are added in this order: authentication first, then logging.
        return _httpClientFactory.Create(options =>
        {
            options.MessageHandlers.Add(authentication_handler);
            options.MessageHandlers.Add(new LoggingMessageHandler(_logger));
        });
    }

    private AuthenticationHandler CreateOAuthAuthenticationHandler(OAuth2AuthenticationOptions authentication_options)
    {
        var authentication_handler = _oauthAuthenticationHandlerFactory.Create(authentication_options);
        // Wraps the OAuth2 handler so requests carry the access token, not the ID token, in a
        // Bearer header.
        return new BearerTokenAuthenticationHandler(authentication_handler, BearerTokenTypes.AccessToken, _logger);
    }
}
