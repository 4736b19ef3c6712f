/*
 * Declares the connector's connection settings and turns their values into an authenticated ECM
 * HTTP client. CreateApiClient validates the settings, then asks the server for its OAuth2
 * endpoints, blocking until they arrive. From those values it builds token-exchange OpenID Connect
 * options and wraps an OAuth2 handler in adapters for EcmHttpClientFactory. CheckUserAuth reuses
 * CreateApiClient and fetches the current user to prove the credentials work, sorting failures
 * into status codes. The connector also hands itself to RegisterActions as the client factory, so
 * every registered action builds clients through CreateApiClient.
 */
using System;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Authentication;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Service.Actions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Authentication;
using PriraTor.ObjectiveEcmApi.MessageHandlers;
using PriraTor.ObjectiveEcmApi.Models.Options;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Service;

/// <summary>
/// Objective Nexus Connector for PriraTor.
/// </summary>
internal class NexusConnector : IConnector, IApiClientFactory
{
    /// <summary>
    /// The identity strings are fixed per connector, and all three are set when the object is
    /// created.
    /// </summary>
    public string Id { get; } = "Objective.Nexus";
    public string Description { get; } = "Objective Nexus";
    public string DisplayName { get; } = "Objective Nexus";

    /// <summary>
    /// The setting keys are shared by SettingDefinitions, which declares the settings, and
    /// ParseConnectionSettings, which reads them back, so each key must stay identical in both
    /// places.
    /// </summary>
    private const string SERVER_URL = "ServerUrl";
    private const string CLIENT_ID = "ClientId";
    private const string CLIENT_SECRET = "ClientSecret";
    private const string IMPERSONATE_USER = "ImpersonateUser";
    private const string IGNORE_SSL_CERT_ERRORS = "IgnoreSslCertificateErrors";

