/*
 * Acts as the Objective WebTalk+ connector: it declares the connection settings, turns the stored
 * values into typed connection options, and from those builds an authenticated HTTP client for the
 * Objective server. ParseConnectionSettings is the shared first step for CreateApiClient and
 * InteractiveAuthorisationParameters, and CheckUserAuth runs CreateApiClient before making one
 * live call. For OpenID Connect, parsing itself asks the server for its OAuth endpoints.
 * Authorization code and token exchange grants rely on a client authorisation obtained through the
 * interactive flow described here, while other grants get tokens through a handler factory taken
 * from the context's services.
 */
using System.Diagnostics.CodeAnalysis;
using System.Net;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Authentication;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Authentication;
using PriraTor.ObjectiveEcmApi.MessageHandlers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Ar = PriraTor.Connectors.Sdk.Service.ActionResult;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;
using ClientAuthorisation = PriraTor.Connectors.Sdk.Service.Authorisation.ClientAuthorisation;
using GrantTypeNames = PriraTor.Connectors.ObjectiveWebTalkPlus.Authentication.GrantTypeNames;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Service;

/// <summary>
/// Serves as both the connector entry point and the factory for API clients, so the actions it
/// registers get their clients through this same instance.
/// </summary>
internal class Connector : IConnector, IApiClientFactory
{
    /// <summary>
    /// Keys for the connection settings: SettingDefinitions registers them under these ids, and the
    /// parsing code reads them back with the same ids.
    /// </summary>
    private const string SERVER_URL = "ServerUrl";
    private const string AUTH_TYPE = "AuthenticationType";
    private const string DOMAIN = "Domain";
    private const string USERNAME = "Username";
    private const string PASSWORD = "Password";
    private const string IMPERSONATE_USER = "ImpersonateUser";
    private const string GRANT_TYPE = "GrantType";
    private const string CLIENT_ID = "ClientId";
    private const string CLIENT_SECRET = "ClientSecret";
    private const string REDIRECT_URI = "RedirectUri";
    private const string IGNORE_SSL_CERT_ERRORS = "IgnoreSslCertificateErrors";

