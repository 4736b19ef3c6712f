/*
 * Turns authentication options into the authorisation flow for their grant type. Every flow except
 * the implicit one gets a newly built request authenticator and a token endpoint client made by
 * the injected client factory. The same authenticator instance is handed to both that client and
 * the flow. Nothing is cached, so each Create call builds new objects.
 */
using System;
using PriraTor.Integrations.Authentication.OAuth2.Flows;
using Microsoft.Extensions.Logging;

namespace PriraTor.Integrations.Authentication.OAuth2;

public class OAuth2AuthorisationFlowFactory
{
    private readonly ILogger _logger;
    private readonly IOAuth2TokenEndpointClientFactory _tokenEndpointClientFactory;

    public OAuth2AuthorisationFlowFactory(
        ILogger logger,
        IOAuth2TokenEndpointClientFactory token_endpoint_client_factory)
    {
        _logger = logger;
        _tokenEndpointClientFactory = token_endpoint_client_factory;
    }

    public IOAuth2AuthorisationFlow Create(OAuth2AuthenticationOptions options)
    {
        // Any other grant type value throws NotSupportedException with no message.
        return options.GrantType switch
        {
            OAuth2GrantTypes.AuthorizationCode => CreateAuthorizationCodeFlow(options),
            OAuth2GrantTypes.ClientCredentials => CreateClientCredentialsFlow(options),
            OAuth2GrantTypes.Implicit => CreateImplicitAuthorizationFlow(options),
            OAuth2GrantTypes.PasswordCredentials => CreatePasswordCredentialsFlow(options),
            OAuth2GrantTypes.TokenExchange => CreateTokenExchangeFlow(options),
            _ => throw new NotSupportedException(),
        };
    }

    private AuthorizationCodeFlow CreateAuthorizationCodeFlow(OAuth2AuthenticationOptions options)
    {
        // The authenticator is created first because the token endpoint client needs it, and the
        // flow receives it as well.
        var request_authenticator = new TokenClientAuthenticatorFactory(options).Create();
        var token_client = CreateTokenEndpointClient(options, request_authenticator);

        return new AuthorizationCodeFlow(_logger, token_client, request_authenticator, options);
    }

    private ClientCredentialsFlow CreateClientCredentialsFlow(OAuth2AuthenticationOptions options)
    {
        // Built the same way as the authorization code flow; only the flow type differs.
        var request_authenticator = new TokenClientAuthenticatorFactory(options).Create();
        var token_client = CreateTokenEndpointClient(options, request_authenticator);

        return new ClientCredentialsFlow(_logger, token_client, request_authenticator, options);
    }

    private ImplicitAuthorizationFlow CreateImplicitAuthorizationFlow(OAuth2AuthenticationOptions options)
    {
        // Built from the logger and options alone, with no token endpoint client or request
        // authenticator.
        return new ImplicitAuthorizationFlow(_logger, options);
    }

    private PasswordCredentialsFlow CreatePasswordCredentialsFlow(OAuth2AuthenticationOptions options)
    {
        var request_authenticator = new TokenClientAuthenticatorFactory(options).Create();
        var token_client = CreateTokenEndpointClient(options, request_authenticator);

        return new PasswordCredentialsFlow(_logger, token_client, request_authenticator, options);
    }

    private TokenExchangeFlow CreateTokenExchangeFlow(OAuth2AuthenticationOptions options)
    {
        // Token exchange follows the same pattern as the other token-endpoint flows.
        var request_authenticator = new TokenClientAuthenticatorFactory(options).Create();
        var token_client = CreateTokenEndpointClient(options, request_authenticator);

        return new TokenExchangeFlow(_logger, token_client, request_authenticator, options);
    }

    /// <summary>
    /// Packs the token endpoint URI, the authenticator and the certificate-error setting from the
    /// options into endpoint options. The injected factory then builds the client from them.
    /// </summary>
    private IOAuth2TokenEndpointClient CreateTokenEndpointClient(
        OAuth2AuthenticationOptions options,
        ITokenHttpRequestAuthenticator request_authenticator)
    {
        var token_endpoint_options = new TokenEndpointOptions(
            options.TokenEndpointUri,
            request_authenticator,
            options.IgnoreSslCertificateErrors);

        var token_endpoint = _tokenEndpointClientFactory.Create(token_endpoint_options);

        return token_endpoint;
    }
}
