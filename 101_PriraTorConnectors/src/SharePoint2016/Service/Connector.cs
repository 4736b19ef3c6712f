/*
 * Describes SharePoint 2016 to the connector host: it registers five action providers, each built
 * around this connector instance, declares the connection settings, and turns those settings into
 * a SharePointClient. ParseConnectionSettings is the shared step that maps the raw setting strings
 * to a typed ConnectionSettings, and both CreateConnection and InteractiveAuthorisationParameters
 * go through it. For OAuth, InteractiveAuthorisationParameters supplies Azure AD endpoints, client
 * details and scopes for an authorisation-code flow. CreateConnection returns ClientActionRequired
 * until a ClientAuthorisation carrying an access token is passed in. CheckUserAuth reuses
 * CreateConnection as a probe and disposes the client it gets.
 */
using System;
using System.Collections.Generic;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.SharePoint.Authentication;
using PriraTor.Connectors.SharePoint.Library;
using PriraTor.Connectors.SharePoint2016.Library;
using PriraTor.Connectors.SharePoint2016.Service.Actions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.SharePoint2016.Service;

/// <summary>
/// Holds no per-connection state: each call re-reads everything from the ISettings it is given.
/// </summary>
internal class Connector : IConnector
{
    /// <summary>
    /// Keys shared by SettingDefinitions, which declares each setting, and ParseConnectionSettings,
    /// which reads it back by the same key.
    /// </summary>
    private const string SITE_URL = "SiteUrl";
    private const string DOMAIN = "Domain";
    private const string USERNAME = "Username";
    private const string PASSWORD = "Password";
    private const string AUTHENTICATION_METHOD = "AuthenticationMethod";
    private const string OAUTH_REGISTRATION = "OAuthRegistration";
    private const string CLIENT_ID = "ClientId";
    private const string CLIENT_SECRET = "ClientSecret";
    private const string REDIRECT_URI = "RedirectUri";
    private const string TENANT_ID = "TenantId";

    /// <summary>
    /// Values of the OAuth registration list; only CUSTOM reads client id and secret from the
    /// settings, and any other value uses the built-in registration.
    /// </summary>
    private const string INBUILT = "Inbuilt";
    private const string CUSTOM = "Custom";

    /// <summary>
    /// Labels of the authentication list. ParseConnectionSettings matches them exactly, so any text
    /// not listed here, including an edited label, falls back to Default.
    /// </summary>
    private const string DEFAULT_AUTHENTICATION = "Default";
    private const string SHAREPOINT_ONLINE_AUTHENTICATION = "SharePoint Online Credentials";
    private const string SHAREPOINT_ONLINE_LEGACY_AUTHENTICATION = "SharePoint Online Credentials (Legacy)";
    private const string CLAIMS_BASED_AUTHENTICATION = "Claims-based";
    private const string OAUTH_AUTHENTICATION = "OAuth";

    private static readonly string[] OAUTH_REGISTRATIONS = { INBUILT, CUSTOM };

    /// <summary>
    /// Passed to AddListSetting in this order, with DEFAULT_AUTHENTICATION also given as the
    /// setting's default value.
    /// </summary>
    private readonly string[] AUTHENTICATION_METHODS =
    {
        DEFAULT_AUTHENTICATION, SHAREPOINT_ONLINE_AUTHENTICATION, SHAREPOINT_ONLINE_LEGACY_AUTHENTICATION,
        CLAIMS_BASED_AUTHENTICATION, OAUTH_AUTHENTICATION
    };

    public string Id { get; } = "Microsoft.SharePoint.2016";
    public string DisplayName { get; } = "SharePoint 2016";
    public string Description { get; } = "SharePoint 2016";

    /// <summary>
    /// Each factory lambda builds a new provider holding this connector. The two ISearch
    /// registrations differ only in provider type and in their first ActionDescription value,
    /// DocumentAndFolder versus UserAndGroup; DocumentAndFolder is also used by the IBrowse
    /// registration.
    /// </summary>
    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        actions.RegisterType<IDownload, DocumentDownloadProvider>(
            () => new DocumentDownloadProvider(this),
            new ActionDescription(
                "Document",
                "Download Document",
                "Download a document."
            )
        );