    /// <summary>
    /// Passes this instance as the IApiClientFactory, so the actions obtain clients through
    /// CreateApiClient below.
    /// </summary>
    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        var registerActions = new RegisterActions(this);
        registerActions.Register(actions);
    }

    /// <summary>
    /// Declares five settings, all with empty or false defaults, and always reports success.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings connection_settings)
    {
        // Server URL
        connection_settings.AddTextSetting(
            SERVER_URL,
            "Server URL",
            "Enter the Objective application server URL (i.e. https://objective.local:443/)",
            TextBoxValidations.None,
            "");

        // Client ID
        connection_settings.AddTextSetting(
            CLIENT_ID,
            "Client ID",
            "Client ID of the client registered in the authorisation server",
            TextBoxValidations.None,
            "");

        // Client Secret
        connection_settings.AddPasswordSetting(
            CLIENT_SECRET,
            "Client Secret",
            "Secret for the client registered in the authorisation server",
            "");

        // Impersonate User
        connection_settings.AddTextSetting(
           IMPERSONATE_USER,
           "Impersonate User",
           "The user to impersonate when using Token Exchange grant type",
           TextBoxValidations.None,
           "");

        // Ignore SSL Certificate Errors
        connection_settings.AddCheckBoxSetting(
            IGNORE_SSL_CERT_ERRORS,
            "Ignore SSL Certificate Errors",
            "Do not use this unless you know what you are doing",
            "true",
            "false",
            false);

        return true;
    }

    /// <summary>
    /// The URL is validated before any network call, so an empty or relative URL throws before a
    /// request is sent. Any exception, including a failed endpoint query, propagates to
    /// CreateApiClient, which turns it into a ConnectorError result.
    /// </summary>
    private ConnectionOptions ParseConnectionSettings(ILogger logger, ISettings settings)
    {
        // Validate and parse the server URL.
        var serverUrlSetting = ParseUriSetting(settings[SERVER_URL], true);

        // Read ignore SSL certificate errors flag.
        var ignoreSslCertificateErrors = settings[IGNORE_SSL_CERT_ERRORS].Checked;

        // Try to determine OAuth2 endpoints from Objective API.
        var oauth2Endpoints = QueryOAuthEndpoints(logger, serverUrlSetting!, ignoreSslCertificateErrors);

        // The null-forgiving operators hold because ParseUriSetting with required set to true
        // either returns a URI or throws. The same SSL flag is copied to both the connection and
        // the token requests.
        var options = new ConnectionOptions
        {
            ServerUrl = serverUrlSetting!,

            IgnoreSslCertificateErrors = ignoreSslCertificateErrors,

            // OpenIdConnect authentication is only authentication type currently supported.
            AuthenticationType = AuthenticationTypes.OpenIdConnect,

            // OpenIdConnect authentication options.
            AuthenticationOptions = new OidcAuthenticationOptions
            {
                GrantType = OAuth2GrantTypes.TokenExchange,

                TokenEndpoint = oauth2Endpoints.TokenEndpoint,

                IgnoreSslCertificateErrors = ignoreSslCertificateErrors,

                ClientId = settings[CLIENT_ID].Value,
                ClientSecret = settings[CLIENT_SECRET].Value,
                Subject = settings[IMPERSONATE_USER].Value
            }
        };

        return options;
    }

    /// <summary>
    /// Parse a URI setting, possibly a required setting.
    /// </summary>
    /// <exception cref="Exception">
    /// Setting is invalid.
    /// </exception>
    private static Uri? ParseUriSetting(ISetting setting, bool required)
    {
        // For example, an empty Server URL with required set to true throws "Server URL is
        // required". An empty optional setting returns null instead.
        if (string.IsNullOrEmpty(setting.Value))
        {
            // If a required setting is null or empty.
            if (required)
            {
                throw new Exception($"{setting.DisplayName} is required");
            }

            return null;
        }

        // A value without a scheme, such as "objective.local", is not an absolute URI, so it
        // throws with the raw value quoted in the message.
        if (!Uri.TryCreate(setting.Value, UriKind.Absolute, out var uri))
        {
            throw new Exception($"{setting.DisplayName} value '{setting.Value}' is not a valid URL");
        }

        return uri;
    }

    /// <summary>
    /// Builds a chain of wrappers. A generic OAuth2 handler comes from the context's factory
    /// service, is adapted to the OIDC handler shape, and is then wrapped in the
    /// OAuthAuthenticationHandler type that the ECM client factory accepts.
    /// </summary>
    private static OAuthAuthenticationHandler CreateOidcAuthenticationHandler(IContext context, OidcAuthenticationOptions oidc_options)
    {
        var authenticationHandlerFactory = context.GetService<IOAuth2AuthenticationHandlerFactory>();
        var authenticationOptions = GetAuthenticationOptions(oidc_options);
        var authenticationHandler = authenticationHandlerFactory.Create(authenticationOptions);
        var oidcAuthenticationHandler = new OidcAuthenticationHandlerAdapter(authenticationHandler);

        return new OAuthAuthenticationHandler(oidcAuthenticationHandler);
    }

    /// <summary>
    /// The cast throws InvalidCastException for any other IAuthenticationOptions type. Client
    /// credentials are sent with the basic client secret method. The scope asks for offline_access,
    /// and Subject carries the user to impersonate in the token exchange.
    /// </summary>
    private static OAuth2AuthenticationOptions GetAuthenticationOptions(IAuthenticationOptions authentication_options)
    {
        var oidcOptions = (OidcAuthenticationOptions)authentication_options;

        return new OAuth2AuthenticationOptions
        {
            GrantType = oidcOptions.GrantType,
            TokenEndpointUri = oidcOptions.TokenEndpoint,
            ClientAuthenticationMethod = ClientAuthenticationMethods.ClientSecretBasic,
            ClientId = oidcOptions.ClientId,
            ClientSecret = oidcOptions.ClientSecret,
            Subject = oidcOptions.Subject,
            IgnoreSslCertificateErrors = oidcOptions.IgnoreSslCertificateErrors,
            Scope = ["offline_access"]
        };
    }

    /// <summary>
    /// Create an Objective ECM API client.
    /// </summary>
    /// <param name="context">
    /// The connector context.
    /// </param>
    /// <param name="connection_settings">
    /// The connector settings.
    /// </param>
    /// <param name="client_authorisation">
    /// The client authorisation from PriraTor Manager.
    /// </param>
    /// <param name="objective_client">
    /// The created client, or null if the client could not be created.
    /// </param>
    /// <returns>
    /// When successful, returns an <see cref="ActionResult"/> with Status StatusCodes.Successful. Otherwise, returns an
    /// <see cref="ActionResult"/> with an appropriate status code and message.
    /// </returns>
    public ActionResult CreateApiClient(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, out EcmHttpClient? objective_client)
    {
        // Setting the out value to null first means every early return leaves the caller with no
        // client.
        objective_client = null;

        ConnectionOptions options;
        try
        {
            options = ParseConnectionSettings(context.Logger, connection_settings);
        }
        catch (Exception e)
        {
            // Parse failures are logged and returned as a ConnectorError result carrying the
            // exception message, not rethrown.
            context.Logger.LogWarning(e, $"{e}");

            return new ActionResult(StatusCodes.ConnectorError, e.Message);
        }

        // This handler is separate from the one used for the endpoint query, which is disposed
        // when that query finishes.
        var handler = new EcmHttpClientHandler(context.Logger)
        {
            IgnoreSslCertificateErrors = options.IgnoreSslCertificateErrors
        };

        AuthenticationHandler? authenticationHandler = null;

        // ParseConnectionSettings always sets AuthenticationOptions to an
        // OidcAuthenticationOptions instance, so this cast matches what it built.
        var oidcOptions = (OidcAuthenticationOptions)options.AuthenticationOptions!;
        authenticationHandler = CreateOidcAuthenticationHandler(context, oidcOptions);

        var clientFactory = new EcmHttpClientFactory(context.Logger);

        // Steps after the try block are not caught here; CheckUserAuth's catch blocks handle any
        // exception they raise when called from there.
        objective_client = clientFactory.Create(options.ServerUrl, handler, authenticationHandler);

        return new ActionResult(StatusCodes.Successful, null);
    }

    /// <summary>
    /// Always reports the connector as alive without contacting the server.
    /// </summary>
    public bool Heartbeat(IBasicContext context)
    {
        return true;
    }

    public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters)
    {
        // No interactive step is needed, because authentication relies only on client credentials
        // and token exchange.
        authorisation_parameters.Type = InteractiveAuthorisationTypes.None;

        return true;
    }

    /// <summary>
    /// Runs a full round trip: client creation, token acquisition and one API call. Any failure
    /// becomes a status code instead of an exception.
    /// </summary>
    public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation)
    {
        ActionResult actionResult;

        try
        {
            var result = CreateApiClient(context, connection_settings, client_authorisation, out var client);
            if (result.Status != StatusCodes.Successful)
            {
                return result;
            }

            // A successful status guarantees that CreateApiClient assigned the client, which
            // justifies the null-forgiving operator. The using declaration disposes the client
            // when the method returns. The user lookup that follows blocks until it completes.
            using var objectiveClient = client!;

            // Try getting current user info just as a sanity test of the connection and credentials.
            objectiveClient.GetCurrentUserAsync(null).GetAwaiter().GetResult();

            actionResult = new ActionResult(StatusCodes.Successful, null);
        }
        catch (ApiException ex) when (ex.StatusCode == System.Net.HttpStatusCode.Unauthorized)
        {
            // A 401 from the API maps to InvalidAuthorisation, so callers can tell bad credentials
            // apart from other faults.
            context.Logger.LogWarning(ex, $"{ex}");

            actionResult = new ActionResult(StatusCodes.InvalidAuthorisation, ex.Message);
        }
        catch (Exception ex)
        {
            // Any other exception becomes ConnectorError. This covers unreachable servers, failed
            // endpoint discovery and a token request failure that does not surface as a 401.
            context.Logger.LogWarning(ex, $"{ex}");

            actionResult = new ActionResult(StatusCodes.ConnectorError, ex.Message);
        }

        return actionResult;
    }

    /// <summary>
    /// This connector does not use dependency injection.
    /// </summary>
    public bool Load(IBasicContext context, IServiceCollection service_collection)
    {
        return true;
    }

    public bool Unload(IBasicContext context)
    {
        return true;
    }

    /// <summary>
    /// Uses a short-lived handler that honours the SSL flag and blocks on the async query. The
    /// handler and the query object are both disposed on return.
    /// </summary>
    private static OAuthEndpoints QueryOAuthEndpoints(
        ILogger logger,
        Uri server_url,
        bool ignore_ssl_certificate_errors)
    {
        using var handler = new EcmHttpClientHandler(logger)
        {
            IgnoreSslCertificateErrors = ignore_ssl_certificate_errors
        };

        using var queryOAuthEndpoints = new QueryOAuthEndpoints(logger, handler, server_url);

        var endpoints = queryOAuthEndpoints.Query().GetAwaiter().GetResult();
        return endpoints;
    }
}
