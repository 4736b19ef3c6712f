/*
 * Builds the authentication handler for a purchases API client by checking the runtime type of the
 * configured authentication options and, for OAuth, the grant type. Login options get a handler
 * built around a LoginClient for the API base URL and a session that the shared
 * LoginSessionManager looks up or adds under a key of base URL plus options. Implicit and PKCE
 * grants wrap the caller's ClientAuthorisation. Authorisation-code and client-credentials grants
 * are mapped to OAuth2 options and handed to a factory taken from the context's services.
 */
using System;
using Ixlevan.Authority.Purchases.WebApi;
using PriraTor.Connectors.IxlevanAuthority.Authentication;
using PriraTor.Connectors.IxlevanAuthority.Purchases.Authentication;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Integrations.Authentication.OAuth2;
// The options' grant type (the SDK's Authorisation namespace has an OAuth2GrantTypes of its own).
using OAuth2GrantTypes = PriraTor.Integrations.Authentication.OAuth2.OAuth2GrantTypes;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Service.Authentication;

public class AuthenticationHandlerFactory
{
    private readonly ILogger _logger;
    /// <summary>
    /// One manager is injected and kept for the factory's lifetime, so every login handler this
    /// factory creates draws its session from the same store.
    /// </summary>
    private readonly LoginSessionManager _loginSessionManager;

    public AuthenticationHandlerFactory(ILogger logger, LoginSessionManager login_session_manager)
    {
        _logger = logger;
        _loginSessionManager = login_session_manager;
    }

    /// <summary>
    /// The handler is chosen by pattern matching on the options object. Any other options type,
    /// such as a further subclass, ends in ArgumentException.
    /// </summary>
    public IAuthenticationHandler Create(IContext context, ClientConfiguration options,
        ClientAuthorisation client_authorisation)
    {
        switch (options.AuthenticationOptions)
        {
            case LoginAuthenticationOptions login_options:
                return CreateLoginAuthenticationHandler(options, login_options);

            case OAuthAuthenticationOptions oauth_options:
                return CreateOAuthAuthenticationHandler(context, oauth_options, client_authorisation);

            default:
                throw new ArgumentException(
                    $"Authentication type {options.AuthenticationOptions.AuthenticationType} is not supported");
        }
    }

    private LoginAuthenticationHandler CreateLoginAuthenticationHandler(ClientConfiguration client_options,
        LoginAuthenticationOptions login_options)
    {
        LoginClient login_client = new LoginClient(client_options.ApiBaseUrl);
        LoginSessionKey login_session_key = new LoginSessionKey
        {
            ApiBaseUrl = client_options.ApiBaseUrl,
            Options = login_options
        };
        // The key holds both the base URL and the login options, so a session is looked up, or
        // added, under that pair rather than under the URL alone.
        LoginSessionData login_session = _loginSessionManager.TryGetOrAddSession(login_session_key);
        return new LoginAuthenticationHandler(_logger, login_options, login_client, login_session);
    }

    private IAuthenticationHandler CreateOAuthAuthenticationHandler(IContext context,
        OAuthAuthenticationOptions oauth_options,
        ClientAuthorisation client_authorisation)
    {
        // Implicit and PKCE are the two grants for which
        // Connector.InteractiveAuthorisationParameters asks for interactive OAuth2 authorisation,
        // so the handler only wraps the ClientAuthorisation the caller already holds.
        switch (oauth_options.GrantType)
        {
            case OAuth2GrantTypes.Implicit:
            case OAuth2GrantTypes.AuthorizationCodePkce:
                return new OAuthClientAuthorisationAuthenticationHandler(client_authorisation);

            case OAuth2GrantTypes.AuthorizationCode:
            case OAuth2GrantTypes.ClientCredentials:
                OAuth2AuthenticationOptions oauth2_options =
                    PriraTor.Connectors.IxlevanAuthority.Authentication.OAuthAuthenticationOptionsMapper.Map(
                        oauth_options);

                // The OAuth2 handler factory is resolved from the per-call context on each call
                // rather than injected into this class.
                return new OAuthAuthenticationHandler(context.GetService<IOAuth2AuthenticationHandlerFactory>()
                    .Create(oauth2_options));

            default:
                throw new ArgumentException(
                    $"OAuth grant type {oauth_options.GrantType} is not supported");
        }
    }
}