    /// <summary>
    /// Fixed identity reported to the host, the same for every instance.
    /// </summary>
    public string Id { get; } = "Objective.WebTalkPlus";
    public string Description { get; } = "Objective WebTalk+";
    public string DisplayName { get; } = "Objective WebTalk+";

    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        new RegisterActions(this).Register(actions);
    }

    /// <summary>
    /// Every setting is registered whatever authentication type is chosen; ParseConnectionSettings
    /// later reads only the settings that the selected type needs.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings connection_settings)
    {
        connection_settings.AddTextSetting(
            SERVER_URL,
            "Server URL",
            "Enter the Objective application server URL (i.e. https://objective.local:443/)");

        // Defaults to "Basic"; the chosen name is later mapped to an AuthenticationTypes value by
        // AuthenticationTypeNames.Parse.
        connection_settings.AddListSetting(
            AUTH_TYPE,
            "Authentication Type",
            "Select an authentication type, use Windows (Single Sign-On) to pass-through the current Windows user credentials",
            "Basic",
            AuthenticationTypeNames.All);

        connection_settings.AddListSetting(
            GRANT_TYPE,
            "Grant Type",
            "The OAuth grant type to use, default is Authorization Code.",
            "Authorization Code",
            GrantTypeNames.All);

        connection_settings.AddTextSetting(
            CLIENT_ID,
            "Client ID",
            "Client ID of the client registered in the authorisation server");

        connection_settings.AddPasswordSetting(
            CLIENT_SECRET,
            "Client Secret",
            "Secret for the client registered in the authorisation server");

        // Domain, username and password reuse their setting key as the display name, so renaming a
        // key also changes what users see.
        connection_settings.AddTextSetting(DOMAIN, DOMAIN, "Enter the domain");

        connection_settings.AddTextSetting(USERNAME, USERNAME, "Enter the username");

        connection_settings.AddPasswordSetting(PASSWORD, PASSWORD, "Enter the password");

        connection_settings.AddTextSetting(
            IMPERSONATE_USER,
            "Impersonate User",
            "The user to impersonate when using Token Exchange grant type");

        connection_settings.AddTextSetting(
            REDIRECT_URI,
            "Redirect URL",
            "Redirect URI of the application registered in the authorisation server");

        connection_settings.AddCheckBoxSetting(
            IGNORE_SSL_CERT_ERRORS,
            "Ignore SSL Certificate Errors",
            "Do not use this unless you know what you are doing");

        // Always reports success, since registering the definitions involves no check that could
        // fail.
        return true;
    }

    /// <summary>
    /// Validates and converts the raw settings into ConnectionOptions. A missing or malformed
    /// server URL throws, and for OpenID Connect it also makes a blocking network call to discover
    /// the endpoints. Callers must therefore expect exceptions and possible network delay.
    /// </summary>
    private ConnectionOptions ParseConnectionSettings(ILogger logger, ISettings settings)
    {
        // Local helper that reads a setting and returns an absolute Uri; the setting's display
        // name is used in error messages so users see a readable label.
        Uri? ParseUriSetting(string setting_id, bool required)
        {
            var value = settings[setting_id].Value;
            var display_name = settings[setting_id].DisplayName;

            // An empty value fails only when the setting is required; an optional one gives null,
            // which is why the server URL result is null-forgiven below.
            if (string.IsNullOrEmpty(value))
            {
                return required ? throw new Exception($"{display_name} is required") : null;
            }

            // Only absolute URIs pass, so for example "objective.local/" without a scheme is
            // rejected with the "is not a valid URL" message.
            return Uri.TryCreate(value, UriKind.Absolute, out var uri)
                ? uri
                : throw new Exception($"{display_name} value '{value}' is not a valid URL");
        }

        // The server URL and SSL flag are needed by every authentication type, so they are set
        // before the type-specific options.
        var connection_options = new ConnectionOptions
        {
            ServerUrl = ParseUriSetting(SERVER_URL, true)!,
            AuthenticationType = AuthenticationTypeNames.Parse(settings[AUTH_TYPE].Value),
            IgnoreSslCertificateErrors = settings[IGNORE_SSL_CERT_ERRORS].Checked
        };

        switch (connection_options.AuthenticationType)
        {
            case AuthenticationTypes.Basic:
            {
                connection_options.AuthenticationOptions = new BasicAuthenticationOptions
                {
                    Username = settings[USERNAME].Value,
                    Password = settings[PASSWORD].Value
                };

                break;
            }

            case AuthenticationTypes.OpenIdConnect:
            {
                // The grant type is parsed here and reused below, both to decide on the redirect
                // URI and to pass on to the OIDC options.
                var grant_type = GrantTypeNames.Parse(settings[GRANT_TYPE].Value);

                // Only the authorization code and token exchange flows redirect the browser back to
                // the app, so the redirect URI is kept for those grants alone and is null for every
                // other grant.
                var request_token = grant_type == OAuth2GrantTypes.AuthorisationCode
                    || grant_type == OAuth2GrantTypes.TokenExchange;

                // Endpoint discovery happens on every parse for OpenID Connect, so each client
                // creation or interactive-parameter request contacts the server first.
                var endpoints = QueryOAuthEndpoints(
                    logger,
                    connection_options.ServerUrl,
                    connection_options.IgnoreSslCertificateErrors);

                // All credential fields are copied whatever the grant; each grant's handler uses
                // only the fields it needs.
                connection_options.AuthenticationOptions = new OidcAuthenticationOptions
                {
                    GrantType = grant_type,
                    AuthorisationEndpoint = endpoints.AuthEndpoint,
                    TokenEndpoint = endpoints.TokenEndpoint,
                    IgnoreSslCertificateErrors = connection_options.IgnoreSslCertificateErrors,
                    ClientId = settings[CLIENT_ID].Value,
                    ClientSecret = settings[CLIENT_SECRET].Value,
                    Username = settings[USERNAME].Value,
                    Password = settings[PASSWORD].Value,
                    Subject = settings[IMPERSONATE_USER].Value,
                    RedirectUri = request_token ? settings[REDIRECT_URI].Value : null
                };

                break;
            }

            case AuthenticationTypes.Windows:
            {
                connection_options.AuthenticationOptions = new WindowsAuthenticationOptions
                {
                    Domain = settings[DOMAIN].Value,
                    Username = settings[USERNAME].Value,
                    Password = settings[PASSWORD].Value
                };
                break;
            }

            // Pass-through uses the process identity, so no options are stored and
            // AuthenticationOptions stays unset for this type.
            case AuthenticationTypes.WindowsPassThrough:
            {
                // Nothing to do here
                break;
            }
        }

        return connection_options;
    }

    /// <summary>
    /// Chooses where OIDC tokens come from. Interactive grants use the client authorisation the
    /// host obtained beforehand, while the other grants are handled by a factory resolved from the
    /// context's services.
    /// </summary>
    private static OAuthAuthenticationHandler CreateOidcAuthenticationHandler(
        IContext context,
        OidcAuthenticationOptions oidc_options,
        ClientAuthorisation client_authorisation)
    {
        var grant_type = oidc_options.GrantType;

        // These two grants go through the interactive flow set up by
        // InteractiveAuthorisationParameters, so their tokens come from client_authorisation
        // rather than from a request made here.
        if (grant_type == OAuth2GrantTypes.AuthorisationCode || grant_type == OAuth2GrantTypes.TokenExchange)
        {
            return new OAuthAuthenticationHandler(
                new ClientAuthorisationAuthenticationHandler(client_authorisation));
        }

        // Converts the connector's options into the shared OAuth2 options shape that the handler
        // factory accepts.
        var oidc_handler_options = GetAuthenticationOptions(oidc_options);

        return new OAuthAuthenticationHandler(
            new OidcAuthenticationHandlerAdapter(
                context.GetService<IOAuth2AuthenticationHandlerFactory>().Create(oidc_handler_options)));
    }

    /// <summary>
    /// Maps OIDC options to OAuth2AuthenticationOptions and returns null for any other options
    /// type; the only caller always passes OIDC options.
    /// </summary>
    private static OAuth2AuthenticationOptions? GetAuthenticationOptions(
        IAuthenticationOptions authentication_options)
    {
        switch (authentication_options)
        {
            case OidcAuthenticationOptions oidc_options:
            {
                // The offline_access scope asks for a refresh token, so access can be renewed
                // without prompting again.
                return new OAuth2AuthenticationOptions
                {
                    GrantType = oidc_options.GrantType,
                    AuthorizationEndpointUri = oidc_options.AuthorisationEndpoint,
                    TokenEndpointUri = oidc_options.TokenEndpoint,
                    ClientAuthenticationMethod = ClientAuthenticationMethods.Post,
                    ClientId = oidc_options.ClientId,
                    ClientSecret = oidc_options.ClientSecret,
                    Username = oidc_options.Username,
                    Password = oidc_options.Password,
                    Subject = oidc_options.Subject,
                    DesktopRedirectUri = oidc_options.RedirectUri,
                    IgnoreSslCertificateErrors = oidc_options.IgnoreSslCertificateErrors,
                    Scope = ["offline_access"]
                };
            }
        }

        return null;
    }

    /// <summary>
    /// Returns FAIL with a null client when the settings cannot be parsed. Otherwise it returns OK
    /// with a client, and the caller owns that client and must dispose it.
    /// </summary>
    public Ar CreateApiClient(
        IContext context,
        ISettings connection_settings,
        ClientAuthorisation client_authorisation,
        out EcmHttpClient? objective_client)
    {
        // The out value is set first so that every early return leaves it null.
        objective_client = null;

        ConnectionOptions connection_options;

        // The settings parse is the only step wrapped here, so an exception while building the
        // handler or client reaches the caller.
        try
        {
            connection_options = ParseConnectionSettings(context.Logger, connection_settings);
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, $"{ex}");

            return new Ar(StatusCodes.FAIL, ex.Message);
        }

        // One HTTP handler carries both the SSL setting and any Windows credentials, and is then
        // given to the client factory.
        var handler = new EcmHttpClientHandler(context.Logger)
        {
            IgnoreSslCertificateErrors = connection_options.IgnoreSslCertificateErrors
        };

        // Remains null for both Windows types, which authenticate through the handler's
        // credentials rather than through a separate authentication handler.
        AuthenticationHandler? authentication_handler = null;

        switch (connection_options.AuthenticationType)
        {
            case AuthenticationTypes.Basic:
            {
                // The casts depend on ParseConnectionSettings having stored the options class that
                // matches each authentication type.
                var basic =
                    (BasicAuthenticationOptions) connection_options.AuthenticationOptions!;

                authentication_handler = new BasicAuthenticationHandler
                {
                    Username = basic.Username, Password = basic.Password
                };

                break;
            }

            case AuthenticationTypes.OpenIdConnect:
            {
                var oidc_options =
                    (OidcAuthenticationOptions) connection_options.AuthenticationOptions!;

                authentication_handler = CreateOidcAuthenticationHandler(context, oidc_options, client_authorisation);

                break;
            }

            case AuthenticationTypes.Windows:
            {
                var windows_authentication_options =
                    (WindowsAuthenticationOptions) connection_options.AuthenticationOptions!;

                // Default credentials are turned off so the explicit domain, username and password
                // below are the ones sent.
                handler.UseDefaultCredentials = false;

                handler.Credentials = new NetworkCredential
                {
                    Domain = windows_authentication_options.Domain,
                    UserName = windows_authentication_options.Username,
                    Password = windows_authentication_options.Password
                };

                break;
            }

            case AuthenticationTypes.WindowsPassThrough:
            {
                // Sends the identity the process runs under, with no stored username or password.
                handler.UseDefaultCredentials = true;
                break;
            }
        }

        var factory = new EcmHttpClientFactory(context.Logger);

        objective_client = factory.Create(connection_options.ServerUrl, handler, authentication_handler);

        return new Ar(StatusCodes.OK);
    }

    /// <summary>
    /// Always reports the connector as alive, without contacting the server.
    /// </summary>
    public bool Heartbeat(IBasicContext context) => true;

    /// <summary>
    /// Tells the host which interactive authorisation to run before client creation. Parse errors
    /// are not caught here, so they leave this method as exceptions rather than as a false result.
    /// </summary>
    public bool InteractiveAuthorisationParameters(
        IContext context,
        ISettings connection_settings,
        Sdk.Service.Authorisation.InteractiveAuthorisationParameters authorisation_parameters)
    {
        var connection_options = ParseConnectionSettings(context.Logger, connection_settings);

        if (connection_options.AuthenticationOptions is OidcAuthenticationOptions oidc_options)
        {
            // Only the authorization code grant passes the token endpoint and client secret. Token
            // exchange is sent as passthrough with only the authorisation endpoint, redirect URI
            // and client id.
            switch (oidc_options.GrantType)
            {
                case OAuth2GrantTypes.AuthorisationCode:
                {
                    authorisation_parameters.Type = Sdk.Service.Authorisation.InteractiveAuthorisationTypes
                        .OAuth2;

                    authorisation_parameters.OAuth2 = new Sdk.Service.Authorisation.OAuth2AuthorisationParameters
                    {
                        GrantType = Sdk.Service.Authorisation.OAuth2GrantTypes.AuthenticationCode,
                        AuthorizationEndpointUri = oidc_options.AuthorisationEndpoint,
                        TokenEndpointUri = oidc_options.TokenEndpoint,
                        RedirectUri = oidc_options.RedirectUri,
                        ClientId = oidc_options.ClientId,
                        ClientSecret = oidc_options.ClientSecret,
                        IgnoreSslCertificateErrors = oidc_options.IgnoreSslCertificateErrors
                    };
                    return true;
                }

                case OAuth2GrantTypes.TokenExchange:
                {
                    authorisation_parameters.Type = Sdk.Service.Authorisation.InteractiveAuthorisationTypes
                        .OAuth2;

                    authorisation_parameters.OAuth2 = new Sdk.Service.Authorisation.OAuth2AuthorisationParameters
                    {
                        GrantType = Sdk.Service.Authorisation.OAuth2GrantTypes.Passthrough,
                        AuthorizationEndpointUri = oidc_options.AuthorisationEndpoint,
                        RedirectUri = oidc_options.RedirectUri,
                        ClientId = oidc_options.ClientId
                    };

                    return true;
                }
            }
        }

        // Non-OIDC connections and OIDC grants other than these two need no interactive step.
        authorisation_parameters.Type = Sdk.Service.Authorisation.InteractiveAuthorisationTypes.None;
        return true;
    }

    /// <summary>
    /// Checks credentials by building a client and requesting the current user. An HTTP 401 tells
    /// the host to authenticate the user again, and any other failure is reported as FAIL.
    /// </summary>
    public Ar CheckUserAuth(IContext context, ISettings connection_settings,
        ClientAuthorisation client_authorisation)
    {
        try
        {
            // A failed parse comes back as a non-OK result and is returned as is, without making
            // any request.
            var result = CreateApiClient(context, connection_settings, client_authorisation, out var client);

            if (result.Status != StatusCodes.OK)
            {
                return result;
            }

            // The client is disposed when the method returns, because it is used only for this one
            // check.
            using var objective_client = client!;

            // Blocks on the asynchronous call; completing without an exception is what counts as
            // success.
            var user = objective_client.GetCurrentUserAsync().GetAwaiter().GetResult();

            return new Ar(StatusCodes.OK);
        }

        catch (ApiException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized)
        {
            // An unauthorised response becomes FORCE_USER_AUTHENTICATION so that the host can
            // prompt for new credentials instead of only reporting an error.
            context.Logger.LogWarning(ex, $"{ex}");
            return new Ar(StatusCodes.FORCE_USER_AUTHENTICATION, ex.Message);
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, $"{ex}");
            return new Ar(StatusCodes.FAIL, ex.Message);
        }
    }

    /// <summary>
    /// Registers no services and always reports success; Unload likewise has nothing to release.
    /// </summary>
    public bool Load(IBasicContext context, IServiceCollection service_collection) => true;

    public bool Unload(IBasicContext context) => true;

    /// <summary>
    /// Looks up the server's OAuth authorisation and token endpoints through a short-lived handler
    /// and query, both disposed once the result is read.
    /// </summary>
    private static OAuthEndpoints QueryOAuthEndpoints(
        ILogger logger,
        Uri server_url,
        bool ignore_ssl_certificate_errors)
    {
        // Its own handler is used because discovery runs during parsing, before the client's
        // handler exists; only the SSL setting is carried over.
        using var handler = new EcmHttpClientHandler(logger);
        handler.IgnoreSslCertificateErrors = ignore_ssl_certificate_errors;

        using var endpoint_query = new QueryOAuthEndpoints(logger, handler, server_url);

        // Blocks until the query finishes, because the parsing code that calls this is
        // synchronous.
        return endpoint_query.Query().GetAwaiter().GetResult();
    }
}
