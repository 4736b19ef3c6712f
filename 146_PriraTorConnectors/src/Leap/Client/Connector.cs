/*
 * Acts as the connector entry point: registers browse, search and upload actions, defines the
 * connection settings, and builds authenticated REST clients. The settings give an API domain name
 * and a redirect URI; ParseConnectionSettings looks up the domain's address and credentials. Those
 * feed both the OAuth2 authorization-code options and the client factory. Load must run before any
 * CreateClient call, because Load creates the factory and Unload clears it. TestConnection builds
 * a client and calls one endpoint to prove the credentials work. OAuthAuthenticationHandler adapts
 * the platform OAuth2 handler to the interface the REST client expects.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Leap.ApiClients;
using PriraTor.Connectors.Leap.Common;
using PriraTor.Connectors.Leap.Client.Actions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Shared.OAuthProxy;
using PriraTor.Integrations.Authentication;
using PriraTor.Integrations.Authentication.OAuth2;

using AuthenticationHandler = PriraTor.Integrations.Authentication.OAuth2.IOAuth2AuthenticationHandler;
using IAuthenticationHandler = PriraTor.Connectors.Leap.ApiClients.IAuthenticationHandler;

namespace PriraTor.Connectors.Leap.Client
{
    public class Connector :
        IConnector,
        IAuthenticationFeature,
        IConnectionTestFeature
    {
        /// <summary>
        /// Settings keys shared by SettingDefinitions and ParseConnectionSettings; changing one
        /// without the other would break the lookup.
        /// </summary>
        private const string API_DOMAINS = "ApiDomains";
        private const string DESKTOP_REDIRECT_URI = "RedirectUri";

        /// <summary>
        /// Assigned in Load and set to null in Unload; CreateClient depends on it.
        /// </summary>
        private LeapClientFactory _clientFactory;

        public string Id { get; } = "Leap";
        public string DisplayName { get; } = "LEAP";
        public string Description { get; } = "Adds connectivity for LEAP Legal Software";
        /// <summary>
        /// The documentation path is built from the assembly's major and minor version, so it
        /// follows the deployed build.
        /// </summary>
        public string DocumentationPath { get; } = $@"https://docs.vendor.example/desktop-server/{Version.Major}.{Version.Minor}/leap";

        /// <summary>
        /// Static, so the assembly version is read once for the type.
        /// </summary>
        private static Version Version { get; } = typeof(Connector).Assembly.GetName().Version;

        /// <summary>
        /// Each registration pairs an action interface with a factory lambda and a descriptive id;
        /// most actions receive this connector so they can create clients themselves.
        /// </summary>
        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            actions.RegisterType<IKfiBrowse, BrowseTaxCodes>(
                () => new BrowseTaxCodes(this),
                new ActionDescription("BrowseTaxCodes", "Browse Tax Codes", "Browse for a Tax Code."));

            actions.RegisterType<IKfiBrowse, BrowseCostRecoveryTaskCodes>(
                () => new BrowseCostRecoveryTaskCodes(this),
                new ActionDescription("BrowseCostRecoveryTaskCodes", "Browse Cost Recovery Task Codes", "Browse for a Cost Recovery Task Code."));

            actions.RegisterType<IKfiBrowse, BrowseFees>(
                () => new BrowseFees(this),
                new ActionDescription("BrowseFees", "Browse Fees", "Browse for a Fee."));

            actions.RegisterType<IKfiBrowse, BrowseDocTypes>(
                () => new BrowseDocTypes(),
                new ActionDescription("BrowseDocTypes", "Browse Document Types", "Browse for a Document Type."));

            // The same generic Search type is registered several times, with a different search
            // strategy each time, and the ActionDescription id tells them apart.
            actions.RegisterType<IKfiBrowse, Search<SearchSettings>>(
                () => new Search<SearchSettings>(this, new SearchCards()),
                new ActionDescription("SearchCards", "Search Cards", "Search for a Card."));

            actions.RegisterType<IKfiBrowse, Search<SearchSettings>>(
                () => new Search<SearchSettings>(this, new SearchMatters()),
                new ActionDescription("SearchMatters", "Search Matters", "Search for a Matter."));

            actions.RegisterType<IKfiBrowse, Search<SearchFeesSettings>>(
                () => new Search<SearchFeesSettings>(this, new SearchFees()),
                new ActionDescription("SearchFees", "Search Fees", "Search for a Fee."));

            actions.RegisterType<IKfiBrowse, Search<SearchSettings>>(
                () => new Search<SearchSettings>(this, new SearchStaff()),
                new ActionDescription("SearchStaff", "Search Staff", "Search for a Staff Member."));

            actions.RegisterType<IKfiBrowse, BrowseFilesystem>(
                () => new BrowseFilesystem(this, new BrowseFolders()),
                new ActionDescription("BrowseFolders", "Browse Folders", "Browse for a Folder."));

            actions.RegisterType<IKfiBrowse, BrowseFilesystem>(
                () => new BrowseFilesystem(this, new BrowseMatters()),
                new ActionDescription("BrowseMatters", "Browse Matters", "Browse for a Matter."));

            actions.RegisterType<IAsyncUploadDocument, DocumentUpload>(
                () => new DocumentUpload(this),
                new ActionDescription("DocumentUpload", "Upload a Document", "Upload a Document."));

            actions.RegisterType<IAsyncUploadDocument, CostRecoveryUpload>(
                () => new CostRecoveryUpload(this),
                new ActionDescription("CostRecoveryUpload", "Upload a Cost Recovery Item", "Upload a Cost Recovery Item."));

            actions.RegisterType<IAsyncUploadDocument, CreateOutlookTaskUpload>(
                () => new CreateOutlookTaskUpload(this),
                new ActionDescription("CreateOutlookTaskUpload", "Create Outlook Task", "Create an Outlook Task for a matter and/or document."));
        }

        /// <summary>
        /// The domain is a list setting defaulting to the Australia entry with semi-editable mode;
        /// the redirect URI is free text defaulting to a localhost address. Returning true signals
        /// the definitions were added.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings connection_settings)
        {
            connection_settings.AddListSetting(API_DOMAINS,
                "Api Domain",
                "The API Domain to use, default is " + ApiDomains.Australia.Name + ".",
                ConnectorEditModes.SemiEditable,
                ApiDomains.Australia.Name,
                ApiDomains.AllNames);

            connection_settings.AddTextSetting(DESKTOP_REDIRECT_URI,
                "Desktop Redirect URL",
                "Redirect URI of the application registered on LEAP",
                ConnectorTextBoxValidations.None,
                "http://localhost");

            return true;
        }

        /// <summary>
        /// Only the redirect URI is taken straight from settings; base address, API key, client id
        /// and client secret all come from the ApiDomains entry matched by name.
        /// </summary>
        private ConnectionSettings ParseConnectionSettings(ISettings action_settings)
        {
            var api_domain = ApiDomains.GetByName(action_settings[API_DOMAINS].Value);

            return new ConnectionSettings
            {
                ServiceUrl = api_domain.BaseAddress,
                ApiKey = api_domain.ApiKey,
                ClientId = api_domain.ClientId,
                ClientSecret = api_domain.ClientSecret,
                RedirectUri = action_settings[DESKTOP_REDIRECT_URI].Value
            };
        }

        /// <summary>
        /// Variant for actions: it logs any failure to the user itself and returns a bool, leaving
        /// rest_client null on failure.
        /// </summary>
        internal bool CreateClient(IContext context, ISettings connection_settings, out LeapClient rest_client)
        {
            var (success, error_message, client) = CreateClient(context, connection_settings);
            rest_client = client;

            if (!success)
            {
                context.LogUserErrorMessage(error_message);
            }

            return success;
        }

        /// <summary>
        /// Tuple variant used by TestConnection and the bool overload; errors are returned rather
        /// than shown, so each caller decides how to report them.
        /// </summary>
        internal (bool Success, string ErrorMessage, LeapClient Client) CreateClient(IContext context, ISettings connection_settings)
        {
            LeapClient rest_client = null;

            try
            {
                var settings = ParseConnectionSettings(connection_settings);

                var authentication_options = GetAuthenticationOptionsCore(settings);
                // The platform OAuth2 handler is resolved from the context's services per call,
                // then wrapped so the REST client can request and invalidate tokens through it.
                var authentication_handler = new OAuthAuthenticationHandler(context.GetService<IOAuth2AuthenticationHandlerFactory>().Create(authentication_options));

                rest_client = _clientFactory.Create(settings.ServiceUrl, settings.ApiKey, authentication_handler);

                // Success carries an empty error string rather than null.
                return (true, string.Empty, rest_client);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());

                rest_client?.Dispose();
                // The full exception text, not just the message, becomes the error, and it is what
                // the bool overload shows the user.
                return (false, ex.ToString(), null);
            }
        }

        /// <summary>
        /// No remote check is made; the heartbeat reports success.
        /// </summary>
        public ActionResult Heartbeat(IBasicContext context)
        {
            return ActionResult.Success;
        }

        /// <summary>
        /// Shared UI services are registered for the host, and the client factory receives the
        /// context logger.
        /// </summary>
        public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
        {
            service_collection.AddSharedUI();
            _clientFactory = new LeapClientFactory(context.Logger);

            return ActionResult.Success;
        }

        public ActionResult Unload(IBasicContext context)
        {
            _clientFactory = null;

            return ActionResult.Success;
        }

        /// <summary>
        /// Exposed for the authentication feature; it follows the same parse-then-build path as
        /// CreateClient, so both use identical options.
        /// </summary>
        public OAuth2AuthenticationOptions GetAuthenticationOptions(IContext context, ISettings connection_settings)
        {
            return GetAuthenticationOptionsCore(ParseConnectionSettings(connection_settings));
        }

        /// <summary>
        /// Builds authorization-code options with the client credentials sent in the post body,
        /// then returns the result of MapToProxyService rather than the raw options.
        /// </summary>
        private static OAuth2AuthenticationOptions GetAuthenticationOptionsCore(ConnectionSettings connection_settings)
        {
            var options = new OAuth2AuthenticationOptions
            {
                GrantType = OAuth2GrantTypes.AuthorizationCode,
                AuthorizationEndpointUri = new Uri("https://auth.leap.services/oauth/authorize"),
                TokenEndpointUri = new Uri("https://auth.leap.services/oauth/token"),
                ClientAuthenticationMethod = ClientAuthenticationMethods.PostBody,
                ClientId = connection_settings.ClientId,
                ClientSecret = connection_settings.ClientSecret,
                DesktopRedirectUri = connection_settings.RedirectUri,
                Scope = Constants.SCOPE
            };

            return options.MapToProxyService();
        }

        /// <summary>
        /// Cancellation is reported by throwing OperationCanceledException; any other failure is
        /// returned as (false, message).
        /// </summary>
        public async Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, System.Threading.CancellationToken cancellation_token)
        {
            try
            {
                var (success, error_message, client) = CreateClient(context, connection_settings);
                if (!success)
                {
                    return (false, error_message);
                }

                // We need an end point that requires authentication or one that is cached so we don't 
                // run out of 'activations'
                var result = await client.TaxcodesGetAsync().ConfigureAwait(false);
                // A cancelled API result is turned into an exception so it reaches the
                // cancellation path below instead of reading as a normal failure.
                if (result.Cancelled)
                {
                    throw new OperationCanceledException(result.ErrorMessage);
                }

                return (result.Success, result.ErrorMessage);
            }
            catch (OperationCanceledException)
            {
                // Rethrown before the general catch so cancellation is not turned into a (false,
                // message) result.
                throw;
            }
            catch (Exception ex)
            {
                // Only the exception message is returned here, unlike CreateClient, which returns
                // the full exception text.
                return (false, ex.Message);
            }
        }
    }

    /// <summary>
    /// Forwards token requests and invalidation to the platform OAuth2 handler.
    /// </summary>
    class OAuthAuthenticationHandler : IAuthenticationHandler
    {
        private readonly AuthenticationHandler _authenticationHandler;

        public OAuthAuthenticationHandler(AuthenticationHandler authentication_handler)
        {
            _authenticationHandler = authentication_handler;
        }

        /// <summary>
        /// True tells the REST client it may call InvalidateAsync to drop a rejected token.
        /// </summary>
        public bool CanBeInvalidated => true;

        public async Task<string> GetTokenAsync(System.Threading.CancellationToken cancellation_token)
        {
            var token = await _authenticationHandler.GetOrRenewTokenAsync(cancellation_token).ConfigureAwait(false);

            // If the handler yields no token, the client receives null instead of an exception.
            return token?.AccessToken;
        }

        public Task InvalidateAsync(System.Threading.CancellationToken cancellation_token)
        {
            return _authenticationHandler.InvalidateTokenAsync(cancellation_token);
        }
    }
}
