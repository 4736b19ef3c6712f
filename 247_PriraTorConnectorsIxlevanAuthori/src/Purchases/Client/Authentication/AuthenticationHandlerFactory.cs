/*
 * Builds an authentication handler that fits the client configuration's authentication options.
 * Login options get a dialog-based handler tied to the login session the manager holds for the
 * base URL and those options. OAuth options get a wrapper around a handler made by the OAuth2
 * factory resolved from the context. Any other options type throws.
 */
using PriraTor.Connectors.IxlevanAuthority.Authentication;
using PriraTor.Connectors.IxlevanAuthority.Purchases.Authentication;
using PriraTor.Connectors.Sdk.Client;
using Ixlevan.Authority.Purchases.WebApi;
using PriraTor.Integrations.Authentication.OAuth2;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Client.Authentication;

public class AuthenticationHandlerFactory
{
    private readonly ILogger _logger;
    private readonly LoginSessionManager _loginSessionManager;

    public AuthenticationHandlerFactory(ILogger logger, LoginSessionManager login_session_manager)
    {
        _logger = logger;
        _loginSessionManager = login_session_manager;
    }

    public IAuthenticationHandler Create(IContext context, ClientConfiguration options)
    {
        IAuthenticationOptions authenticationOptions = options.AuthenticationOptions;

        // The checks go by runtime type and login options are tested first; a type that matches
        // neither falls through to the exception.
        if (authenticationOptions is LoginAuthenticationOptions loginOptions)
        {
            return CreateLoginAuthenticationHandler(options, loginOptions);
        }

        if (authenticationOptions is OAuthAuthenticationOptions oAuthOptions)
        {
            return CreateOAuthAuthenticationHandler(context, oAuthOptions);
        }

        throw new Exception($"Unexpected authentication type '{options.AuthenticationOptions.AuthenticationType}'");
    }

    private LoginDialogAuthenticationHandler CreateLoginAuthenticationHandler(ClientConfiguration client_options, LoginAuthenticationOptions login_options)
    {
        LoginClient client = new(client_options.ApiBaseUrl);

        // The key combines the base URL and the login options, so handlers built for the same pair
        // are given the session data the manager holds for that key.
        LoginSessionKey sessionKey = new()
        {
            ApiBaseUrl = client_options.ApiBaseUrl,
            Options = login_options
        };
        LoginSessionData sessionData = _loginSessionManager.TryGetOrAddSession(sessionKey);

        return new LoginDialogAuthenticationHandler(_logger, login_options, client, sessionData);
    }

    private static OAuthAuthenticationHandler CreateOAuthAuthenticationHandler(IContext context, OAuthAuthenticationOptions options)
    {
        // The options are mapped before the connection id is checked, so a mapping failure
        // surfaces before the missing-id error.
        OAuth2AuthenticationOptions oAuth2Options = OAuthAuthenticationOptionsMapper.Map(options);

        if (string.IsNullOrEmpty(context.ConnectionId))
        {
            throw new Exception("A connection id is required for OAuth token management and data caching but there is none available " +
                "in the current context. Please migrate your connection settings to a connection profile to resolve this issue.");
        }

        // Both a missing factory service and a null handler from the factory end in an exception
        // rather than a null return.
        return new OAuthAuthenticationHandler(
            (context.GetService<IOAuth2AuthenticationHandlerFactory>() ?? throw new Exception("Authentication handler factory is not available"))
            .Create(oAuth2Options) ?? throw new Exception("Authentication handler not resolved"));
    }
}
