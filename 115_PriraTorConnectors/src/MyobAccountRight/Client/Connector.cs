/*
 * Connects the host to MYOB AccountRight: it registers the upload, browse and validation actions,
 * declares the connection settings, and turns those settings into an authenticated API client.
 * Client creation reads the settings into ConnectionOptions, parses the company file value, gets a
 * session for the current connection id, resolves the company file through that session, and wraps
 * it with company-file credentials. Per-connection SessionData is kept in _sessions and reused by
 * every session built for the same connection id, so token and cache state outlive a single call.
 * Whether the service URL counts as cloud decides both whether OAuth options exist and whether the
 * session gets an OAuth handler. SettingDefinitions also hooks the browse event, so the company
 * file can be picked from a search dialog.
 */
using PriraTor.Connectors.MyobAccountRight.Authentication;
using PriraTor.Connectors.MyobAccountRight.Client.Actions;
using PriraTor.Connectors.MyobAccountRight.Forms;
using PriraTor.Connectors.MyobAccountRight.Library;
using PriraTor.Connectors.MyobAccountRight.Library.Extensions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Integrations.Authentication;
using PriraTor.Integrations.Authentication.OAuth2;
using MYOB.AccountRight.SDK;
using MYOB.AccountRight.SDK.Contracts;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System;

namespace PriraTor.Connectors.MyobAccountRight.Client
{
    public partial class Connector : IConnector, IAuthenticationFeature, IConnectionTestFeature

    {
        /// <summary>
        /// Keys under which each connection setting is stored; LoadConnectionOptions reads values
        /// back by these same keys, so renaming one detaches it from saved settings.
        /// </summary>
        private const string SERVICE_URL = "ServiceURL";
        private const string USERNAME = "Username";
        private const string PASSWORD = "Password";
        private const string COMPANY_FILE = "CompanyFile";
        private const string DEVELOPER_KEY = "DeveloperKey";
        private const string DEVELOPER_SECRET = "DeveloperSecret";
        private const string DESKTOP_REDIRECT_URI = "DesktopRedirectUri";
        private const string GRANT_TYPE = "AuthorisationType";

        /// <summary>
        /// Every factory captures this connector, so all actions share its session cache; upload
        /// providers are told apart by the ActionDescription id, for example "PurchaseBill" versus
        /// "PurchaseBillBasic", while browse and validation register with empty ids.
        /// </summary>
        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            actions.RegisterType<IKfiBrowse, DefaultKfiBrowseProvider>(() => new DefaultKfiBrowseProvider(this), new ActionDescription(string.Empty, string.Empty));

            actions.RegisterType<IValidation, DefaultValidationProvider>(() => new DefaultValidationProvider(this), new ActionDescription(string.Empty, string.Empty));

            actions.RegisterType<IUploadDocument, PurchaseBillUploadProvider>(() => new PurchaseBillUploadProvider(this), new ActionDescription("PurchaseBill", "Purchase Bill"));

            actions.RegisterType<IUploadDocument, BasicPurchaseBillUploadProvider>(() => new BasicPurchaseBillUploadProvider(this), new ActionDescription("PurchaseBillBasic", "Purchase Bill (Basic)"));

            actions.RegisterType<IUploadDocument, ReceiveMoneyUploadProvider>(() => new ReceiveMoneyUploadProvider(this), new ActionDescription("ReceiveMoney", "Receive Money"));

            actions.RegisterType<IUploadDocument, SalesInvoiceUploadProvider>(() => new SalesInvoiceUploadProvider(this), new ActionDescription("SalesInvoice", "Sales Invoice"));

            actions.RegisterType<IUploadDocument, BasicSalesInvoiceUploadProvider>(() => new BasicSalesInvoiceUploadProvider(this), new ActionDescription("SalesInvoiceBasic", "Sales Invoice (Basic)"));

            actions.RegisterType<IUploadDocument, SpendMoneyUploadProvider>(() => new SpendMoneyUploadProvider(this), new ActionDescription("SpendMoney", "Spend Money"));
        }

