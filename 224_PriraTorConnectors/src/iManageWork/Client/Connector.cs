/*
 * Declares the connection settings for a document management REST connector, registers the actions
 * it offers, and turns a saved settings collection into a ready REST client. Settings are defined
 * once in SettingDefinitions, and two event handlers show or hide the credential fields while the
 * user edits them. At run time LoadSettings reads the collection into a ConnectionSettings record
 * for either the on-premise V2 or the Cloud version. CreateAuthenticationHandler then picks login
 * or OAuth, and CreateClient builds the matching RestClientV2 or RestClientCloud. TestConnection
 * and the registered actions all go through CreateClient, so setting names, parsing and validation
 * live in one place.
 */
using PriraTor.Connectors.iManageWork.Authentication;
using PriraTor.Connectors.iManageWork.Common;
using PriraTor.Connectors.iManageWork.Library;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Shared;
using PriraTor.Connectors.Shared.OAuthProxy;
using PriraTor.Integrations.Authentication;
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Authentication;
using PriraTor.iManageWork.RestApi.Models;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.iManageWork.Client
{
    /// <summary>
    /// Keeps no instance state, so a single instance can serve every action; the action factories
    /// receive this instance so they can call the internal CreateClient overloads.
    /// </summary>
    public class Connector : IConnector, IAuthenticationFeature, IConnectionTestFeature
    {

        /// <summary>
        /// Setting ids shared by SettingDefinitions, the Load methods and the visibility handlers;
        /// the id used to add a setting must equal the one used to index it, or the lookup finds a
        /// different entry or none.
        /// </summary>
        private const string SERVICE_URL = "SERVICE_URL";
        private const string AUTHENTICATION_TYPE = "AuthenticationType";
        private const string CONNECTOR_VERSION = "ConnectorVersion";
        private const string CUSTOMER_ID = "CustomerId";
        private const string LIBRARY_ID = "LibraryId";
        private const string ACCESS_LEVEL = "AccessLevel";
        private const string USER_NAME = "USER_NAME";
        private const string PASSWORD = "PASSWORD";
        private const string CLIENT_ID = "ClientId";
        private const string CLIENT_SECRET = "ClientSecret";
        private const string DESKTOP_REDIRECT_URI = "RedirectUri";
        private const string AUTHORISATION_TYPE = "AuthorisationType";

        /// <summary>
        /// Each registration pairs an action interface with its implementing type, a factory that
        /// builds a fresh action bound to this connector, and an id, label and description.
        /// </summary>
        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            actions.RegisterType<IJobImportDocument, Actions.JobImportDocument>(
                () => new Actions.JobImportDocument(this),
                new ActionDescription("ImportDocument", "Import Document", "Import a Document for processing.")
            );
            actions.RegisterType<IJobOutputDocument, Actions.JobOutputDocument>(
                () => new Actions.JobOutputDocument(this),
                new ActionDescription("OutputDocument", "Output Document", "Output a Document without Upload mapping.")
            );
            // The same BrowseDocumentOrFolder type is registered twice; only the handler given to
            // it and the description id (BrowseFiles or BrowseFolder) tell the document browse
            // from the folder browse.
            actions.RegisterType<IAsyncKfiBrowse, Actions.BrowseDocumentOrFolder>(
                () => new Actions.BrowseDocumentOrFolder(this, new Actions.DocumentBrowseHandler()),
                new ActionDescription("BrowseFiles", "Browse or search files", "Browse or search for a File.")
            );
            actions.RegisterType<IAsyncKfiBrowse, Actions.BrowseDocumentOrFolder>(
                () => new Actions.BrowseDocumentOrFolder(this, new Actions.FolderBrowseHandler()),
                new ActionDescription("BrowseFolder", "Browse or search folders", "Browse or search for a Folder.")
            );
            actions.RegisterType<IAsyncKfiBrowse, Actions.BrowseLookup>(
                () => new Actions.BrowseLookup(this),
                new ActionDescription("BrowseLookup", "Lookup queries", "Perform a lookup for metadata for Custom Attributes, Workspaces, Folders or Documents.")
            );
            // These metadata browses implement the synchronous IKfiBrowse, unlike the
            // IAsyncKfiBrowse actions above.
            actions.RegisterType<IKfiBrowse, Actions.BrowseMetadataClasses>(
                () => new Actions.BrowseMetadataClasses(this),
                new ActionDescription("BrowseClasses", "Browse Classes", "Browse for a Class.")
            );
            actions.RegisterType<IKfiBrowse, Actions.BrowseMetadataCustom>(
                () => new Actions.BrowseMetadataCustom(this),
                new ActionDescription("BrowseCustoms", "Browse Customs", "Browse for a Custom Attribute.")
            );
            actions.RegisterType<IKfiBrowse, Actions.BrowseMetadataSubClasses>(
                () => new Actions.BrowseMetadataSubClasses(this),
                new ActionDescription("BrowseSubClasses", "Browse Sub Classes", "Browse for a Sub Class.")
            );
            actions.RegisterType<IKfiBrowse, Actions.BrowseMetadataUsers>(
                () => new Actions.BrowseMetadataUsers(this),
                new ActionDescription("BrowseUsers", "Browse Users", "Browse for a User.")
            );
            actions.RegisterType<IAsyncUploadDocument, Actions.DocumentUpload>(
                () => new Actions.DocumentUpload(this),
                new ActionDescription("UploadDocument", "Upload Document", "Upload a New Document or Revised Document.")
            );
            actions.RegisterType<IValidation, Actions.CustomAttributeValidation>(
                () => new Actions.CustomAttributeValidation(this),
                new ActionDescription("CustomAttributeValidation", "Validate Custom Attribute", "Validate Custom Attribute exists.")
            );
        }

        /// <summary>
        /// Adds every setting in display order, then hooks the edit events, and always returns
        /// true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings connection_settings)
        {
            // The default is the V1 name as text; LoadSettings parses it back with
            // ConnectorVersions.Parse, and UpdateAuthSettingsVisibility compares it with enum
            // ToString(), so the list values must be the enum names.
            _ = connection_settings.AddListSetting(
                id: CONNECTOR_VERSION,
                label: "Connector API Version",
                hint: "The API version of the connector to use, default is V1.",
                default_value: ConnectorVersions.Options.V1.ToString(),
                values: ConnectorVersions.CONNECTOR_VERSIONS
            );

            // Left empty by default; the V2 load rejects anything that is not an absolute URI,
            // while the Cloud load uses the root URL constant when it is empty.
            _ = connection_settings.AddTextSetting(
                id: SERVICE_URL,
                label: "Service URL",
                hint: "Service URL for iManage Work Server",
                textBoxValidation: ConnectorTextBoxValidations.None,
                default_value: ""
            );

            // Read only by the on-premise load; the Cloud load always forces OAuth whatever this
            // holds.
            _ = connection_settings.AddListSetting(
                id: AUTHENTICATION_TYPE,
                label: "Authentication Type",
                hint: "The type of authentication to use, default is Login.",
                default_value: AuthenticationTypes.Options.Login.ToString(),
                values: AuthenticationTypes.AUTHENTICATION_TYPES
            );

            _ = connection_settings.AddTextSetting(
                id: CUSTOMER_ID,
                label: "Customer ID",
                hint: "The Customer ID for the iManage Work Cloud Account",
                textBoxValidation: ConnectorTextBoxValidations.None,
                default_value: ""
            );

            _ = connection_settings.AddTextSetting(
                id: LIBRARY_ID,
                label: "Library ID",
                hint: "The Library ID for the iManage Work Cloud Account",
                textBoxValidation: ConnectorTextBoxValidations.None,
                default_value: ""
            );

            // The default "user" must be a value AccessLevelNames.Parse accepts, since every load
            // parses this setting.
            _ = connection_settings.AddListSetting(
                id: ACCESS_LEVEL,
                label: "Access Level",
                hint: "Type of access level. Default is User for normal operations. Admin is for administrative operations such as Supervised Import",
                default_value: "user",
                values: AccessLevelNames.All
            );

            _ = connection_settings.AddTextSetting(
                id: USER_NAME,
                label: "Username",
                hint: "Username for iManage Work Server Account",
                textBoxValidation: ConnectorTextBoxValidations.None,
                default_value: ""
            );

            // Its value may hold secure placeholders, which CreateLoginAuthenticationHandler
            // resolves with IncludeSecurePlaceholders set.
            _ = connection_settings.AddPasswordSetting(
                id: PASSWORD,
                label: "Password",
                hint: "Password for iManage Work Server Account"
            );

            _ = connection_settings.AddTextSetting(
                id: CLIENT_ID,
                label: "Client ID",
                hint: "Client ID of the application registered on the iManage Work Server",
                textBoxValidation: ConnectorTextBoxValidations.None,
                default_value: ""
            );

            _ = connection_settings.AddPasswordSetting(
                id: CLIENT_SECRET,
                label: "Client Secret",
                hint: "Secret for the application registered on the iManage Work Server"
            );

            _ = connection_settings.AddTextSetting(
                id: DESKTOP_REDIRECT_URI,
                label: "Desktop Redirect URL",
                hint: "Redirect URI of the application registered on the iManage Work Server",
                textBoxValidation: ConnectorTextBoxValidations.None,
                default_value: ""
            );

            // Parsed by OAuthGrantTypes.Parse in both loads, so the default "Implicit" must be one
            // of OAuthGrantTypes.ALL.
            _ = connection_settings.AddListSetting(
                id: AUTHORISATION_TYPE,
                label: "Authorisation Type",
                hint: "The OAuth authorisation type to use, default is Implicit",
                default_value: "Implicit",
                values: OAuthGrantTypes.ALL
            );

            // Field visibility is changed only by these handlers: once when the settings open for
            // edit, and again whenever the version or authentication type changes.
            connection_settings.InitialisedForEdit += OnInitialiseSettings;
            connection_settings.SettingChanging += OnSettingChanging;

            return true;
        }

        /// <summary>
        /// Only V2 and Cloud produce settings; any other parsed version, V1 included, reaches the
        /// throwing arm. CreateClient catches that and turns it into a failure result, while
        /// GetAuthenticationOptions lets it propagate.
        /// </summary>
        private static ConnectionSettings LoadSettings(IContext context, ISettings action_settings)
        {
            ConnectorVersions.Options connector_version = ConnectorVersions.Parse(action_settings[CONNECTOR_VERSION].Value);
            ConnectionSettings connection_settings = connector_version switch
            {
                ConnectorVersions.Options.V2 => LoadOnPremiseConnectionSettings(context, action_settings),
                ConnectorVersions.Options.Cloud => LoadCloudConnectionSettings(context, action_settings),
                _ => throw new Exception($"Connector Version '{connector_version}' is not supported")
            };
            return connection_settings;
        }

        /// <summary>
        /// Validates the service URL before reading anything else, so a malformed URL stops the
        /// load with no partly filled record.
        /// </summary>
        private static ConnectionSettings LoadOnPremiseConnectionSettings(IContext context, ISettings connection_settings)
        {
            string service_url = connection_settings[SERVICE_URL].Value;
            // Needs an absolute URI, so a bare host name with no scheme fails here and throws an
            // ArgumentException that carries the rejected text.
            if (!Uri.TryCreate(service_url, UriKind.Absolute, out Uri? service_uri))
            {
                throw new ArgumentException($"Service URL is not formatted correctly: Value={service_url}");
            }

            // The login fields are copied whatever the authentication type; the OAuth fields stay
            // unset unless OAuth is chosen below.
            ConnectionSettings settings = new()
            {
                AccessLevel = AccessLevelNames.Parse(connection_settings[ACCESS_LEVEL].Value),
                AuthenticationType = AuthenticationTypes.Parse(connection_settings[AUTHENTICATION_TYPE].Value),
                ConnectorVersion = ConnectorVersions.Options.V2,
                CustomerId = connection_settings[CUSTOMER_ID].Value,
                LibraryId = connection_settings[LIBRARY_ID].Value,
                Password = connection_settings[PASSWORD].Value,
                ServiceUrl = service_uri,
                UserName = connection_settings[USER_NAME].Value
            };

            if (settings.AuthenticationType == AuthenticationTypes.Options.OAuth)
            {
                // The with expression builds a new record holding the four OAuth values, and the
                // assignment replaces settings with it, so the record returned below includes
                // them.
                settings = settings with
                {
                    ClientId = connection_settings[CLIENT_ID].Value,
                    ClientSecret = connection_settings[CLIENT_SECRET].Value,
                    GrantType = OAuthGrantTypes.Parse(connection_settings[AUTHORISATION_TYPE].Value),
                    RedirectUri = connection_settings[DESKTOP_REDIRECT_URI].Value
                };
            }
            return settings;
        }

        /// <summary>
        /// Unlike the on-premise load, this one never reads user name, password, client id, client
        /// secret or authentication type; OAuth is always used.
        /// </summary>
        private static ConnectionSettings LoadCloudConnectionSettings(IContext context, ISettings connection_settings)
        {
            string service_url = connection_settings[SERVICE_URL].Value;

            if (string.IsNullOrEmpty(service_url))
            {
                // Default is Cloud Root URL
                service_url = Constants.CLOUD_ROOT_URL;
            }
                
            // The fallback root URL is validated the same way, so an empty setting still yields an
            // absolute ServiceUrl.
            if (!Uri.TryCreate(service_url, UriKind.Absolute, out Uri? service_uri))
            {
                throw new ArgumentException($"Service URL is not formatted correctly: Value={service_url}");
            }

            ConnectionSettings settings = new()
            {
                AccessLevel = AccessLevelNames.Parse(connection_settings[ACCESS_LEVEL].Value),
                AuthenticationType = AuthenticationTypes.Options.OAuth,
                ClientId = "YOUR_CLOUD_CLIENT_ID",
                ClientSecret = "YOUR_CLOUD_CLIENT_SECRET",
                ConnectorVersion = ConnectorVersions.Options.Cloud,
                CustomerId = connection_settings[CUSTOMER_ID].Value,
                GrantType = OAuthGrantTypes.Parse(connection_settings[AUTHORISATION_TYPE].Value),
                LibraryId = connection_settings[LIBRARY_ID].Value,
                RedirectUri = connection_settings[DESKTOP_REDIRECT_URI].Value,
                ServiceUrl = service_uri
            };
            return settings;
        }

        /// <summary>
        /// Every authentication type other than OAuth, including any future enum value, falls back
        /// to the login handler.
        /// </summary>
        private static IAuthenticationHandler CreateAuthenticationHandler(IContext context, ConnectionSettings auth_connection_settings)
        {
            return auth_connection_settings.AuthenticationType switch
            {
                AuthenticationTypes.Options.OAuth => CreateOAuthAuthenticationHandler(context, auth_connection_settings),
                _ => CreateLoginAuthenticationHandler(context, auth_connection_settings)
            };

        }

        /// <summary>
        /// Placeholders are resolved when the handler is built, so each new client sees current
        /// values. Only the password may draw on secure placeholders.
        /// </summary>
        private static LoginAuthenticationHandler CreateLoginAuthenticationHandler(IContext context, ConnectionSettings connection_settings)
        {
            LoginAuthenticationHandler auth_handler = new(connection_settings.ServiceUrl, context.Logger)
            {
                UserName = context.ReplacePlaceholders(connection_settings.UserName),
                Password = context.ReplacePlaceholders(connection_settings.Password, new ReplacePlaceholderOptions() { IncludeSecurePlaceholders = true }),
                AccessLevel = connection_settings.AccessLevel
            };
            return auth_handler;
        }

        /// <summary>
        /// The OAuth2 handler factory comes from the context's service provider rather than being
        /// built here.
        /// </summary>
        private static OAuthAuthenticationHandler CreateOAuthAuthenticationHandler(IContext context, ConnectionSettings connection_settings)
        {
            IOAuth2AuthenticationHandlerFactory handler_factory = context.GetService<IOAuth2AuthenticationHandlerFactory>();

            // The null-forgiving operator holds because callers reach this only with OAuth
            // settings: Cloud loads always set OAuth, and GetAuthenticationOptionsCore returns
            // non-null for Cloud and for OAuth.
            OAuth2AuthenticationOptions options = GetAuthenticationOptionsCore(connection_settings)!;
            return new OAuthAuthenticationHandler(handler_factory.Create(options));
        }

        /// <summary>
        /// Out-parameter form of the tuple overload below; it drops the error message and returns
        /// only the success flag.
        /// </summary>
        internal bool CreateClient(
            IContext context,
            ISettings connection_settings,
            out IRestClient? rest_client,
            int max_results = 0,
            string? override_library_id = null
        )
        {
            (bool success, _, rest_client) = CreateClient(
                context,
                connection_settings,
                max_results,
                override_library_id
            );
            return success;
        }
        // The forms the actions call: maxResults: (the search limit) and database: (the library used
        // instead of the configured one).
        internal bool CreateClient(IContext context, ISettings connection_settings, out IRestClient? rest_client, int maxResults)
            => CreateClient(context, connection_settings, out rest_client, max_results: maxResults);

        /// <summary>
        /// A null or empty database keeps the configured LibraryId, because the tuple overload
        /// overrides only when the value is non-empty.
        /// </summary>
        internal bool CreateClient(IContext context, ISettings connection_settings, out IRestClient? rest_client, string? database)
            => CreateClient(context, connection_settings, out rest_client, override_library_id: database);

        /// <summary>
        /// Returns (success, error message, client) and does not throw for setup failures: load,
        /// validation and handler errors are caught and reported in the tuple. max_results is
        /// passed unchanged to the client, and 0 is the default.
        /// </summary>
        internal (bool, string?, IRestClient?) CreateClient(
            IContext context,
            ISettings connection_settings,
            int max_results = 0,
            string? override_library_id = null
            )
        {

            // Declared outside the try so the catch block can still reach a client that was
            // created before the failure.
            IRestClient? rest_client = null;
            try
            {
                ConnectionSettings settings = LoadSettings(context, connection_settings);
                // The authentication handler is created before the version switch, so a handler
                // problem fails every version the same way.
                IAuthenticationHandler auth_handler = CreateAuthenticationHandler(context, settings);

                switch (settings.ConnectorVersion)
                {
                    case ConnectorVersions.Options.V1:
                        {
                            context.Logger.LogWarning("V1 REST API is no longer supported");
                            return (false, "V1 REST API is no longer supported", null);
                        }
                    case ConnectorVersions.Options.V2:
                        {
                            // An override such as "LIB2" replaces the configured library for this
                            // client only; null or "" keeps settings.LibraryId.
                            string library_id = !string.IsNullOrEmpty(override_library_id)
                                ? override_library_id!
                                : settings.LibraryId;

                            rest_client = new RestClientV2(
                                root_uri: settings.ServiceUrl,
                                logger: context.Logger,
                                auth_handler: auth_handler,
                                customer_id: settings.CustomerId,
                                library_id: library_id,
                                max_results: max_results
                            );

                            break;
                        }
                    case ConnectorVersions.Options.Cloud:
                        {
                            // Same override rule as V2; the two branches differ only in which
                            // client type they build.
                            string library_id = !string.IsNullOrEmpty(override_library_id)
                                ? override_library_id!
                                : settings.LibraryId;

                            rest_client = new RestClientCloud(
                                root_uri: settings.ServiceUrl,
                                logger: context.Logger,
                                auth_handler: auth_handler,
                                customer_id: settings.CustomerId,
                                library_id: library_id,
                                max_results: max_results
                            );

                            break;
                        }
                }

                // LoadSettings returns only V2 or Cloud settings, and both branches assign
                // rest_client before reaching here.
                return (true, null, rest_client);
            }
            catch (Exception ex)
            {
                // The full exception with stack goes to the log, while the user only sees the
                // short message.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"CreateClient Ex: {ex.Message}");
                rest_client?.Dispose();
                return (false, $"Failed to create iManage Client: {ex.Message}", rest_client);
            }
        }

        /// <summary>
        /// Always reports success without contacting the server; TestConnection is the check that
        /// actually calls it.
        /// </summary>
        public ActionResult Heartbeat(IBasicContext context)
        {
            return ActionResult.Success;
        }

        private static readonly Version Version = typeof(Connector).Assembly.GetName().Version!;

        /// <summary>
        /// Fixed identity values; Id is the key the host uses for this connector.
        /// </summary>
        public string Id { get; } = "iManage.Work.Rest";
        public string DisplayName { get; } = "iManage Work (REST API)";
        public string Description { get; } = "iManage Work REST API Connector";
        public string? DocumentationPath { get; } = $"https://docs.scanvendor.example/desktop-server/{Version.Major}.{Version.Minor}/imanage-work-rest-api";

        /// <summary>
        /// Registers the shared UI services into the host's collection when the connector loads;
        /// nothing else is set up here.
        /// </summary>
        public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
        {
            _ = service_collection.AddSharedUI();
            return ActionResult.Success;
        }

        /// <summary>
        /// Holds no resources, so unloading has nothing to release.
        /// </summary>
        public ActionResult Unload(IBasicContext context)
        {
            return ActionResult.Success;
        }

        /// <summary>
        /// Public entry used by the authentication feature. It returns null for on-premise login
        /// settings, and invalid settings throw here because LoadSettings is not wrapped.
        /// </summary>
        public OAuth2AuthenticationOptions? GetAuthenticationOptions(IContext context, ISettings connection_settings)
        {
            ConnectionSettings settings = LoadSettings(context, connection_settings);
            return GetAuthenticationOptionsCore(settings);
        }

        /// <summary>
        /// Cloud is tested first, so Cloud settings always get the fixed cloud endpoints and the
        /// post client-secret method, whatever AuthenticationType holds; the result is then passed
        /// through MapToProxyService.
        /// </summary>
        private static OAuth2AuthenticationOptions? GetAuthenticationOptionsCore(ConnectionSettings connection_settings)
        {
            if (connection_settings.ConnectorVersion == ConnectorVersions.Options.Cloud)
            {
                return new OAuth2AuthenticationOptions()
                {
                    GrantType = connection_settings.GrantType,
                    AuthorizationEndpointUri = new Uri(Constants.CLOUD_AUTHORISATION_ENDPOINT),
                    TokenEndpointUri = new Uri(Constants.CLOUD_TOKEN_ENDPOINT),
                    ClientAuthenticationMethod = ClientAuthenticationMethods.ClientSecretPost,
                    ClientId = connection_settings.ClientId,
                    ClientSecret = connection_settings.ClientSecret,
                    DesktopRedirectUri = connection_settings.RedirectUri,
                    Scope = OAuthScopes.FromAccessLevel(connection_settings.AccessLevel)

                }.MapToProxyService();
            }
            else if (connection_settings.AuthenticationType == AuthenticationTypes.Options.OAuth)
            {
                // The endpoints resolve relative to ServiceUrl, so a trailing slash matters: a
                // base path ending in /api/ gives /api/login/oauth2/authorize, while /api without
                // the slash drops that segment and gives /login/oauth2/authorize. The client
                // secret is sent with the basic method here.
                return new OAuth2AuthenticationOptions()
                {
                    GrantType = connection_settings.GrantType,
                    AuthorizationEndpointUri = new Uri(connection_settings.ServiceUrl, "login/oauth2/authorize"),
                    TokenEndpointUri = new Uri(connection_settings.ServiceUrl, "login/oauth2/access_token"),
                    ClientAuthenticationMethod = ClientAuthenticationMethods.ClientSecretBasic,
                    ClientId = connection_settings.ClientId,
                    ClientSecret = connection_settings.ClientSecret,
                    DesktopRedirectUri = connection_settings.RedirectUri,
                    Scope = OAuthScopes.FromAccessLevel(connection_settings.AccessLevel)

                };
            }
            // Reached only for on-premise login settings, which need no OAuth flow.
            return null;
        }

        /// <summary>
        /// Handle "changing" events for connector connection settings...
        /// </summary>
        private static void OnSettingChanging(object? sender, SettingChangingEventArgs e)
        {
            // The changing setting still holds its old value, so the new value comes from
            // e.NewValue while the other setting is read from the collection; changes to other
            // settings leave visibility alone.
            switch (e.CurrentSetting.Id)
            {
                case CONNECTOR_VERSION:
                    {
                        string authentication_type = e.ActionSettings[AUTHENTICATION_TYPE].Value;
                        UpdateAuthSettingsVisibility(e.NewValue, authentication_type, e.ActionSettings);
                        break;
                    }
                case AUTHENTICATION_TYPE:
                    {
                        string connector_version = e.ActionSettings[CONNECTOR_VERSION].Value;
                        UpdateAuthSettingsVisibility(connector_version, e.NewValue, e.ActionSettings);
                        break;
                    }
            }
        }

        /// <summary>
        /// Handle "initialise" events for edit control connector connection settings...
        /// </summary>
        private static void OnInitialiseSettings(object? sender, SettingsInitialisedEventArgs e)
        {
            // Applies the same visibility rules to the saved values as soon as editing starts, so
            // the form opens consistent with them.
            string connector_version = e.ActionSettings[CONNECTOR_VERSION].Value;
            string authentication_type = e.ActionSettings[AUTHENTICATION_TYPE].Value;
            UpdateAuthSettingsVisibility(connector_version, authentication_type, e.ActionSettings);
        }

        /// <summary>
        /// Always resets every credential field to hidden before showing the right group, so fields
        /// from a previously chosen type never stay on screen.
        /// </summary>
        private static void UpdateAuthSettingsVisibility(
            string connector_version,
            string authentication_type,
            ISettings connection_settings)
        {
            // Start by hiding all of the auth settings

            connection_settings[USER_NAME].Visible = false;
            connection_settings[PASSWORD].Visible = false;

            connection_settings[CLIENT_ID].Visible = false;
            connection_settings[CLIENT_SECRET].Visible = false;
            connection_settings[DESKTOP_REDIRECT_URI].Visible = false;
            connection_settings[AUTHORISATION_TYPE].Visible = false;

            // Cloud shows only the redirect URI and grant type, because the client id and secret
            // are fixed by the Cloud load and user name and password are never used.
            if (connector_version == ConnectorVersions.Options.Cloud.ToString())
            {
                connection_settings[DESKTOP_REDIRECT_URI].Visible = true;
                connection_settings[AUTHORISATION_TYPE].Visible = true;
                return;
            }

            // The nameof labels match the enum's ToString(), so the saved text compares directly.
            // An unrecognised value leaves every credential field hidden.
            switch (authentication_type)
            {
                case nameof(AuthenticationTypes.Options.Login):
                    {
                        connection_settings[USER_NAME].Visible = true;
                        connection_settings[PASSWORD].Visible = true;
                        break;
                    }
                case nameof(AuthenticationTypes.Options.OAuth):
                    {
                        connection_settings[CLIENT_ID].Visible = true;
                        connection_settings[CLIENT_SECRET].Visible = true;
                        connection_settings[DESKTOP_REDIRECT_URI].Visible = true;
                        connection_settings[AUTHORISATION_TYPE].Visible = true;
                        break;
                    }
            }
        }
        /// <summary>
        /// Builds a client from the given settings and asks the server for the current user; any
        /// non-null response counts as success, with an empty message.
        /// </summary>
        public async Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
        {
            try
            {
                (bool success, string? err_message, IRestClient? client) = CreateClient(
                    context,
                    connection_settings,
                    0,
                    null);

                if (!success)
                {
                    // The tuple overload always sets a message when success is false, so the
                    // null-forgiving operator holds here.
                    return (false, err_message!);
                }

                // client is non-null here because a successful CreateClient always returns a built
                // V2 or Cloud client.
                ApiResponse<User>? response = await client!.GetMeAsync(cancellation_token).ConfigureAwait(false);
                return (response is not null, string.Empty);
            }
            catch (System.Net.Http.HttpRequestException ex)
            {
                // Network or connection error
                System.Net.WebException? web = ex.InnerException as System.Net.WebException;
                // Uses the inner WebException message when present, since it usually names the
                // network cause more directly than the wrapper; otherwise the outer message is
                // used.
                string err_message =
                    web is not null
                    ? $"Connection Test failed: {web.Message}"
                    : $"Connection Test failed: {ex.Message}";

                return (false, err_message);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown so the caller sees the cancellation itself rather than
                // a failed-test result.
                throw;
            }
            catch (Exception ex)
            {
                // Any other error, such as a response the client rejects, becomes a failed result
                // carrying just the exception message.
                return (false, ex.Message);
            }
        }
    }
}