        actions.RegisterType<IBrowse, DocumentAndFolderBrowseProvider>(
            () => new DocumentAndFolderBrowseProvider(this),
            new ActionDescription(
                "DocumentAndFolder",
                "Browse Documents and Folders",
                "Browse for document, folder, or site."
            )
        );

        actions.RegisterType<ISearch, DocumentAndFolderSearchProvider>(
            () => new DocumentAndFolderSearchProvider(this),
            new ActionDescription(
                "DocumentAndFolder",
                "Search for Documents and Folders",
                "Search for documents, folders and/or sites."
            )
        );

        actions.RegisterType<ISearch, UserAndGroupSearchProvider>(
            () => new UserAndGroupSearchProvider(this),
            new ActionDescription(
                "UserAndGroup",
                "User and Group",
                "Search for a user or group."
            )
        );

        actions.RegisterType<IUpload, UploadDocumentProvider>(
            () => new UploadDocumentProvider(this),
            new ActionDescription(
                "UploadDocument",
                "Upload Document",
                "Upload a new document or revision."
            )
        );
    }

    /// <summary>
    /// Declares every setting whatever the method chosen. Domain, Username, Password, SiteUrl and
    /// TenantId are copied for every method. ClientId and ClientSecret are read only for OAuth with
    /// the Custom registration, and RedirectUri for OAuth with either registration.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings connection_settings)
    {
        connection_settings.AddTextSetting(SITE_URL, "SharePoint Site URL", "The URL of the SharePoint site to connect to");
        connection_settings.AddTextSetting(TENANT_ID, "Tenant ID", "Tenant ID of the OAuth application registered in Azure AD. This is only required for Single Tenant Azure AD registration");
        connection_settings.AddTextSetting(DOMAIN, DOMAIN, "Domain of the server");
        connection_settings.AddTextSetting(USERNAME, USERNAME, "Username on the server");
        connection_settings.AddPasswordSetting(PASSWORD, PASSWORD, "Password on the server");
        connection_settings.AddListSetting(AUTHENTICATION_METHOD, "Authentication Method", "Select the authentication method required for this connection. SharePoint Online Credentials can only be used with SharePoint Online sites that have legacy authentication enabled.", DEFAULT_AUTHENTICATION, AUTHENTICATION_METHODS);
        connection_settings.AddListSetting(OAUTH_REGISTRATION, "OAuth Registration", "OAuth Registration for the connection to use. A custom registration is required if a different Redirect Uri is needed.", INBUILT, OAUTH_REGISTRATIONS);
        connection_settings.AddTextSetting(CLIENT_ID, "Client ID", "Client ID of the OAuth application registered for SharePoint");
        connection_settings.AddPasswordSetting(CLIENT_SECRET, "Client Secret", "Client Secret of the OAuth application registered for SharePoint");
        // Used as the redirect URI for the built-in registration as well, since
        // ParseConnectionSettings overrides RedirectUri in both OAuth branches.
        connection_settings.AddTextSetting(REDIRECT_URI, "Redirect URI", "Redirect URI of the application", defaultValue: "https://localhost/api/integrations/oAuthCallback");
        return true;
    }

    /// <summary>
    /// The missing-token case is reported through the returned tuple, not by throwing, and Client
    /// is null on that path. On success Message is null.
    /// </summary>
    public (StatusCodes StatusCode, SharePointClient Client, string Message) CreateConnection(IContext context, ISettings connection_settings, ClientAuthorisation? client_authorisation)
    {
        var sharePointConnectionSettings = ParseConnectionSettings(connection_settings);

        // Construct the necessary authentication manager 
        IOAuthAuthenticationHandler oAuthAuthenticationHandler;

        if (sharePointConnectionSettings.AuthenticationMethod == AuthenticationMethods.OAuth)
        {
            // A null authorisation, a null OAuth part or an empty access token all count as
            // missing; the token's expiry is not checked here.
            if (client_authorisation == null || string.IsNullOrEmpty(client_authorisation.OAuth?.AccessToken))
            {
                context.Logger.LogWarning("Client requires OAuth authorisation");
                return (StatusCodes.ClientActionRequired, null, "Client requires OAuth authorisation");
            }

            // The handler wraps the caller's authorisation, so the token used is the one passed in
            // on this call.
            oAuthAuthenticationHandler = new ClientAuthorisationAuthenticationHandler(client_authorisation);
        }
        else
        {
            // Non-OAuth methods get a NullOAuthAuthenticationHandler so ClientContextFactory
            // always receives a non-null handler.
            oAuthAuthenticationHandler = new NullOAuthAuthenticationHandler();
        }

        // Construct a client context factory
        var clientContextFactory = new ClientContextFactory(context.Logger, oAuthAuthenticationHandler);

        // The logger, the parsed settings and the factory built above are the only inputs to the
        // client.
        var sharePointClient = ConnectionManager.Create(context.Logger, sharePointConnectionSettings, clientContextFactory);

        return (StatusCodes.Success, sharePointClient, null);
    }

    /// <summary>
    /// Parse the PriraTor-Connector generic <see cref="ISettings"/> into the SharePoint specific type <see cref="ConnectionSettings"/>
    /// for easier use within the authentication/connection logic
    /// </summary>
    private static ConnectionSettings ParseConnectionSettings(ISettings connection_settings)
    {
        var sharePointConnectionSettings = new ConnectionSettings();

        // Values are copied as given, without trimming or validation, so an empty SiteUrl reaches
        // ConnectionManager.Create unchanged.
        sharePointConnectionSettings.SiteUrl = connection_settings[SITE_URL].Value;
        sharePointConnectionSettings.TenantId = connection_settings[TENANT_ID].Value;
        sharePointConnectionSettings.Domain = connection_settings[DOMAIN].Value;
        sharePointConnectionSettings.Username = connection_settings[USERNAME].Value;
        sharePointConnectionSettings.Password = connection_settings[PASSWORD].Value;

        var authenticationMethod = connection_settings[AUTHENTICATION_METHOD].Value;

        // The default label shares the Default case, so a null, empty or unknown value yields
        // Default rather than an error; for example "oauth" in lower case becomes Default, because
        // a string switch compares case-sensitively.
        switch (authenticationMethod)
        {
            case DEFAULT_AUTHENTICATION:
            default:
                sharePointConnectionSettings.AuthenticationMethod = AuthenticationMethods.Default;
                break;

            case SHAREPOINT_ONLINE_AUTHENTICATION:
                sharePointConnectionSettings.AuthenticationMethod = AuthenticationMethods.SharePointOnlineAuthenticated;
                break;

            case SHAREPOINT_ONLINE_LEGACY_AUTHENTICATION:
                sharePointConnectionSettings.AuthenticationMethod = AuthenticationMethods.SharePointOnlineAuthenticatedLegacy;
                break;

            case CLAIMS_BASED_AUTHENTICATION:
                sharePointConnectionSettings.AuthenticationMethod = AuthenticationMethods.ClaimsBased;
                break;

            case OAUTH_AUTHENTICATION:
                sharePointConnectionSettings.AuthenticationMethod = AuthenticationMethods.OAuth;
                break;
        }

        // OAuthOptions is only assigned for OAuth; for every other method it keeps whatever value
        // ConnectionSettings starts with.
        if (sharePointConnectionSettings.AuthenticationMethod == AuthenticationMethods.OAuth)
        {
            var registration = connection_settings[OAUTH_REGISTRATION].Value;
            switch (registration)
            {
                // A custom registration takes all three values from the settings, so an empty
                // ClientId or ClientSecret passes through as empty.
                case CUSTOM:
                    sharePointConnectionSettings.OAuthOptions = new OAuthConnectionSettings()
                                                                {
                                                                    ClientId = connection_settings[CLIENT_ID].Value,
                                                                    ClientSecret = connection_settings[CLIENT_SECRET].Value,
                                                                    RedirectUri = connection_settings[REDIRECT_URI].Value
                                                                };
                    break;
                // A missing or unrecognised registration value also uses the built-in one. The
                // with-expression produces a copy of the shared AzureAppRegistration settings that
                // differs only in RedirectUri, so the static instance is left unchanged.
                case INBUILT:
                default:
                    sharePointConnectionSettings.OAuthOptions = PriraTor.Connectors.SharePoint.Authentication.AzureAppRegistration.OAuthConnectionSettings with
                                                                {
                                                                    RedirectUri = connection_settings[REDIRECT_URI].Value
                                                                };
                    break;
            }
        }
        return sharePointConnectionSettings;
    }

    /// <summary>
    /// Always reports healthy without contacting SharePoint.
    /// </summary>
    public bool Heartbeat(IBasicContext context) => true;

    /// <summary>
    /// Uses the same parsing as CreateConnection, so the method, tenant and registration chosen
    /// here match those used when the token is later passed back.
    /// </summary>
    public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters)
    {
        var connectionSettings = ParseConnectionSettings(connection_settings);

        if (connectionSettings.AuthenticationMethod == AuthenticationMethods.OAuth)
        {
            // Build tenant name or id
            AzureAdTenant tenant = AzureAdTenant.FromNameOrCommon(connectionSettings.TenantId);
            // The tenant is both given to the endpoint builder and, cast to string, added as a
            // "tenant" parameter to the authorisation and token requests.
            AzureAdEndpointBuilder adEndpointBuilder = new AzureAdEndpointBuilder(tenant);
            // Scopes depend on SiteUrl and are joined with single spaces below, the separator
            // OAuth 2.0 uses for the scope parameter.
            IList<string> scopes = AzureAppRegistration.GetDelegatedScopes(connectionSettings.SiteUrl);

            // Authorisation-code grant; the "prompt=select_account" parameter asks Azure AD to let
            // the user pick an account instead of signing in silently.
            authorisation_parameters.Type = InteractiveAuthorisationTypes.OAuth2;
            authorisation_parameters.OAuth2 = new OAuth2AuthorisationParameters()
                                              {
                                                  GrantType = OAuth2GrantTypes.AuthorizationCode,

                                                  AuthorizationEndpointUri = adEndpointBuilder.GetAuthorisationEndpoint(),
                                                  AuthorizationEndpointAdditionalParameters = new Dictionary<string, string>()
                                                                                              {
                                                                                                  { "tenant", (string)tenant },
                                                                                                  { "prompt", "select_account" }
                                                                                              },

                                                  TokenEndpointUri = adEndpointBuilder.GetTokenEndpoint(),
                                                  TokenEndpointAdditionalParameters = new Dictionary<string, string>()
                                                                                      {
                                                                                          { "tenant", (string)tenant }
                                                                                      },

                                                  ClientId = connectionSettings.OAuthOptions.ClientId,
                                                  ClientSecret = connectionSettings.OAuthOptions.ClientSecret,

                                                  RedirectUri = connectionSettings.OAuthOptions.RedirectUri,

                                                  Scope = String.Join(" ",
                                                                      scopes)
                                              };
        }
        else
        {
            // Non-OAuth methods need no interactive step. The method still returns true, so the
            // Type value alone signals that nothing is to be done.
            authorisation_parameters.Type = InteractiveAuthorisationTypes.Unsupported;
        }

        // Returns true on both branches.
        return true;
    }

    /// <summary>
    /// <para>Check whether the current user, configuration settings and available authorisation results can connect successfully.</para>
    /// <para>It is required to be a 'system' or read only/non-privileged access connection. It should not be assumed any algorithm will
    /// execute using administrative privileges to delegate admin authority to the algorithm.</para>
    /// <para>A ClientAction response indicates that the client needs to perform an action, eg. obtain user authorisation</para>
    /// </summary>
    public ActionResult CheckUserAuth(
        IContext context,
        ISettings connection_settings,
        ClientAuthorisation? client_authorisation)
    {
        // Builds a full client only to test the settings and disposes it at once. The
        // null-conditional is needed because Client is null when ClientActionRequired is returned.
        try
        {
            var result = CreateConnection(context, connection_settings, client_authorisation);
            result.Client?.Dispose();
            return new ActionResult(result.StatusCode, result.Message);
        }
        catch (ConnectionException ce) when (ce.StatusCode == StatusCodes.ClientActionRequired)
        {
            context.Logger.LogWarning(ce, ce.ToString());
            return new ActionResult(StatusCodes.ClientActionRequired, ce.Message);
        }
        catch (Exception e)
        {
            context.Logger.LogWarning(e, e.ToString());
            // Every other failure is logged and reported as Fail with the exception's message.
            return new ActionResult(StatusCodes.Fail, e.Message);
        }
    }

    /// <summary>
    /// Registers no services and reports success.
    /// </summary>
    public bool Load(IBasicContext context, IServiceCollection service_collection)
    {
        return true;
    }

    /// <summary>
    /// Holds nothing to release, so unloading always succeeds.
    /// </summary>
    public bool Unload(IBasicContext context)
    {
        return true;
    }
}
