/*
 * Connects the host to Xero over OAuth2. It declares a browsable tenant setting, registers browse,
 * validation and upload actions that each receive this connector, and builds API clients for each
 * connection. Session data is kept per connection id in a dictionary that Load creates and Unload
 * clears, so Load must run before any browsing, client creation or connection test. Each client
 * gets a new Session and a new OAuth2 handler wrapped around the shared SessionData for its
 * connection. The tenant picked in the browse dialog is stored as text and parsed back when a
 * client is built; TestConnection checks this path with one request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.OAuthProxy;
using PriraTor.Connectors.Xero.Client.Actions;
using PriraTor.Connectors.Xero.Common;
using PriraTor.Connectors.Xero.Library;
using PriraTor.Connectors.Xero.Shared;
using PriraTor.Integrations.Authentication;
using PriraTor.Integrations.Authentication.OAuth2;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Xero.Client
{
    public class Connector : IConnector, IAuthenticationFeature, IConnectionTestFeature
    {
        #region Connector Information

        /// <summary>
        /// Assembly version; only its major and minor parts are used, to build DocumentationPath.
        /// </summary>
        private static Version Version { get; } = typeof(Connector).Assembly.GetName().Version;

        /// <inheritdoc />
        public string Id => "Xero.OAuth2";

        /// <inheritdoc />
        public string DisplayName => "Xero";

        /// <inheritdoc />
        public string Description => "Provides browse and upload functionality for Xero accounting software";

        /// <inheritdoc />
        public string DocumentationPath { get; } = $"https://docs.vendor.example/desktop-server/{Version.Major}.{Version.Minor}/xero";

        #endregion

        /// <summary>
        /// Connection id to SessionData for that connection; stays null until Load runs, so every
        /// session lookup depends on Load having been called.
        /// </summary>
        private Dictionary<string, SessionData> _sessions;

        /// <inheritdoc />
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // The tenant setting starts empty and is filled in through the browse handler below.
            setting_definitions.AddBrowseSetting(TENANT, TENANT, "");
            // The handler is attached to the whole settings object, so it has to check which
            // setting is being browsed.
            setting_definitions.SettingBrowsing += OnSettingBrowsing;

            return true;
        }

        private void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
        {
            // Any failure is logged and shown to the user, and NewValue stays unset, so the stored
            // tenant keeps its previous value.
            try
            {
                if (e.CurrentSetting.Id == TENANT)
                {
                    var session = GetOrCreateSession(e.Context, e.ConnectionSettings);

                    // The handler is synchronous, so the async tenant lookup runs on the thread
                    // pool and this call blocks until it finishes.
                    var tenants = Task.Run(() => TenantUtil.GetTenantNamesAndIds(e.Context.Logger, session)).GetAwaiter().GetResult();

                    var form_tools = e.Context.GetService<IFormTools>();
                    string[] options = tenants.Select(t => t.Name).ToArray();
                    // Only an OK result changes the setting; cancelling the dialog leaves it as it
                    // was.
                    if (form_tools.ShowChooseFromListForm("Tenants", "Select a Tenant", options, Array.Empty<int>(), false, out var indexes, null, e.Context.OwnerWindowHandle) == ActionResult.OK)
                    {
                        // Options were built from tenants in the same order, so the first selected
                        // index maps straight back to its tenant.
                        var tenant = tenants[indexes.First()];
                        // Stores the tenant's ToString form, which CreateApiClient later turns
                        // back into a tenant with ParseOrNull.
                        e.NewValue = tenant.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage("OnSettingBrowsing Ex: " + ex.Message);
            }
        }

        /// <inheritdoc />
        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            // Each factory passes this connector instance to the provider it creates.
            actions.RegisterType<IKfiBrowse, DefaultKfiBrowseProvider>(() => new DefaultKfiBrowseProvider(this), new ActionDescription("", "Common"));
            actions.RegisterType<IKfiBrowse, LookupTrackingCategoryOptions>(() => new LookupTrackingCategoryOptions(this), new ActionDescription("LookupTrackingCategoryOptions", "Lookup Tracking Category Options"));
            actions.RegisterType<IValidation, DefaultValidationProvider>(() => new DefaultValidationProvider(this), new ActionDescription("", ""));
            actions.RegisterType<IAsyncUploadDocument, InvoiceUploadProvider>(() => new InvoiceUploadProvider(this), new ActionDescription("Invoice", "Invoice"));
            actions.RegisterType<IAsyncUploadDocument, BankTransactionUploadProvider>(() => new BankTransactionUploadProvider(this), new ActionDescription("BankTransaction", "Bank Transaction"));
            actions.RegisterType<IAsyncUploadDocument, CreditNoteUploadProvider>(() => new CreditNoteUploadProvider(this), new ActionDescription("CreditNote", "Credit Note"));
            actions.RegisterType<IAsyncUploadDocument, BasicInvoiceUploadProvider>(() => new BasicInvoiceUploadProvider(this), new ActionDescription("InvoiceBasic", "Invoice (Basic)"));
            actions.RegisterType<IAsyncUploadDocument, BasicBankTransactionUploadProvider>(() => new BasicBankTransactionUploadProvider(this), new ActionDescription("BankTransactionBasic", "Bank Transaction (Basic)"));
        }

        /// <inheritdoc />
        public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
        {
            service_collection.AddSharedUI();
            // A new dictionary on every Load drops any session data left from an earlier load.
            _sessions = new Dictionary<string, SessionData>();
            return ActionResult.OK;
        }

        /// <inheritdoc />
        public ActionResult Heartbeat(IBasicContext context)
        {
            return ActionResult.OK;
        }

        /// <inheritdoc />
        public ActionResult Unload(IBasicContext context)
        {
            // Clearing removes all cached session data, so the next Load starts with no sessions.
            _sessions.Clear();
            return ActionResult.OK;
        }

        /// <summary>
        /// Builds a new handler on every call, from GetAuthenticationOptions, through the factory
        /// service the host provides.
        /// </summary>
        private IOAuth2AuthenticationHandler CreateOAuthAuthenticationHandler(IContext context, ISettings connection_settings)
        {
            var options = GetAuthenticationOptions(context, connection_settings);
            var authentication_handler_factory = context.GetService<IOAuth2AuthenticationHandlerFactory>();

            return authentication_handler_factory.Create(options);
        }

        private const string TENANT = "Tenant";

        private IXeroSession GetOrCreateSession(IContext context, ISettings connection_settings)
        {
            // Sessions are keyed by connection id, so without one there is nowhere to keep or find
            // session data.
            if (string.IsNullOrEmpty(context.ConnectionId))
            {
                throw new Exception("A connection id is required but none is available in the current context. Please migrate your connection settings to a connection profile to resolve this issue.");
            }

            // SessionData is reused for the same connection id, so its tenant caches outlive the
            // short-lived Session objects built on it.
            if (_sessions.TryGetValue(context.ConnectionId, out var session_data))
            {
                context.Logger.LogInformation("Found existing session data: ConnectionId='{Id}'", context.ConnectionId);
            }
            else
            {
                context.Logger.LogInformation("Creating new session data: ConnectionId='{Id}'", context.ConnectionId);
                session_data = new SessionData();
                _sessions.Add(context.ConnectionId, session_data);
            }

            // Every call returns a new Session and a new handler, even when the SessionData
            // already existed.
            return new Session(CreateOAuthAuthenticationHandler(context, connection_settings), session_data);
        }

        /// <summary>
        /// Convenience form for callers that want a bool and an out client; on failure the client
        /// is null and the error is also shown to the user.
        /// </summary>
        internal bool CreateApiClient(IContext context, ISettings connection_settings, out XeroClient xero_client)
        {
            var (success, error_msg, client) = CreateApiClient(context, connection_settings);
            xero_client = client;
            if (!success)
            {
                context.LogUserErrorMessage(error_msg);
            }
            return success;
        }

        internal (bool is_success, string error_msg, XeroClient client) CreateApiClient(IContext context, ISettings connection_settings)
        {
            // Placeholders are replaced before parsing; a value that does not parse gives a
            // failure result instead of an exception.
            var tenant_name_and_id = TenantNameAndId.ParseOrNull(context.ReplacePlaceholders(connection_settings[TENANT].Value));
            if (tenant_name_and_id == null)
            {
                context.Logger.LogWarning("Invalid Tenant Name and Id defined in connection settings");
                return (false, "Invalid Tenant Name and Id defined in connection settings", null);
            }
            context.Logger.LogDebug($"Tenant Id '{tenant_name_and_id.Id}', Name='{tenant_name_and_id.Name}'");

            // The session is only created after the tenant parses, so an invalid tenant setting
            // adds no entry to _sessions.
            var session = GetOrCreateSession(context, connection_settings);
            var xero_client = new XeroClient(context.Logger, session, tenant_name_and_id.Id);

            return (true, string.Empty, xero_client);
        }

        /// <inheritdoc />
        public OAuth2AuthenticationOptions GetAuthenticationOptions(IContext context, ISettings connection_settings)
        {
            // Authorization code grant with client credentials sent in a basic authorization
            // header; the options are passed through MapToProxyService before being returned.
            return new OAuth2AuthenticationOptions
            {
                GrantType = OAuth2GrantTypes.AuthorizationCode,
                AuthorizationEndpointUri = new Uri("https://login.xero.com/identity/connect/authorize"),
                TokenEndpointUri = new Uri("https://identity.xero.com/connect/token"),
                ClientAuthenticationMethod = ClientAuthenticationMethods.BasicAuthorizationHeader,
                ClientId = "YOUR_CLIENT_ID",
                ClientSecret = "YOUR_CLIENT_SECRET",
                DesktopRedirectUri = "http://localhost:5000/auth/callback",
                Scope = new List<string>{ "openid", "profile", "offline_access", "files", "accounting.settings.read", "accounting.transactions", "accounting.contacts", "accounting.attachments" }
            }.MapToProxyService();
        }

        /// <inheritdoc />
        public async Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
        {
            // Errors are reported through the returned pair, except cancellation.
            try
            {
                var (success, error_msg, client) = CreateApiClient(context, connection_settings);
                if (!success)
                {
                    return (success, error_msg);
                }

                // One tax-rate request shows whether the token and tenant id are accepted; a
                // rejection surfaces as an exception caught below.
                var accounts = await client.GetTaxRatesAsync(null, 0, false).ConfigureAwait(false);

                return (true, null);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown, so the caller sees a cancelled operation rather than a
                // failed test.
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure becomes a false result carrying the exception message.
                return (false, ex.Message);
            }
        }
    }
}
