/*
 * Defines the Box connector: it registers its job, browse, routing and upload actions, declares
 * the connection settings, and turns those settings into an authenticated Box client. Settings go
 * from SettingDefinitions through LoadSettings into GetAuthenticationOptions. Those options build
 * an OAuth handler, which is wrapped in OAuthSession and given to BoxClient. CreateClient connects
 * at once and returns success, reason and client together. TestConnection goes one step further
 * and reads the root folder. Whether the custom credential settings are visible follows the chosen
 * OAuth registration, through the initialise and changing events hooked in SettingDefinitions.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Box.V2.Models;
using PriraTor.Connectors.Box.Client.Actions;
using PriraTor.Connectors.Box.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Integrations.Authentication;
using PriraTor.Integrations.Authentication.OAuth2;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Box.Client
{
    public class Connector : IConnector, IAuthenticationFeature, IConnectionTestFeature
    {
        /// <summary>
        /// Setting ids. SettingDefinitions, LoadSettings and the visibility handlers all look
        /// settings up by these exact strings, so renaming one breaks every lookup.
        /// </summary>
        private const string OAUTH_REGISTRATION = "OAuthRegistration";

        private const string CLIENT_ID = "ClientId";

        private const string CLIENT_SECRET = "ClientSecret";

        private const string DESKTOP_REDIRECT_URI = "RedirectUri";

        /// <summary>
        /// The two registration choices. GetAuthenticationOptions treats any value other than
        /// INBUILT as custom.
        /// </summary>
        private const string INBUILT = "Inbuilt";

        private const string CUSTOM = "Custom";

        /// <summary>
        /// Choices offered by the OAuth Registration list setting, in this order.
        /// </summary>
        private static readonly string[] OAUTH_REGISTRATIONS = { INBUILT, CUSTOM };

        // Client info
        public string Id { get; } = "Box";

        public string DisplayName { get; } = "Box";

        public string Description { get; } = "Box Connector";

        /// <summary>
        /// Built from the assembly's major and minor version, so version 3.2.x points at the 3.2
        /// documentation. Version is static, so it is already set when this instance initialiser
        /// runs.
        /// </summary>
        public string DocumentationPath { get; } = $"https://docs.vendor.example/desktop-server/{Version.Major}.{Version.Minor}/box-cloud";

        private static Version Version { get; } = typeof(Connector).Assembly.GetName().Version!;

        /// <summary>
        /// Each registration gives a factory that builds a new action bound to this connector, plus
        /// an id, name and description. The same interface, such as IAsyncKfiBrowse, is registered
        /// several times and told apart by id.
        /// </summary>
        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            // job actions
            actions.RegisterType<IJobImportDocument, JobImportDocument>(() => new JobImportDocument(this), new("ImportDocument", "Import Document", "Import a Document for processing."));
            actions.RegisterType<IJobImportDocuments, JobImportDocuments>(() => new JobImportDocuments(this), new("ImportDocuments", "Import Documents", "Import Documents for processing."));
            actions.RegisterType<IJobOutputDocument, JobOutputDocument>(() => new JobOutputDocument(this), new("OutputDocument", "Output Document", "Output a Document without Upload mapping."));

            // async kfi browse
            actions.RegisterType<IAsyncKfiBrowse, BrowseFileSystem>(() => new BrowseFileSystem(this, new BrowseDocumentHandler()), new("BrowseDocuments", "Browse or search Documents", "Browse for a Document"));
            // Same BrowseFileSystem type as the document browse; the handler it is given switches
            // it to folders.
            actions.RegisterType<IAsyncKfiBrowse, BrowseFileSystem>(() => new BrowseFileSystem(this, new BrowseFolderHandler()), new("BrowseFolders", "Browse or search Folders", "Browse or search for a Folder."));
            actions.RegisterType<IAsyncKfiBrowse, BrowseMetadataSelect>(() => new BrowseMetadataSelect(this, new MultiSelectHandler()), new("BrowseMetadataMultiSelect", "Browse Multi selects", "Browse for a Multi select."));
            actions.RegisterType<IAsyncKfiBrowse, BrowseMetadataSelect>(() => new BrowseMetadataSelect(this, new SingleSelectHandler()), new("BrowseMetadataSingleSelect", "Browse Single selects", "Browse for a Single select."));
            actions.RegisterType<IAsyncKfiBrowse, BrowseMetadataType>(() => new BrowseMetadataType(this), new("BrowseMetadataTypes", "Browse Metadata types", "Browse for a Metadata type."));

            // routing actions
            actions.RegisterType<IRoutingImportDocuments, RoutingImportDocuments>(() => new RoutingImportDocuments(this), new("RouteImportDocuments", "Route Import Documents", "Import Documents using Routing."));
            actions.RegisterType<IRoutingOutputDocument, RoutingOutputDocument>(() => new RoutingOutputDocument(this), new("RouteOutputDocument", "Route Output Document", "Output Document using Routing."));

            // async kfi upload
            actions.RegisterType<IAsyncUploadDocument, DocumentUpload>(() => new DocumentUpload(this), new("UploadDocument", "Upload Document", "Upload a New Document or Revised Document."));
        }

        /// <summary>
        /// The handlers are attached before the settings are added, so visibility can be applied
        /// once editing initialises. The registration defaults to INBUILT, which hides the three
        /// custom fields.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.InitialisedForEdit += OnInitialiseSettings;
            setting_definitions.SettingChanging += OnSettingChanging;

            // connection settings
            setting_definitions.AddListSetting(OAUTH_REGISTRATION,
                                          "OAuth Registration",
                                          "OAuth Registration for the connection to use. A custom registration is required if a different Redirect Uri is needed.",
                                           ConnectorEditModes.Administration,
                                           INBUILT,
                                           OAUTH_REGISTRATIONS);

            setting_definitions.AddTextSetting(CLIENT_ID,
                                          "Client ID",
                                          "Client ID of the OAuth application registered for Box",
                                          ConnectorTextBoxValidations.None,
                                          string.Empty);

            setting_definitions.AddPasswordSetting(CLIENT_SECRET,
                                              "Client Secret",
                                              "Client Secret of the OAuth application registered for Box",
                                              string.Empty);

            // Defaults to the same redirect value that the inbuilt registration uses.
            setting_definitions.AddTextSetting(DESKTOP_REDIRECT_URI,
                                          "Desktop Redirect URI",
                                          "Redirect URI (localhost only)",
                                          ConnectorTextBoxValidations.None,
                                          BoxConstants.DESKTOP_REDIRECT_URL);

            return true;
        }

        /// <summary>
        /// Reads the four settings by id. The null-forgiving operators assume SettingDefinitions
        /// has defined every one of them.
        /// </summary>
        private static ConnectionSettings LoadSettings(ISettings action_settings) => new()
        {
            OAuthRegistration = action_settings[OAUTH_REGISTRATION].Value!,
            ClientId = action_settings[CLIENT_ID].Value!,
            ClientSecret = action_settings[CLIENT_SECRET].Value!,
            RedirectUri = action_settings[DESKTOP_REDIRECT_URI].Value!
        };

        // Service lifetime methods
        public ActionResult Heartbeat(IBasicContext context) => ActionResult.Ok;

        /// <summary>
        /// Registers the shared UI services into the host's collection when the connector loads.
        /// </summary>
        public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
        {
            service_collection.AddSharedUI();

            return ActionResult.Ok;
        }

        public ActionResult Unload(IBasicContext context) => ActionResult.Ok;

        /// <summary>
        /// Wrapper for callers that use the bool-and-out pattern. On failure it logs the reason as
        /// a user error, and box_client is null.
        /// </summary>
        internal bool CreateClient(IContext context, ISettings connection_settings, out IBoxClient box_client)
        {
            var (success, reason, client) = CreateClient(context, connection_settings);

            box_client = client;

            if (success is false)
            {
                context.LogUserErrorMessage(reason);
            }

            return success;
        }

        /// <summary>
        /// Builds options from the settings, wraps the OAuth handler in an OAuthSession and
        /// connects straight away, so a client it returns has already connected.
        /// </summary>
        internal (bool IsSuccess, string Reason, IBoxClient BoxClient) CreateClient(IContext context, ISettings connection_settings)
        {
            try
            {
                var authentication_handler_factory = context.GetService<IOAuth2AuthenticationHandlerFactory>();

                var authentication_options = GetAuthenticationOptions(context, connection_settings);

                var oauth_session = new OAuthSession(authentication_handler_factory.Create(authentication_options));

                var box_client = new BoxClient(context.Logger, oauth_session);

                // Waits synchronously for the connect so that this method can return a plain
                // tuple.
                var client_result = box_client.ConnectAsync().GetAwaiter().GetResult();

                if (client_result.Success)
                {
                    context.Logger.LogInformation("Connection successful");

                    return (true, string.Empty, box_client);
                }

                // A cancelled connect is not logged as a warning, but its message is still
                // returned as the reason.
                if (client_result.Cancelled is false)
                {
                    context.Logger.LogWarning($"Unable to connect to Box. Status: {client_result.ErrorMessage}");
                }

                // On failure the client is null, so callers must check IsSuccess before using it.
                return (false, client_result.ErrorMessage!, null!);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());

                // The reason carries the full exception text, including the stack trace;
                // TestConnection returns only the message.
                return (false, ex.ToString(), null!);
            }
        }

        private void OnSettingChanging(object sender, SettingChangingEventArgs e)
        {
            // Only the registration choice affects other settings. NewValue is passed because the
            // value being chosen is what should drive visibility.
            if (e.CurrentSetting.Id is OAUTH_REGISTRATION)
            {
                UpdateAuthSettingsVisibility(e.NewValue, e.ActionSettings);
            }
        }

        /// <summary>
        /// Applies visibility from the stored registration when editing begins, so reopening a
        /// Custom connection shows its fields.
        /// </summary>
        private void OnInitialiseSettings(object sender, SettingsInitialisedEventArgs e) => UpdateAuthSettingsVisibility(e.ActionSettings[OAUTH_REGISTRATION].Value!, e.ActionSettings);

        /// <summary>
        /// A value other than INBUILT or CUSTOM matches neither case and leaves visibility
        /// unchanged.
        /// </summary>
        private static void UpdateAuthSettingsVisibility(string authentication_type, ISettings connection_settings)
        {
            switch (authentication_type)
            {
                case INBUILT:
                    connection_settings[CLIENT_ID].Visible = false;
                    connection_settings[CLIENT_SECRET].Visible = false;
                    connection_settings[DESKTOP_REDIRECT_URI].Visible = false;
                    break;

                case CUSTOM:
                    connection_settings[CLIENT_ID].Visible = true;
                    connection_settings[CLIENT_SECRET].Visible = true;
                    connection_settings[DESKTOP_REDIRECT_URI].Visible = true;
                    break;
            }
        }

        // Authentication Feature methods
        public OAuth2AuthenticationOptions GetAuthenticationOptions(IContext context, ISettings connection_settings)
        {
            var connection_sps = LoadSettings(connection_settings);

            // Both branches share the grant type, endpoints and client authentication method; only
            // the client id, secret and redirect differ. For example, choosing Custom with an
            // empty Client ID still produces options, carrying that empty id.
            return connection_sps.OAuthRegistration is INBUILT
    ? new OAuth2AuthenticationOptions
    {
        GrantType = OAuth2GrantTypes.AuthorizationCode,
        AuthorizationEndpointUri = new Uri(BoxConstants.AUTHORISATION_ENDPOINT),
        TokenEndpointUri = new Uri(BoxConstants.TOKEN_ENDPOINT),
        ClientAuthenticationMethod = ClientAuthenticationMethods.StandardBehaviour,
        ClientId = BoxConstants.CLIENT_ID,
        ClientSecret = BoxConstants.CLIENT_SECRET,
        DesktopRedirectUri = BoxConstants.DESKTOP_REDIRECT_URL
    }
    : new OAuth2AuthenticationOptions
    {
        GrantType = OAuth2GrantTypes.AuthorizationCode,
        AuthorizationEndpointUri = new Uri(BoxConstants.AUTHORISATION_ENDPOINT),
        TokenEndpointUri = new Uri(BoxConstants.TOKEN_ENDPOINT),
        ClientAuthenticationMethod = ClientAuthenticationMethods.StandardBehaviour,
        ClientId = connection_sps.ClientId,
        ClientSecret = connection_sps.ClientSecret,
        DesktopRedirectUri = connection_sps.RedirectUri
    };
        }

        // Connection Test Methods.
        public async Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
        {
            try
            {
                // CreateClient already connects, so a failure returns its reason without calling
                // the folder API.
                var (success, reason, box_client) = CreateClient(context, connection_settings);

                if (success is false)
                {
                    return (false, reason);
                }

                context.Logger.LogInformation("Attempting to get root folder");

                // Reading the root folder shows that the token works against the API, not only
                // that the connect succeeded.
                var folder_result = await box_client.GetFolderAsync(BoxConstants.ROOT_ID, cancellation_token).ConfigureAwait(false);

                // A cancelled read becomes an exception, so the caller sees cancellation rather
                // than a false result.
                if (folder_result.Cancelled)
                {
                    throw new OperationCanceledException(folder_result.ErrorMessage);
                }

                // On success this pairs true with the result's ErrorMessage, which ClientResult.Ok
                // leaves null.
                return (folder_result.Success, folder_result.ErrorMessage!);
            }
            catch (OperationCanceledException)
            {
                // Cancellation, including the one thrown above, passes through. Every other
                // exception becomes a failed result carrying its message.
                throw;
            }
            catch (Exception ex)
            {
                return (false, ex.Message);
            }
        }
    }

}
