/*
 * Connects the host to a VelviNix ECM server. It declares the connection settings, turns the saved
 * values into connection parameters and authentication options, and logs in one cached client. It
 * also registers the action providers, each built with a reference back to this connector. While
 * settings are edited, the editor events show only the settings that apply to the chosen
 * authentication method and grant type, and the browse event opens the ECM settings form with a
 * logged-in client. The single client lives until a login fails, an exception occurs, or Unload
 * disposes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.VelviNix.Ecm.Authentication;
using PriraTor.Connectors.VelviNix.Ecm.Client.Actions;
using PriraTor.Connectors.VelviNix.Ecm.Common;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using PriraTor.Connectors.VelviNix.Ecm.Library.CMIS;
using PriraTor.Connectors.VelviNix.Ecm.Library.Models;
using PriraTor.Connectors.VelviNix.Ecm.Library.Utility;
using PriraTor.Connectors.VelviNix.Ecm.Settings;
using PriraTor.Connectors.VelviNix.Ecm.UI.Forms;
using PriraTor.Integrations.Authentication;
using PriraTor.Integrations.Authentication.OAuth2;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.VelviNix.Ecm.Client
{
    /// <summary>
    /// Implements several host interfaces on one instance; the _client field is the state shared by
    /// client creation, connection testing, settings browsing and unload.
    /// </summary>
    public class CmisConnector : IConnector, IClientConnector, IEcmClientFactory, IDocumentSchemaLoader, IAuthenticationFeature, IConnectionTestFeature
    {
        /// <summary>
        /// Setting ids, used as the key both when declaring a setting and when reading its value
        /// back through the settings indexer, so renaming one changes which stored value is read.
        /// </summary>
        private const string SERVER = "Server";
        private const string REPOSITORY = "Repository";
        private const string AUTHENTICATION_METHOD = "AuthenticationMethod";
        private const string GRANT_TYPE = "GrantType";
        private const string CLIENT_ID = "ClientId";
        private const string CLIENT_SECRET = "ClientSecret";
        private const string USERNAME = "Username";
        private const string PASSWORD = "Password";
        private const string REDIRECT_URI = "RedirectUri";
        private const string SETTINGS_FILE = "DocumentSchemaFile";
        /// <summary>
        /// Display names of the authentication choices; the same strings are the list options, the
        /// stored value, and the cases matched in ReadAuthenticationOptions.
        /// </summary>
        private const string DEFAULT_AUTHENTICATION = "Default";
        private const string CLAIMS_AUTHENTICATION = "Claims-based";
        private const string OAUTH_AUTHENTICATION = "OAuth";

        /// <summary>
        /// Maps a stored Authentication Method value to the enum. Its keys also supply the list
        /// options, so a new method needs an entry here. Lookups use the indexer, so a stored value
        /// that is not a key throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<string, AuthenticationMethods> _authenticationMethodsMap =
            new Dictionary<string, AuthenticationMethods>()
            {
                { DEFAULT_AUTHENTICATION, AuthenticationMethods.Default },
                { CLAIMS_AUTHENTICATION, AuthenticationMethods.ClaimsBased },
                { OAUTH_AUTHENTICATION, AuthenticationMethods.OAuth }
            };

        /// <summary>
        /// Cached client. It is created on the first CreateClient call that gets past the server
        /// check, and set back to null after a failed login, an exception, or Unload.
        /// </summary>
        private IEcmClient _client;

        /// <summary>
        /// Each registration pairs an interface with a factory lambda that passes this connector,
        /// so a provider built later can call back into it. The ActionDescription id tells apart
        /// the several IKfiBrowse providers.
        /// </summary>
        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            actions.RegisterType<IJobImportDocument, JobImportDocumentProvider>(() => new JobImportDocumentProvider(this),
                new ActionDescription("ImportDocument", "Import Document", "Import a document."));
            actions.RegisterType<IJobOutputDocument, JobOutputDocumentProvider>(() => new JobOutputDocumentProvider(this),
                new ActionDescription("OutputDocument", "Output Document",
                    "Output a document using basic profile form."));
            actions.RegisterType<IKfiBrowse, ChooseQuickAddProfileProvider>(() => new ChooseQuickAddProfileProvider(this),
                new ActionDescription("ChooseAddProfile", "Choose Add Profile", "Choose an add profile."));
            actions.RegisterType<IKfiBrowse, AddNoteProvider>(() => new AddNoteProvider(this),
                new ActionDescription("AddNote", "Add Note", "Add a note."));
            actions.RegisterType<IKfiBrowse, ChooseClassProvider>(() => new ChooseClassProvider(this),
                new ActionDescription("ChooseClass", "Choose Class", "Choose a class."));
            actions.RegisterType<IKfiBrowse, ChooseGroupProvider>(() => new ChooseGroupProvider(this),
                new ActionDescription("ChooseGroup", "Choose Group", "Choose a group."));
            actions.RegisterType<IKfiBrowse, ChooseCallSiteProvider>(() => new ChooseCallSiteProvider(this),
                new ActionDescription("ChooseCallSite", "Choose Call Site", "Choose a call site."));
            actions.RegisterType<IKfiBrowse, ChooseCallTypeProvider>(() => new ChooseCallTypeProvider(this),
                new ActionDescription("ChooseCallType", "Choose Call Type", "Choose a call type."));
            actions.RegisterType<IKfiBrowse, ObjectLookupProvider>(() => new ObjectLookupProvider(this),
                new ActionDescription("ObjectLookup", "Lookup Object Properties",
                    "Lookup up an object and return it's properties."));
            actions.RegisterType<IKfiBrowse, SearchIndexProvider>(() => new SearchIndexProvider(this),
                new ActionDescription("SearchIndex", "Search for Index", "Search for an index."));
            actions.RegisterType<IKfiBrowse, QueryQuickAddProfile>(() => new QueryQuickAddProfile(this),
                new ActionDescription("QueryQuickAddProfile", "Query Quick Add Profile", null));
            actions.RegisterType<IValidation, IndexValidation>(() => new IndexValidation(this),
                new ActionDescription("IndexValidation", "Validate Index Exists", null));
            actions.RegisterType<IUploadDocument, UploadDocumentProvider>(() => new UploadDocumentProvider(this),
                new ActionDescription("UploadDocument", "Upload Document", "Upload a new document or revision."));
        }

        /// <summary>
        /// Declares every setting up front under the ids above, then hooks the editor events that
        /// later hide the ones that do not apply.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddTextSetting(SERVER,
                SERVER, "The URL of the VelviNix ECM server to connect to");
            setting_definitions.AddTextSetting(REPOSITORY,
                REPOSITORY, "Enter the ID of the repository to connect to when using the CMIS connector");
            // The options come from the map keys, so the list and the lookups in the event
            // handlers stay in step.
            setting_definitions.AddListSetting(AUTHENTICATION_METHOD, "Authentication Method",
                "The authentication method to use when connecting to the server. Use 'Claims-based' if your are wanting to connect T1 Cloud using the SAML login method",
                defaultValue: DEFAULT_AUTHENTICATION, options: _authenticationMethodsMap.Keys);
            setting_definitions.AddListSetting(GRANT_TYPE, "Grant Type",
                "The OAuth authorisation grant type to use",
                defaultValue: "Authorization Code", options: GrantTypeNames.All);
            setting_definitions.AddTextSetting(CLIENT_ID, "Client ID",
                "Client ID of the OAuth application registration");
            setting_definitions.AddPasswordSetting(CLIENT_SECRET, "Client Secret",
                "Client Secret of the OAuth application registration");
            setting_definitions.AddTextSetting(USERNAME, USERNAME, "Username on the server");
            setting_definitions.AddPasswordSetting(PASSWORD, PASSWORD, "Specify the Logon password",
                "");
            setting_definitions.AddTextSetting(REDIRECT_URI,
                "Redirect URI", "Redirect URI to capture the authorisation code after sign-in");
            setting_definitions.AddBrowseSetting(SETTINGS_FILE, "ECM Settings File",
                "The path of the ECM settings file, use the browse button to edit the settings or select a different file");

            // Visibility is recomputed when the editor opens and on each change of method or grant
            // type; browsing is routed by setting id.
            setting_definitions.InitialisedForEdit += OnSettingsInitialised;
            setting_definitions.SettingBrowsing += OnBrowseSetting;
            setting_definitions.SettingChanging += OnSettingChanging;

            return true;
        }

        /// <summary>
        /// Runs when the editor opens, so the saved method and grant type decide the first visible
        /// set before any change event arrives.
        /// </summary>
        private static void OnSettingsInitialised(object sender, SettingsInitialisedEventArgs e)
        {
            var authentication_type = _authenticationMethodsMap[e.ActionSettings[AUTHENTICATION_METHOD].Value];
            var grant_type = GrantTypeNames.Parse(e.ActionSettings[GRANT_TYPE].Value);

            UpdateSettingsVisibility(authentication_type, grant_type, e.ActionSettings);
        }

        /// <summary>
        /// Hides every setting, then shows the four shared ones plus those the method needs.
        /// Example: OAuth with Authorization Code shows Server, Repository, Authentication Method,
        /// ECM Settings File, Grant Type, Client ID, Client Secret and Redirect URI, eight in all.
        /// Claims-based has no case, so only the four shared settings stay visible.
        /// </summary>
        private static void UpdateSettingsVisibility(AuthenticationMethods authentication_type,
            OAuth2GrantTypes grant_type,
            ISettings settings)
        {
            foreach (var setting in settings)
            {
                setting.Visible = false;
            }

            settings[SERVER].Visible = true;
            settings[REPOSITORY].Visible = true;
            settings[AUTHENTICATION_METHOD].Visible = true;
            settings[SETTINGS_FILE].Visible = true;

            switch (authentication_type)
            {
                case AuthenticationMethods.Default:
                    settings[USERNAME].Visible = true;
                    settings[PASSWORD].Visible = true;
                    break;
                case AuthenticationMethods.OAuth:
                    settings[GRANT_TYPE].Visible = true;
                    settings[CLIENT_ID].Visible = true;
                    settings[CLIENT_SECRET].Visible = true;
                    // The redirect URI is shown only for the authorization code grant; other grant
                    // types leave it hidden.
                    if (grant_type == OAuth2GrantTypes.AuthorizationCode)
                    {
                        settings[REDIRECT_URI].Visible = true;
                    }

                    break;
            }
        }

        /// <summary>
        /// Only the ECM settings file has a browse handler; browse events from other settings pass
        /// through untouched.
        /// </summary>
        private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {
            if (e.CurrentSetting.Id == SETTINGS_FILE)
            {
                OnBrowseEcmSettingsFile(sender, e);
            }
        }

        /// <summary>
        /// Builds the options object by matching the stored method string against the same
        /// constants as the map. Only the username and password go through placeholder replacement,
        /// and only the password may use secure placeholders; the OAuth values are used as stored.
        /// An unknown method string throws NotSupportedException, which CreateClient catches and
        /// reports as a failure.
        /// </summary>
        private static IAuthenticationOptions ReadAuthenticationOptions(IContext context,
            ISettings connection_settings)
        {
            var authentication_type = connection_settings[AUTHENTICATION_METHOD].Value;

            switch (authentication_type)
            {
                case DEFAULT_AUTHENTICATION:
                    return new BasicAuthenticationOptions()
                    {
                        Username = context.ReplacePlaceholders(connection_settings[USERNAME].Value),
                        Password = context.ReplacePlaceholders(connection_settings[PASSWORD].Value,
                            new ReplacePlaceholderOptions() { IncludeSecurePlaceholders = true })
                    };
                case CLAIMS_AUTHENTICATION:
                    return new ClaimsBasedAuthenticationOptions();
                case OAUTH_AUTHENTICATION:
                    // The authorization and token endpoints are derived from the Server setting
                    // rather than configured separately.
                    var endpoints =
                        new OAuthEndpoints(connection_settings[SERVER].Value);

                    return new OAuthAuthenticationOptions()
                    {
                        GrantType =
                            GrantTypeNames.Parse(connection_settings[GRANT_TYPE].Value),
                        AuthorizationEndpointUri = endpoints.Authorization,
                        TokenEndpointUri = endpoints.Token,
                        ClientId = connection_settings[CLIENT_ID].Value,
                        ClientSecret = connection_settings[CLIENT_SECRET].Value,
                        RedirectUri = connection_settings[REDIRECT_URI].Value
                    };
                default:
                    throw new NotSupportedException($"Authentication method {authentication_type} is not supported");
            }
        }

        /// <summary>
        /// When the method changes, the new method comes from e.NewValue and the grant type from
        /// the current settings; when the grant type changes, it is the other way round. Changes to
        /// any other setting leave visibility alone.
        /// </summary>
        private static void OnSettingChanging(object sender, SettingChangingEventArgs e)
        {
            switch (e.CurrentSetting.Id)
            {
                case AUTHENTICATION_METHOD:
                    var authentication_type = _authenticationMethodsMap[e.NewValue];
                    var grant_type =
                        GrantTypeNames.Parse(e.ActionSettings[GRANT_TYPE].Value);
                    UpdateSettingsVisibility(authentication_type, grant_type, e.ActionSettings);
                    break;
                case GRANT_TYPE:
                    var new_authentication_type = _authenticationMethodsMap[e.ActionSettings[AUTHENTICATION_METHOD].Value];
                    var new_grant_type = GrantTypeNames.Parse(e.NewValue);
                    UpdateSettingsVisibility(new_authentication_type, new_grant_type, e.ActionSettings);
                    break;
            }
        }

        /// <summary>
        /// A logged-in client is needed before the form can be shown. If login fails, CreateClient
        /// has already shown the error to the user and the browse is cancelled. The setting takes
        /// the path returned by the form only on OK; any other result cancels and keeps the old
        /// path.
        /// </summary>
        private void OnBrowseEcmSettingsFile(object sender, SettingBrowsingEventArgs e)
        {
            var settings = new EcmSettingsFormSettings(e.ActionSettings);

            if (!CreateClient(e.Context, e.ConnectionSettings, out var client))
            {
                e.Cancel = true;
                return;
            }

            using (var form = new EcmSettings_Form(e.Context, client, settings, e.CurrentSetting.Value))
            {
                e.Context.Logger.LogInformation("Showing ECM Settings form");

                if (form.ShowForm() == System.Windows.Forms.DialogResult.OK)
                {
                    e.NewValue = form.SettingsFilePath;
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Gathers the values a login needs; the server is not checked here, because CreateClient
        /// checks it after this returns.
        /// </summary>
        private ConnectionParams ReadConnectionSettings(IContext context, ISettings connection_settings)
        {
            return new ConnectionParams()
            {
                Server = connection_settings[SERVER].Value,
                Repository = connection_settings[REPOSITORY].Value,
                AuthenticationOptions = ReadAuthenticationOptions(context, connection_settings),
                SettingsPath = connection_settings[SETTINGS_FILE].Value
            };
        }

        /// <summary>
        /// Non-OAuth methods get a null-object handler, so Login is never handed null from here.
        /// For OAuth, the mapped options go to the host's handler factory, resolved from the
        /// context.
        /// </summary>
        private IOAuthAuthenticationHandler CreateOAuthAuthenticationHandler(
            IContext context,
            IAuthenticationOptions options)
        {
            if (options.Type == AuthenticationMethods.OAuth)
            {
                var auth_options = GetAuthenticationOptionsCore(options);
                return new OAuthAuthenticationHandler(
                    context.GetService<IOAuth2AuthenticationHandlerFactory>().Create(auth_options));
            }

            return new NullOAuthAuthenticationHandler();
        }

        /// <summary>
        /// Public wrapper that turns the tuple into a bool and an out value, and shows the error to
        /// the user on failure; ecm_client is null whenever it returns false.
        /// </summary>
        public bool CreateClient(IContext context, ISettings connection_settings, out IEcmClient ecm_client)
        {
            var (success, error_message, client) = CreateClient(context, connection_settings);

            ecm_client = client;

            if (!success)
            {
                context.LogUserErrorMessage(error_message);
            }

            return success;
        }

        /// <summary>
        /// Reads the settings, reuses or creates the cached client, and logs in on every call, even
        /// when the client was used before. On success it returns the shared instance, so disposing
        /// it would affect every other caller. Any failure, including an exception while reading
        /// settings, disposes the cached client so the next call starts fresh. The exception path
        /// returns ex.ToString(), stack trace included, as the error text.
        /// </summary>
        internal (bool success, string error, IEcmClient client) CreateClient(IContext context,
            ISettings connection_settings)
        {
            try
            {
                var connection_params = ReadConnectionSettings(context, connection_settings);

                // An empty server fails early without touching the cached client.
                if (string.IsNullOrEmpty(connection_params.Server))
                {
                    context.Logger.LogWarning("No server was specified");
                    return (false, "No server was specified", null);
                }

                if (_client == null)
                {
                    context.Logger.LogInformation("Initialising CMIS client");

                    _client = new EcmClient(context.Logger);
                }

                var auth_handler =
                    CreateOAuthAuthenticationHandler(context, connection_params.AuthenticationOptions);

                var result = _client.Login(connection_params, auth_handler,
                    new NullLoginDialogService());

                if (result.Success)
                {
                    context.Logger.LogInformation("Connection sucessfull");

                    var client = _client;

                    return (true, string.Empty, client);
                }

                context.Logger.LogWarning($"Unable to connect to VelviNix ECM - {result.ErrorMessage}");

                // Dropping the client after a failed login means the next attempt builds a new
                // EcmClient instead of reusing this one.
                DisposeClient(context.Logger);

                return (false, result.ErrorMessage, null);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());

                DisposeClient(context.Logger);

                return (false, ex.ToString(), null);
            }
        }

        /// <summary>
        /// Registers the shared UI services with the host container; nothing else is set up here,
        /// since the client is created lazily in CreateClient.
        /// </summary>
        public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
        {
            service_collection.AddSharedUI();
            return ActionResult.Success;
        }

        /// <summary>
        /// Reports success without contacting the server or checking the cached client.
        /// </summary>
        public ActionResult Heartbeat(IBasicContext context)
        {
            return ActionResult.Success;
        }

        /// <summary>
        /// Exceptions from Dispose are logged and not rethrown, so Unload and the failure paths in
        /// CreateClient still return normally.
        /// </summary>
        protected void DisposeClient(ILogger logger)
        {
            try
            {
                _client?.Dispose();
                _client = null;
            }
            catch (Exception ex)
            {
                logger.LogWarning(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Releases the cached client; a later CreateClient call builds a new one.
        /// </summary>
        public ActionResult Unload(IBasicContext context)
        {
            DisposeClient(context.Logger);
            return ActionResult.Success;
        }

        /// <summary>
        /// Returns null for an empty path or a file that does not exist. Otherwise it returns a
        /// newly loaded EcmSettings, so each call reads the file again. Errors thrown by Load are
        /// not caught here.
        /// </summary>
        public EcmSettings LoadDocumentSchemaOrNull(ISettings connection_settings)
        {
            var settings_file_path = connection_settings[SETTINGS_FILE].Value;

            if (!string.IsNullOrEmpty(settings_file_path) && File.Exists(settings_file_path))
            {
                var settings = new EcmSettings();
                settings.Load(settings_file_path);
                return settings;
            }

            return null;
        }

        /// <summary>
        /// Returns null unless the stored method is OAuth, since GetAuthenticationOptionsCore maps
        /// only OAuthAuthenticationOptions. An unknown method string throws from
        /// ReadAuthenticationOptions.
        /// </summary>
        public OAuth2AuthenticationOptions GetAuthenticationOptions(IContext context, ISettings connection_settings)
        {
            return GetAuthenticationOptionsCore(ReadAuthenticationOptions(context, connection_settings));
        }

        private static OAuth2AuthenticationOptions GetAuthenticationOptionsCore(
            IAuthenticationOptions authentication_options)
        {
            if (authentication_options is OAuthAuthenticationOptions options)
            {
                return OAuthAuthenticationOptionsMapper.Map(options);
            }

            return null;
        }

        /// <summary>
        /// Runs synchronously and wraps its outcome in a completed task. A login alone does not
        /// count as success: the result of GetClasses decides, together with its error message.
        /// CreateClient catches its own exceptions, so the catch blocks here mainly cover
        /// GetClasses. A cancellation exception is rethrown and escapes from the call itself rather
        /// than as a faulted task. Any other exception becomes (false, ex.Message), which is
        /// shorter than the ToString text CreateClient reports.
        /// </summary>
        public System.Threading.Tasks.Task<(bool success, string error)> TestConnection(
            IContext context,
            ISettings connection_settings,
            System.Threading.CancellationToken cancellation_token)
        {
            try
            {
                var (success, error_message, client) =
                    CreateClient(context, connection_settings);

                if (!success)
                {
                    return System.Threading.Tasks.Task.FromResult((false, error_message));
                }

                var classes = client.GetClasses();

                return System.Threading.Tasks.Task.FromResult((classes.Success, classes.ErrorMessage));
            }
            catch (System.OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                return System.Threading.Tasks.Task.FromResult((false, ex.Message));
            }
        }

        // The SDK's interface names its tuple elements otherwise; this hands its calls to the method above.
        System.Threading.Tasks.Task<(bool, string)> IConnectionTestFeature.TestConnection(
            IContext context, ISettings connection_settings, System.Threading.CancellationToken cancellation_token)
            => TestConnection(context, connection_settings, cancellation_token)
                .ContinueWith(t => ((bool, string))t.Result, cancellation_token, System.Threading.Tasks.TaskContinuationOptions.ExecuteSynchronously, System.Threading.Tasks.TaskScheduler.Default);

        /// <summary>
        /// Id, display name and description identify this connector to the host.
        /// </summary>
        public string Id { get; } = "VelviNix.Ecm.Cmis";
        public string DisplayName { get; } = "VelviNix ECM (CMIS)";
        public string Description { get; } = "VelviNix ECM CMIS Connector";
        /// <summary>
        /// The documentation path embeds the assembly's major and minor version numbers, so it
        /// follows whatever version the assembly is built with.
        /// </summary>
        public string DocumentationPath { get; }
            = $"https://docs.prirator.example/prirator-desktop-server/{Version.Major}.{Version.Minor}/velvinix-ecm";

        /// <summary>
        /// Static, so it is set when the type is first used, before any instance initialiser reads
        /// it for DocumentationPath.
        /// </summary>
        private static Version Version { get; } = typeof(CmisConnector).Assembly.GetName().Version;
    }
}
