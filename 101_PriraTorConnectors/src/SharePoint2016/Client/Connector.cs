/*
 * Defines the SharePoint 2016 connector. It declares the connection settings shown to the user,
 * shows or hides the authentication fields as the user edits them, and turns stored settings into
 * a SharePointClient. Settings go from ISettings through ParseConnectionSettings into a
 * ConnectionSettings object. Its authentication method decides whether the client context factory
 * gets an OAuth handler, built from Azure AD endpoint options, or a null handler.
 * CreateConnection, TestConnection and GetAuthenticationOptions share that parse path, so changing
 * how a setting is read changes all three. SettingDefinitions adds every setting the other methods
 * read by key and also wires the edit-time events, so it has to run before any of them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Integrations.Authentication;
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.Connectors.SharePoint.Authentication;
using PriraTor.Connectors.SharePoint.Library;
using PriraTor.Connectors.SharePoint2016.Library;
using PriraTor.Connectors.SharePoint2016.Client.Actions;
using System.Reflection;

namespace PriraTor.Connectors.SharePoint2016.Client
{
    /// <summary>
    /// Serves as the connector entry point and also supplies OAuth options and connection tests.
    /// Each action provider it registers receives this instance, so the providers reach connections
    /// through it.
    /// </summary>
    internal class Connector : IConnector, IAuthenticationFeature, IConnectionTestFeature
    {
        /// <summary>
        /// Read from this assembly's version and used only to build the documentation path.
        /// </summary>
        static private Version Version { get; } = typeof(Connector).Assembly.GetName().Version!;

        public string Id { get; } = "Microsoft.SharePoint.2016";
        public string DisplayName { get; } = "SharePoint 2016";
        public string Description { get; } = "SharePoint 2016 Connector";

        /// <summary>
        /// Uses only the major and minor parts of the assembly version, so version 5.3.1 produces a
        /// path segment of "5.3".
        /// </summary>
        public string DocumentationPath { get; } = $"https://docs.prirator.example/prirator-desktop-server/{Version.Major}.{Version.Minor}/sharepoint-2016";

        /// <summary>
        /// The constants from here to TENANT_ID are the keys that settings are stored and looked up
        /// under. Renaming one breaks the lookup of connections saved under the old key.
        /// </summary>
        private const string SITE_URL = "Site";
        private const string USERNAME = "Username";
        private const string PASSWORD = "Password";
        private const string DOMAIN = "Domain";
        private const string AUTHENTICATION_METHOD = "AuthenticationMethod";
        private const string OAUTH_REGISTRATION = "OAuthRegistration";
        private const string CLIENT_ID = "ClientId";
        private const string CLIENT_SECRET = "ClientSecret";
        private const string DESKTOP_REDIRECT_URI = "RedirectUri";
        private const string TENANT_ID = "TenantId";

        /// <summary>
        /// Values of the OAuth registration list. CUSTOM shows the client fields and INBUILT uses
        /// the built-in Azure registration.
        /// </summary>
        private const string INBUILT = "Inbuilt";
        private const string CUSTOM = "Custom";

        /// <summary>
        /// Display strings of the authentication list. The switches below compare against these
        /// exact strings, so editing the text changes how saved connections are parsed.
        /// </summary>
        private const string DEFAULT_AUTHENTICATION = "Default";
        private const string SHAREPOINT_ONLINE_AUTHENTICATION = "SharePoint Online Credentials";
        private const string SHAREPOINT_ONLINE_LEGACY_AUTHENTICATION = "SharePoint Online Credentials (Legacy)";
        private const string CLAIMS_BASED_AUTHENTICATION = "Claims-based";
        private const string OAUTH_AUTHENTICATION = "OAuth";

        /// <summary>
        /// Gives the order in which the options appear in the authentication method list.
        /// </summary>
        private readonly string[] AUTHENTICATION_METHODS = [
            DEFAULT_AUTHENTICATION,
            SHAREPOINT_ONLINE_AUTHENTICATION,
            SHAREPOINT_ONLINE_LEGACY_AUTHENTICATION,
            CLAIMS_BASED_AUTHENTICATION,
            OAUTH_AUTHENTICATION
        ];

        private static readonly string[] OAUTH_REGISTRATIONS = [INBUILT, CUSTOM];

        /// <summary>
        /// Each registration passes a factory that builds a new provider around this connector
        /// whenever the action type is requested.
        /// </summary>
        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            actions.RegisterType<IJobImportDocument, JobImportDocumentProvider>(() =>
            {
                return new JobImportDocumentProvider(this);
            }, new ActionDescription());

            actions.RegisterType<IJobOutputDocument, JobOutputDocumentProvider>(() =>
            {
                return new JobOutputDocumentProvider(this);
            }, new ActionDescription());

            actions.RegisterType<IKfiBrowse, KfiBrowseProvider>(() =>
            {
                return new KfiBrowseProvider(this);
            }, new ActionDescription());

            actions.RegisterType<IUploadDocument, UploadDocumentProvider>(() =>
            {
                return new UploadDocumentProvider(this);
            }, new ActionDescription());
        }

        /// <summary>
        /// Handlers are attached before the settings are added so that initialisation and edits can
        /// adjust visibility. The method always returns true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings connection_settings)
        {
            connection_settings.InitialisedForEdit += OnInitialiseSettings;
            connection_settings.SettingChanging += OnSettingChanging;

            connection_settings.AddTextSetting(SITE_URL, "SharePoint Site URL", "The URL (or server name) of the SharePoint site to connect to");

            // The default is DEFAULT_AUTHENTICATION, which is also the fallback
            // ParseConnectionSettings uses for any unrecognised value.
            connection_settings.AddListSetting(AUTHENTICATION_METHOD, "Authentication Method",
                "Select the authentication method required for this connection. SharePoint Online Credentials can only be used with SharePoint Online sites that have legacy authentication enabled.", ConnectorEditModes.Create,
                DEFAULT_AUTHENTICATION, AUTHENTICATION_METHODS);

            connection_settings.AddListSetting(OAUTH_REGISTRATION, "OAuth Registration",
                "OAuth Registration for the connection to use. A custom registration is required if a different Redirect Uri is needed.", ConnectorEditModes.Create,
                INBUILT, OAUTH_REGISTRATIONS);
            connection_settings.AddTextSetting(CLIENT_ID, "Client ID", "Client ID of the OAuth application registered for SharePoint");
            connection_settings.AddPasswordSetting(CLIENT_SECRET, "Client Secret", "Client Secret of the OAuth application registered for SharePoint");
            // This redirect default only matters for a Custom registration, because Inbuilt
            // overrides the redirect URI when parsing.
            connection_settings.AddTextSetting(DESKTOP_REDIRECT_URI, "Desktop Redirect URL", "Redirect URI (localhost only)", ConnectorTextBoxValidations.None, "http://localhost:5000/");
            connection_settings.AddTextSetting(TENANT_ID, "Tenant ID", "Tenant ID of the OAuth application registered in Azure AD. This is only required for Single Tenant Azure AD registration");

            // The key constant doubles as the label for these three settings.
            connection_settings.AddTextSetting(USERNAME, USERNAME, $"Username on the server (leave blank to use local credentials)");
            connection_settings.AddPasswordSetting(PASSWORD, PASSWORD, $"Password on the server (leave blank to use local credentials)");
            connection_settings.AddTextSetting(DOMAIN, DOMAIN, $"Domain of the server (leave blank to use local credentials)");

            return true;
        }

        /// <summary>
        /// Only the authentication method and OAuth registration settings affect visibility. The
        /// incoming value comes from e.NewValue and the other value from the current settings.
        /// </summary>
        private void OnSettingChanging(object? sender, SettingChangingEventArgs e)
        {
            if (e.CurrentSetting.Id == AUTHENTICATION_METHOD)
            {
                string authentication_method = e.NewValue;
                string oauth_registration = e.ActionSettings[OAUTH_REGISTRATION].Value;
                UpdateAuthSettingsVisibility(authentication_method, oauth_registration, e.ActionSettings);
            }
            else if (e.CurrentSetting.Id == OAUTH_REGISTRATION)
            {
                string authentication_method = e.ActionSettings[AUTHENTICATION_METHOD].Value;
                string oauth_registration = e.NewValue;
                UpdateAuthSettingsVisibility(authentication_method, oauth_registration, e.ActionSettings);
            }
        }

        /// <summary>
        /// Applies the visibility rules once when editing starts, so a saved connection opens with
        /// only the fields that apply to it.
        /// </summary>
        private void OnInitialiseSettings(object? sender, SettingsInitialisedEventArgs e)
        {
            string authentication_method = e.ActionSettings[AUTHENTICATION_METHOD].Value;
            string oauth_registration = e.ActionSettings[OAUTH_REGISTRATION].Value;
            UpdateAuthSettingsVisibility(authentication_method, oauth_registration, e.ActionSettings);
        }

        /// <summary>
        /// Hides every credential and OAuth field, then reveals only those the chosen method uses.
        /// For example, OAuth with Inbuilt shows just the registration and tenant fields, OAuth
        /// with Custom also shows client ID, secret and redirect, and Claims-based shows none. Site
        /// URL and method are never touched.
        /// </summary>
        private static void UpdateAuthSettingsVisibility(string authentication_method, string oauth_registration, ISettings connection_settings)
        {
            connection_settings[USERNAME].Visible = false;
            connection_settings[PASSWORD].Visible = false;
            connection_settings[DOMAIN].Visible = false;

            connection_settings[OAUTH_REGISTRATION].Visible = false;
            connection_settings[TENANT_ID].Visible = false;
            connection_settings[CLIENT_ID].Visible = false;
            connection_settings[CLIENT_SECRET].Visible = false;
            connection_settings[DESKTOP_REDIRECT_URI].Visible = false;

            switch (authentication_method)
            {
                case DEFAULT_AUTHENTICATION:
                case SHAREPOINT_ONLINE_AUTHENTICATION:
                case SHAREPOINT_ONLINE_LEGACY_AUTHENTICATION:
                    connection_settings[USERNAME].Visible = true;
                    connection_settings[PASSWORD].Visible = true;
                    connection_settings[DOMAIN].Visible = true;
                    break;

                case OAUTH_AUTHENTICATION:
                    connection_settings[OAUTH_REGISTRATION].Visible = true;
                    connection_settings[TENANT_ID].Visible = true;

                    if (oauth_registration == CUSTOM)
                    {
                        connection_settings[CLIENT_ID].Visible = true;
                        connection_settings[CLIENT_SECRET].Visible = true;
                        connection_settings[DESKTOP_REDIRECT_URI].Visible = true;
                    }
                    break;

                case CLAIMS_BASED_AUTHENTICATION:
                    break;
            }
        }

        /// <summary>
        /// Builds Azure AD options from the parsed settings and asks the context's
        /// IOAuth2AuthenticationHandlerFactory service for a handler, then wraps it. It is only
        /// called for OAuth, so the options are never null here.
        /// </summary>
        private static OAuthAuthenticationHandler CreateOAuthAuthenticationHandler(IContext context, ConnectionSettings connection_settings)
        {
            OAuth2AuthenticationOptions authentication_options = GetAuthenticationOptionsCore(connection_settings);
            IOAuth2AuthenticationHandler oauth2_authentication = context.GetService<IOAuth2AuthenticationHandlerFactory>().Create(authentication_options);

            return new OAuthAuthenticationHandler(oauth2_authentication);
        }

        /// <summary>
        /// Wraps the tuple overload for callers using an out parameter. On failure it reports the
        /// message to the user as well as returning false.
        /// </summary>
        public bool CreateConnection(IContext context, ISettings connection_settings, out SharePointClient? connection)
        {
            (bool create_connection_success, string create_connection_error_message, connection) = CreateConnection(context, connection_settings);

            if (create_connection_success == false)
                context.LogUserErrorMessage(create_connection_error_message);

            return create_connection_success;
        }

        /// <summary>
        /// Returns (true, null, client) on success or (false, message, null) on failure. Any
        /// exception other than cancellation is logged as a warning and turned into a failure
        /// result.
        /// </summary>
        public (bool success, string error_message, SharePointClient? connection) CreateConnection(IContext context, ISettings connection_settings)
        {
            try
            {
                ConnectionSettings parsed_connection_settings = ParseConnectionSettings(context, connection_settings);

                // Non-OAuth methods get a NullOAuthAuthenticationHandler, so the factory always
                // receives a handler.
                IOAuthAuthenticationHandler oauth_authentication_handler = parsed_connection_settings.AuthenticationMethod == AuthenticationMethods.OAuth
                    ? CreateOAuthAuthenticationHandler(context, parsed_connection_settings)
                    : new NullOAuthAuthenticationHandler();

                ClientContextFactory client_context_factory = new ClientContextFactory(context.Logger, oauth_authentication_handler);
                SharePointClient sharepoint_client = ConnectionManager.Create(context.Logger, parsed_connection_settings, client_context_factory);

                return (true, null!, sharepoint_client);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown so it propagates instead of being reported as a failed
                // connection.
                throw;
            }
            catch (Exception exception)
            {
                context.Logger.LogWarning(exception, $"{exception}");

                return (false, exception.Message, null);
            }
        }

        /// <summary>
        /// Resolves placeholders in every value it reads. Only the password and client secret allow
        /// secure placeholders. OAuth options are set only when the method is OAuth.
        /// </summary>
        private ConnectionSettings ParseConnectionSettings(IContext context, ISettings connection_settings)
        {
            ConnectionSettings parsed_connection_settings = new ConnectionSettings()
            {
                SiteUrl = context.ReplacePlaceholders(connection_settings[SITE_URL].Value),

                TenantId = context.ReplacePlaceholders(connection_settings[TENANT_ID].Value),
                Domain = context.ReplacePlaceholders(connection_settings[DOMAIN].Value),
                Username = context.ReplacePlaceholders(connection_settings[USERNAME].Value),
                Password = context.ReplacePlaceholders(connection_settings[PASSWORD].Value, new ReplacePlaceholderOptions { IncludeSecurePlaceholders = true }),
            };

            switch (connection_settings[AUTHENTICATION_METHOD].Value)
            {
                case DEFAULT_AUTHENTICATION:
                // The default label shares this case, so a missing or unknown method string
                // becomes Default.
                default: parsed_connection_settings.AuthenticationMethod = AuthenticationMethods.Default; break;
                // Note the mapping: "SharePoint Online Credentials" becomes CloudLegacyADAL, while
                // the "(Legacy)" label becomes CloudLegacy.
                case SHAREPOINT_ONLINE_AUTHENTICATION: parsed_connection_settings.AuthenticationMethod = AuthenticationMethods.CloudLegacyADAL; break;
                case SHAREPOINT_ONLINE_LEGACY_AUTHENTICATION: parsed_connection_settings.AuthenticationMethod = AuthenticationMethods.CloudLegacy; break;
                case CLAIMS_BASED_AUTHENTICATION: parsed_connection_settings.AuthenticationMethod = AuthenticationMethods.ClaimsBased; break;
                case OAUTH_AUTHENTICATION: parsed_connection_settings.AuthenticationMethod = AuthenticationMethods.OAuth; break;
            }

            if (parsed_connection_settings.AuthenticationMethod == AuthenticationMethods.OAuth)
            {
                switch (connection_settings[OAUTH_REGISTRATION].Value)
                {
                    case CUSTOM:
                        parsed_connection_settings.OAuthOptions = new OAuthConnectionSettings
                        {
                            ClientId = context.ReplacePlaceholders(connection_settings[CLIENT_ID].Value),
                            ClientSecret = context.ReplacePlaceholders(connection_settings[CLIENT_SECRET].Value, new ReplacePlaceholderOptions { IncludeSecurePlaceholders = true }),
                            RedirectUri = context.ReplacePlaceholders(connection_settings[DESKTOP_REDIRECT_URI].Value),
                        };
                        break;

                    case INBUILT:
                    default:
                        // Inbuilt and any unknown registration copy the built-in Azure settings
                        // with a fixed localhost redirect, ignoring the Redirect URL setting.
                        parsed_connection_settings.OAuthOptions = AzureAppRegistration.OAuthConnectionSettings with { RedirectUri = "http://localhost:5000/" };
                        break;
                }
            }

            return parsed_connection_settings;
        }

        public ActionResult Heartbeat(IBasicContext context)
        {
            return ActionResult.Success;
        }

        public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
        {
            service_collection.AddSharedUI();
            return ActionResult.Success;
        }

        public ActionResult Unload(IBasicContext context)
        {
            return ActionResult.Success;
        }

        /// <summary>
        /// Parses the settings the same way as a connection would. For any non-OAuth method it
        /// returns null.
        /// </summary>
        public OAuth2AuthenticationOptions GetAuthenticationOptions(IContext context, ISettings connection_settings)
        {
            ConnectionSettings parsed_connection_settings = ParseConnectionSettings(context, connection_settings);
            return GetAuthenticationOptionsCore(parsed_connection_settings);
        }

        private static OAuth2AuthenticationOptions GetAuthenticationOptionsCore(ConnectionSettings connection_settings)
        {
            // Sends tenant and prompt=select_account on authorisation and tenant on the token
            // request. Client credentials go in the request body, and scopes are derived from the
            // site URL.
            if (connection_settings.AuthenticationMethod == AuthenticationMethods.OAuth)
            {
                var tenant = AzureAdTenant.FromNameOrCommon(connection_settings.TenantId);
                var endpoint_builder = new AzureAdEndpointBuilder(tenant);

                return new OAuth2AuthenticationOptions
                {
                    GrantType = OAuth2GrantTypes.AuthorizationCode,
                    AuthorizationEndpointUri = endpoint_builder.GetAuthorisationEndpoint(),
                    AuthorizationEndpointAdditionalParameters = new Dictionary<string, string> {
                        { "tenant", tenant },
                        { "prompt", "select_account" }
                    },
                    TokenEndpointUri = endpoint_builder.GetTokenEndpoint(),
                    TokenEndpointAdditionalParameters = new Dictionary<string, string> {
                        { "tenant", tenant }
                    },
                    ClientAuthenticationMethod = ClientAuthenticationMethods.AuthorizationRequestBody,
                    ClientId = connection_settings.OAuthOptions.ClientId,
                    ClientSecret = connection_settings.OAuthOptions.ClientSecret,
                    DesktopRedirectUri = connection_settings.OAuthOptions.RedirectUri,
                    Scope = AzureAppRegistration.GetDelegatedScopes(connection_settings.SiteUrl),
                };
            }

            // Non-OAuth methods produce no options, so callers must handle null.
            return null;
        }

        /// <summary>
        /// Runs CreateConnection synchronously and discards the client, returning only success and
        /// message. The message is null when the test succeeds.
        /// </summary>
        public Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
        {
            try
            {
                (bool success, string error_message, _) = CreateConnection(context, connection_settings);

                return Task.FromResult((success, error_message));
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception exception)
            {
                return Task.FromResult((false, exception.Message));
            }
        }
    }
}