        public bool SettingDefinitions(IContext context, ISettings connection_settings)
        {
            connection_settings.AddTextSetting(SERVICE_URL, "Service URL", "Enter the MYOB AccountRight service URL, use https://api.myob.com/accountright to connect to the cloud", defaultValue: "https://api.myob.com/accountright");
            connection_settings.AddTextSetting(USERNAME, USERNAME, "Enter the username to use for this connection");
            connection_settings.AddPasswordSetting(PASSWORD, PASSWORD, "Enter the password to use for this connection");
            connection_settings.AddBrowseSetting(COMPANY_FILE, "Company File", "Enter or select the name of the MYOB Company File to be for this connection");
            connection_settings.AddTextSetting(DEVELOPER_KEY, "Developer Key", "Enter the developer key for accessing the MYOB API");
            connection_settings.AddPasswordSetting(DEVELOPER_SECRET, "Developer Secret", "Enter the developer secret for accessing the MYOB API");
            connection_settings.AddTextSetting(DESKTOP_REDIRECT_URI, "Desktop Redirect URL", $"Redirect URI of the app registration. Default is '{AccountRightConstants.DESKTOP_REDIRECT_URL}'", defaultValue: AccountRightConstants.DESKTOP_REDIRECT_URL);
            // The grant type is read-only in the editor, with "Authorization Code" preselected
            // from GrantTypeNames.All.
            connection_settings.AddListSetting(GRANT_TYPE, "Grant Type", "The OAuth grant type to use", ConnectorEditModes.ReadOnly, "Authorization Code", GrantTypeNames.All);
            // Browsing any setting reaches OnSettingBrowsing, which acts only for the company file
            // setting.
            connection_settings.SettingBrowsing += OnSettingBrowsing;
            return true;
        }

        /// <summary>
        /// The cloud flag is derived from the service URL by MyobHost.IsCloudServer; it later
        /// decides whether OAuth options are produced and whether the session gets an OAuth
        /// handler.
        /// </summary>
        private static ConnectionOptions LoadConnectionOptions(ISettings connection_settings)
        {
            return new ConnectionOptions
            {
                IsCloudServer = MyobHost.IsCloudServer(connection_settings[SERVICE_URL].Value),
                ServiceUrl = connection_settings[SERVICE_URL].Value,
                Username = connection_settings[USERNAME].Value,
                Password = connection_settings[PASSWORD].Value,
                CompanyFile = connection_settings[COMPANY_FILE].Value,
                DeveloperKey = connection_settings[DEVELOPER_KEY].Value,
                DeveloperSecret = connection_settings[DEVELOPER_SECRET].Value,
                RedirectUri = connection_settings[DESKTOP_REDIRECT_URI].Value,
                GrantType = GrantTypeNames.Parse(connection_settings[GRANT_TYPE].Value),
            };
        }

        /// <summary>
        /// Always reports success without contacting the service.
        /// </summary>
        public ActionResult Heartbeat(IBasicContext context)
        {
            return ActionResult.Success;
        }
        
        /// <summary>
        /// Bool wrapper over InternalGetOrCreateClient: on failure the error text is shown to the
        /// user here and api_client comes back null.
        /// </summary>
        internal bool GetOrCreateClient(IContext context, ISettings connection_settings, out ApiClient? api_client)
        {
            var (success, error, client) = InternalGetOrCreateClient(context, connection_settings);
            api_client = client;

            if (!success)
                context.LogUserErrorMessage(error);

            return success;
        }

