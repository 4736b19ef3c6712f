/*
 * Plugs Google Drive into the connector framework: it registers the Drive actions, declares the
 * OAuth settings a user must supply, and builds an authenticated DriveClient on demand. Settings
 * flow from the ISettings collection through LoadSettings into OAuth2 options, which an injected
 * handler factory turns into an OAuthSession that the DriveClient uses for tokens. The
 * out-parameter CreateClient overload wraps the tuple-returning one and logs failures for the
 * user, while TestConnection reuses the tuple form and then reads one item to prove access. Load
 * only registers shared UI services; Heartbeat and Unload just report success.
 */
using PriraTor.Connectors.Google.Drive.Client.Actions;
using PriraTor.Connectors.Google.Drive.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.Authentication;
using PriraTor.Integrations.Authentication.OAuth2;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Google.Drive.Client
{
    /// <summary>
    /// Connector to Google Drive
    /// </summary>
    public class Connector : IConnector, IAuthenticationFeature, IConnectionTestFeature
    {
        /// <summary>
        /// Setting keys are the ConnectionSettings property names, so the keys used in
        /// SettingDefinitions and LoadSettings stay in step with the record.
        /// </summary>
        private const string CLIENT_ID = nameof(ConnectionSettings.ClientId);
        private const string CLIENT_SECRET = nameof(ConnectionSettings.ClientSecret);
        private const string DESKTOP_REDIRECT_URI = nameof(ConnectionSettings.RedirectUri);


        public string Id => "Google.Drive";
        public string DisplayName => "Google Drive";
        public string Description => "Google Drive Connector";
        public string DocumentationPath { get; }

        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            // Each action is built by a factory that passes this connector in, so the actions can
            // call back into CreateClient. The two browse actions both register against
            // IAsyncKfiBrowse under different action identifiers.
            actions.RegisterType<Sdk.Client.Actions.IJobImportDocument, JobImportDocument>(() => new JobImportDocument(this), new Sdk.ActionDescription("ImportDocument", "Import Document", "Import a Document for processing."));
            actions.RegisterType<Sdk.Client.Actions.IJobImportDocuments, JobImportDocuments>(() => new JobImportDocuments(this), new Sdk.ActionDescription("ImportDocuments", "Import Documents", "Import Documents for processing."));
            actions.RegisterType<Sdk.Client.Actions.IAsyncKfiBrowse, BrowseFolders>(() => new BrowseFolders(this), new Sdk.ActionDescription("BrowseFolders", "Browse or search Folders", "Browse or search for a Folder."));
            actions.RegisterType<Sdk.Client.Actions.IAsyncKfiBrowse, BrowsesDocuments>(() => new BrowsesDocuments(this), new Sdk.ActionDescription("BrowseDocuments", "Browse or search Documents", "Browse for a Document"));
            actions.RegisterType<Sdk.Client.Actions.IJobOutputDocument, JobOutputDocument>(() => new JobOutputDocument(this), new Sdk.ActionDescription("OutputDocument", "Output Document", "Output a Document without Upload mapping."));
            actions.RegisterType<Sdk.Client.Actions.IRoutingImportDocuments, RoutingImportDocuments>(() => new RoutingImportDocuments(this), new Sdk.ActionDescription("RouteImportDocuments", "Route Import Documents", "Import Documents using Routing."));
            actions.RegisterType<Sdk.Client.Actions.IRoutingOutputDocument, RoutingOutputDocument>(() => new RoutingOutputDocument(this), new Sdk.ActionDescription("RouteOutputDocument", "Route Output Document", "Output Document using Routing."));
            actions.RegisterType<Sdk.Client.Actions.IAsyncUploadDocument, ClientUploadDocument>(() => new ClientUploadDocument(this), new Sdk.ActionDescription("UploadDocument", "Upload Document", "Upload a New Document or Revised Document."));
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddTextSetting
                (CLIENT_ID,
                "Client ID",
                "Client ID of the OAuth application registered for Google Drive");
            setting_definitions.AddPasswordSetting
                (CLIENT_SECRET,
                "Client Secret",
                "Client Secret of the OAuth application registered for Google Drive");
            // The redirect setting is prefilled with Constants.DESKTOP_REDIRECT_URL, and its
            // description limits it to localhost.
            setting_definitions.AddTextSetting(
                DESKTOP_REDIRECT_URI,
                "Desktop Redirect URL",
                "Redirect URI (localhost only)",
                default,
                value: Constants.DESKTOP_REDIRECT_URL);

            return true;
        }

        /// <summary>
        /// Expects all three keys declared in SettingDefinitions to be present in the supplied
        /// settings.
        /// </summary>
        private static ConnectionSettings LoadSettings(ISettings action_settings)
        {
            return new ConnectionSettings
            {
                ClientId = action_settings[CLIENT_ID].Value,
                ClientSecret = action_settings[CLIENT_SECRET].Value,
                RedirectUri = action_settings[DESKTOP_REDIRECT_URI].Value
            };
        }

        ActionResult IConnector.Heartbeat(IBasicContext context)
        {
            return ActionResult.Success;
        }

        ActionResult IConnector.Load(IBasicContext context, IServiceCollection service_collection)
        {
            service_collection.AddSharedUI();
            return ActionResult.Success;
        }

        ActionResult IConnector.Unload(IBasicContext context)
        {
            return ActionResult.Success;
        }

        /// <summary>
        /// Out-parameter form for action code. The client is handed back even on failure, and is
        /// null after an exception; the failure text goes to the user log rather than being
        /// returned.
        /// </summary>
        internal bool CreateClient(IContext context, ISettings connection_settings, out DriveClient rest_client)
        {
            var (success, message, client) = CreateClient(context, connection_settings);
            rest_client = client;

            if (!success)
            {
                context.LogUserErrorMessage(message);
            }

            return success;
        }

        /// <summary>
        /// Builds the OAuth session and client, then connects before returning. On any exception it
        /// logs a warning and returns false, the exception text and a null client.
        /// </summary>
        internal (bool, string, DriveClient) CreateClient(IContext context, ISettings connection_settings)
        {
            try
            {
                var auth_handler_factory = context.GetService<IOAuth2AuthenticationHandlerFactory>();
                var auth_options = GetAuthenticationOptions(context, connection_settings);

                var session = new OAuthSession(auth_handler_factory.Create(auth_options));
                var rest_client = new DriveClient(context.Logger, session);

                // Blocking with GetAwaiter().GetResult() keeps this overload synchronous and
                // surfaces the original exception rather than an AggregateException. The catch
                // below turns that exception into a failed tuple.
                var result = rest_client.ConnectAsync().GetAwaiter().GetResult();

                if (result.Success)
                {
                    context.Logger.LogInformation($"Connection successful");
                }

                // A failed connect still returns the constructed client alongside the error
                // message.
                return (result.Success, result.ErrorMessage, rest_client);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return (false, ex.ToString(), null);
            }
        }

        /// <summary>
        /// The context argument is not used; the options come only from the stored settings.
        /// </summary>
        public OAuth2AuthenticationOptions GetAuthenticationOptions(IContext context, ISettings connection_settings)
        {
            return GetAuthenticationOptionsCore(LoadSettings(connection_settings));
        }

        /// <summary>
        /// Gets the options required to authenticate with the OAuth2 service
        /// </summary>
        /// <param name="connection_settings"></param>
        /// <returns></returns>
        private static OAuth2AuthenticationOptions GetAuthenticationOptionsCore(ConnectionSettings connection_settings)
        {
            // The prompt=consent and access_type=offline parameters ask Google's authorization
            // endpoint for a refresh token on each consent. With ReuseRefreshTokens, the handler
            // can then renew access without user interaction.
            return new OAuth2AuthenticationOptions
            {
                GrantType = OAuth2GrantTypes.AuthorizationCode,
                AuthorizationEndpointUri = new Uri(Constants.AUTHORISATION_ENDPOINT),
                AuthorizationEndpointAdditionalParameters = new Dictionary<string, string>
                {
                    { "prompt", "consent" },
                    { "access_type", "offline" }
                },
                TokenEndpointUri = new Uri(Constants.TOKEN_ENDPOINT),
                ClientAuthenticationMethod = ClientAuthenticationMethods.RequestBody,
                ClientId = connection_settings.ClientId,
                ClientSecret = connection_settings.ClientSecret,
                DesktopRedirectUri = connection_settings.RedirectUri,
                Scope = Constants.SCOPES,
                ReuseRefreshTokens = true
            };
        }

        /// <summary>
        /// Tests in two steps: creating the client proves the connect, then fetching the item with
        /// Constants.DEFAULT_ID (logged as the root folder) proves the credentials can read Drive.
        /// A cancelled fetch becomes an OperationCanceledException and is rethrown, so cancellation
        /// reaches the caller instead of turning into a (false, message) result. Every other
        /// exception is reported by its message.
        /// </summary>
        public async Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
        {
            try
            {
                var (success, message, client) = CreateClient(context, connection_settings);
                if (!success)
                {
                    return (false, message);
                }

                context.Logger.LogInformation("Attempting to get root folder");
                var result = await client.GetFileAsync(Constants.DEFAULT_ID, cancellation_token).ConfigureAwait(false);
                if (result.Cancelled)
                {
                    throw new OperationCanceledException(result.ErrorMessage);
                }

                return (result.Success, result.ErrorMessage);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                return (false, ex.Message);
            }
        }
    }
}