        /// <summary>
        /// Steps run in this order: a malformed company id fails in ParseCompanyFile before any
        /// session or network work. API errors yield a formatted user message, while any other
        /// exception returns its full ToString text.
        /// </summary>
        private (bool, string, ApiClient?) InternalGetOrCreateClient(IContext context, ISettings connection_settings)
        {
            try
            {
                var connection_options = LoadConnectionOptions(connection_settings);
                var company_selector = ParseCompanyFile(context, connection_options.CompanyFile);
                var session = GetOrCreateApiSession(context, connection_options);
                // Resolving the company file goes through the session and may reach the service,
                // so an ApiCommunicationException raised here lands in the first catch.
                var company_file = session.GetCompanyFile(company_selector);

                context.Logger.LogInformation("Creating AccountRight API Client");
                // Username and password are company file credentials, separate from the developer
                // key and secret used for OAuth.
                var credentials = new CompanyFileCredentials(connection_options.Username, connection_options.Password);
                var client = new ApiClient(context.Logger, session, company_file, credentials);

                return (true, string.Empty, client);
            }
            catch (ApiCommunicationException ex)
            {
                ex.Log(context.Logger, LogLevel.Warning);
                return (false, ex.FormatUserErrorMessage(), null);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, $"{ex}");
                return (false, $"{ex}", null);
            }
        }

        /// <summary>
        /// Only the company file setting is handled; browsing other settings leaves NewValue
        /// untouched.
        /// </summary>
        private void OnSettingBrowsing(object? sender, SettingBrowsingEventArgs e)
        {
            try
            {
                var connection_options = LoadConnectionOptions(e.ConnectionSettings);

                if (e.CurrentSetting.Id == COMPANY_FILE)
                {
                    // The parsed selector is discarded; the call only makes a malformed id in the
                    // current value throw and cancel the browse before the dialog opens.
                    ParseCompanyFile(e.Context, connection_options.CompanyFile);
                    var session = GetOrCreateApiSession(e.Context, connection_options);
                    using (var form = new CompanyFileSearch_Form())
                    {
                        if (form.ShowDialog<CompanyFile>(e.Context, e.Context.OwnerWindowHandle, session, out var result) == System.Windows.Forms.DialogResult.OK)
                        {
                            // Stored as name, delimiter, id so ParseCompanyFile can split it back;
                            // a file named "Demo" with id G is saved as "Demo", the delimiter,
                            // then G.
                            e.NewValue = $"{result.Name}{AccountRightConstants.COMPANY_DELIMITER}{result.Id}";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged, shown to the user and cancels the browse so no new value
                // is applied.
                e.Context.Logger.LogWarning(ex, $"{ex}");
                e.Context.LogUserErrorMessage(ex.Message);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Keyed by connection id and kept for the connector's lifetime; Unload does not clear it.
        /// </summary>
        private readonly Dictionary<string, SessionData> _sessions = new();

        /// <summary>
        /// A new ApiSession is built on every call, but its SessionData is reused for the same
        /// connection id, so a missing id is rejected up front.
        /// </summary>
        private ApiSession GetOrCreateApiSession(IContext context, ConnectionOptions connection_options)
        {
            if (string.IsNullOrEmpty(context.ConnectionId))
            {
                throw new Exception("A connection id is required for OAuth token management and data caching but there is none available in the current context. Please migrate your connection settings to a connection profile to resolve this issue.");
            }

            if (_sessions.TryGetValue(context.ConnectionId, out var result))
            {
                context.Logger.LogInformation($"Found existing session: ConnectionId={context.ConnectionId}");
            }
            else
            {
                // First use of this connection id: store fresh data so later calls find and reuse
                // it.
                result = new SessionData();
                _sessions[context.ConnectionId] = result;
            }

            if (connection_options.IsCloudServer)
            {
                context.Logger.LogInformation($"Creating Cloud API Service: ClientId={connection_options.DeveloperKey}");
                // The OAuth handler is built from the host's factory using the same options that
                // GetAuthenticationOptions exposes.
                var factory = context.GetService<IOAuth2AuthenticationHandlerFactory>();
                var options = GetAuthenticationOptionsCore(connection_options);
                var handler = factory.Create(options);
                return new ApiSession(context.Logger, connection_options, result, new OAuthAuthenticationHandler(handler));
            }
            else
            {
                context.Logger.LogInformation($"Creating On-Premise API Service: ApiBaseUrl={connection_options.ServiceUrl}");
                // On-premise sessions get no authentication handler.
                return new ApiSession(context.Logger, connection_options, result, null);
            }
        }

        /// <summary>
        /// Splits at most once on the delimiter: "Name" gives a selector with only Name set,
        /// "Name", delimiter, guid also sets Id. An empty value gives an empty Name. A non-GUID id
        /// makes Guid.Parse throw, which callers catch.
        /// </summary>
        private static CompanySelector ParseCompanyFile(IContext context, string company_file)
        {
            var parts = company_file.Split(new[] { AccountRightConstants.COMPANY_DELIMITER }, 2, StringSplitOptions.None);
            var selector = new CompanySelector { Name = parts[0] };

            if (parts.Length == 2)
            {
                context.Logger.LogInformation($"Parsing company file id: {parts[1]}");
                selector.Id = Guid.Parse(parts[1]);
            }

            return selector;
        }

        public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
        {
            // Registers the shared UI services into the host's container.
            service_collection.AddSharedUI();

            return ActionResult.Success;
        }

        public ActionResult Unload(IBasicContext context)
        {
            return ActionResult.Success;
        }

        public string Id { get; } = "MYOB.AccountRight";
        public string DisplayName { get; } = "MYOB AccountRight";
        public string Description { get; } = "PriraTor Connector for MYOB AccountRight";
        /// <summary>
        /// Read from the assembly; the documentation path uses only major and minor, so version
        /// 5.2.1 gives a "5.2" path segment.
        /// </summary>
        private static Version Version { get; } = typeof(Connector).Assembly.GetName().Version!;
        public string DocumentationPath { get; } = $"https://docs.scanvendor.example/desktop-server/{Version.Major}.{Version.Minor}/myob-accountright";

        public OAuth2AuthenticationOptions? GetAuthenticationOptions(IContext context, ISettings connection_settings)
        {
            return GetAuthenticationOptionsCore(LoadConnectionOptions(connection_settings));
        }

        /// <summary>
        /// Returns null for on-premise connections, meaning no OAuth applies. Cloud options use
        /// fixed endpoints and scope, with the developer key and secret as client id and secret
        /// sent by PostClientCredentials.
        /// </summary>
        private static OAuth2AuthenticationOptions? GetAuthenticationOptionsCore(ConnectionOptions connection_options)
        {
            if (connection_options.IsCloudServer)
            {
                return new OAuth2AuthenticationOptions
                {
                    GrantType = connection_options.GrantType,
                    AuthorizationEndpointUri = new Uri(AccountRightConstants.AUTHORISATION_ENDPOINT),
                    TokenEndpointUri = new Uri(AccountRightConstants.TOKEN_ENDPOINT),
                    DesktopRedirectUri = connection_options.RedirectUri,
                    ClientAuthenticationMethod = ClientAuthenticationMethods.PostClientCredentials,
                    ClientId = connection_options.DeveloperKey,
                    ClientSecret = connection_options.DeveloperSecret,
                    Scope = new[] { AccountRightConstants.SCOPE },
                };
            }

            return null;
        }

        /// <summary>
        /// Runs synchronously and returns a completed task. Success needs both client creation and
        /// a GetCurrentUser call to succeed. Unlike GetOrCreateClient, errors are returned to the
        /// caller rather than shown to the user. Cancellation exceptions are rethrown instead of
        /// being reported as failure.
        /// </summary>
        public Task<(bool, string?)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
        {
            try
            {
                var (success, error, client) = InternalGetOrCreateClient(context, connection_settings);

                if (!success)
                    return Task.FromResult<(bool, string?)>((false, error));

                // A successful result always carries a non-null client, so the null-forgiving
                // operator holds here.
                client!.GetCurrentUser();
                return Task.FromResult<(bool, string?)>((true, string.Empty));
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                return Task.FromResult<(bool, string?)>((false, ex.Message));
            }
        }
    }
}
