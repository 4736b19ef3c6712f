/*
 * Plugs a financials web-service connector into the host SDK: it registers the search, validation
 * and upload actions, declares the connection settings, and builds authenticated API clients from
 * those settings. Every client path, the OAuth options and the localisation helper start from
 * LoadConnectionOptions. That method normalises the service URL, parses the list settings and
 * reads the credentials that belong to the chosen authentication type. CreateAuthenticationHandler
 * then turns those options into a basic or OAuth handler, which a client factory wraps. The
 * settings-visibility handlers and LoadConnectionOptions both look up settings by the same key
 * constants.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.VelviNix.Financials.Authentication;
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using PriraTor.Integrations.Authentication;
using PriraTor.Integrations.Authentication.OAuth2;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.MessageHandlers;
using VelviNix.FinancialsApis.WebServices;
using PriraTor.Connectors.VelviNix.Financials.Client.Actions;
using PriraTor.Connectors.VelviNix.Financials.Common;

namespace PriraTor.Connectors.VelviNix.Financials.Client
{
    /// <summary>
    /// Single entry point the host talks to; each action it registers keeps a reference back to
    /// this instance, so actions reach clients through its internal CreateClient,
    /// CreateWebServicesClient and GetLocalisationHelper methods.
    /// </summary>
    public class Connector : IConnector, IAuthenticationFeature, IConnectionTestFeature
    {
        #region Connector Settings

        /// <summary>
        /// Setting keys shared by SettingDefinitions, UpdateAuthSettingsVisibility and
        /// LoadConnectionOptions; renaming one breaks lookups of settings already saved under the
        /// old key.
        /// </summary>
        private const string SERVICE_URL = "ServiceUrl";

        private const string CONNECTION_TYPE = "ConnectionType";

        private const string COMPANY_REGION = "CompanyRegion";

        private const string AUTHENTICATION_TYPE = "AuthenticationType";

        private const string CLIENT_ID = "ClientId";

        private const string CLIENT_SECRET = "ClientSecret";

        private const string USER_ID = "UserId";

        private const string PASSWORD = "Password";

        #endregion Connector Settings

        #region Connector info

        /// <summary>
        /// Gets a unique identifier for this connector.
        /// </summary>
        public string Id { get; } = "VelviNix.Financials.CiA";

        /// <summary>
        /// Gets the display name of this connector.
        /// </summary>
        public string DisplayName { get; } = "VelviNix Financials Ci Anywhere";

        /// <summary>
        /// Gets the description of this connector.
        /// </summary>
        public string Description { get; } = "VelviNix Financials Ci Anywhere Connector";

        /// <summary>
        /// Gets a value that identifies the path to documentation for this connector.
        /// </summary>
        public string DocumentationPath { get; } = $"https://docs.product-help.example/desktop-server/{Version.Major}.{Version.Minor}/velvinix-financials-cia";

        /// <summary>
        /// Read once from this assembly's name and used to build the versioned documentation path
        /// from its major and minor parts.
        /// </summary>
        private static Version Version { get; } = typeof(Connector).Assembly.GetName().Version;

        #endregion Connector info

        #region Connector actions

        /// <summary>
        /// Registers the action types and arguments types for this connector.
        /// </summary>
        /// <param name="context">Callback that creates a session and returns the configuration settings for a connection instance.</param>
        /// <param name="actions">An object that manages the registration of all action types and argument types supported by this connector.</param>
        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            // Each search registration pairs the browse interface with a generic Search action
            // closed over an options type and a result type; the factory lambda passes this
            // connector plus a new search definition each time it is invoked.
            actions.RegisterType<IAsyncKfiBrowse, Search<PurchaseInvoiceSearchOptions, IPurchaseInvoiceDetails>>(() => new Search<PurchaseInvoiceSearchOptions, IPurchaseInvoiceDetails>(this, new SearchPurchaseInvoices()), new PriraTor.Connectors.Sdk.ActionDescription(nameof(SearchPurchaseInvoices), "Search Purchase Invoices", "Search for a purchase invoice."));
            actions.RegisterType<IAsyncKfiBrowse, Search<PurchaseOrderSearchOptions, IPurchaseOrderDetails>>(() => new Search<PurchaseOrderSearchOptions, IPurchaseOrderDetails>(this, new SearchPurchaseOrders()), new PriraTor.Connectors.Sdk.ActionDescription(nameof(SearchPurchaseOrders), "Search Purchase Orders", "Search for a purchase order."));
            // The CI variants pass a literal action name instead of nameof, so their registered
            // ids use the "Ci" spelling; changing the literal changes the id that stored
            // configurations refer to.
            actions.RegisterType<IAsyncKfiBrowse, Search<PurchaseOrderCISearchOptions, IPurchaseOrderDetailsCI>>(() => new Search<PurchaseOrderCISearchOptions, IPurchaseOrderDetailsCI>(this, new SearchPurchaseOrdersCI()), new PriraTor.Connectors.Sdk.ActionDescription("SearchPurchaseOrdersCi", "Search Purchase Orders for Ci", "Search for a purchase order for Ci."));
            actions.RegisterType<IAsyncKfiBrowse, Search<PurchaseOrderDissectionSearchOptions, IPurchaseOrderDissectionDetails>>(() => new Search<PurchaseOrderDissectionSearchOptions, IPurchaseOrderDissectionDetails>(this, new SearchPurchaseOrderDissections()), new PriraTor.Connectors.Sdk.ActionDescription(nameof(SearchPurchaseOrderDissections), "Search Purchase Order Dissections", "Search for a Purchase Order Dissection."));
            actions.RegisterType<IAsyncKfiBrowse, Search<SupplierSearchOptions, IChartAccountDetails>>(() => new Search<SupplierSearchOptions, IChartAccountDetails>(this, new SearchSuppliers()), new PriraTor.Connectors.Sdk.ActionDescription(nameof(SearchSuppliers), "Search Suppliers", "Search for a supplier."));
            actions.RegisterType<IAsyncKfiBrowse, Search<GoodsReceiptSearchOptions, IGoodsReceiptDetails>>(() => new Search<GoodsReceiptSearchOptions, IGoodsReceiptDetails>(this, new SearchGoodsReceipts()), new PriraTor.Connectors.Sdk.ActionDescription(nameof(SearchGoodsReceipts), "Search Goods Receipts", "Search for a goods receipt."));
            actions.RegisterType<IAsyncKfiBrowse, Search<GoodsReceiptCISearchOptions, IGoodsReceiptDetailsCI>>(() => new Search<GoodsReceiptCISearchOptions, IGoodsReceiptDetailsCI>(this, new SearchGoodsReceiptsCI()), new PriraTor.Connectors.Sdk.ActionDescription("SearchGoodsReceiptsCi", "Search Goods Receipts for Ci", "Search for a goods receipt for Ci."));
            actions.RegisterType<IAsyncKfiBrowse, Search<UserSearchOptions, IUserDetails>>(() => new Search<UserSearchOptions, IUserDetails>(this, new SearchUsers()), new PriraTor.Connectors.Sdk.ActionDescription(nameof(SearchUsers), "Search Users", "Search for an User."));
            actions.RegisterType<IAsyncKfiBrowse, Search<ContractSearchOptions, IContractDetails>>(() => new Search<ContractSearchOptions, IContractDetails>(this, new SearchContracts()), new PriraTor.Connectors.Sdk.ActionDescription(nameof(SearchContracts), "Search Contracts", "Search for a Contract."));
            actions.RegisterType<IAsyncKfiBrowse, Search<ContractClaimSearchOptions, IContractClaimDetails>>(() => new Search<ContractClaimSearchOptions, IContractClaimDetails>(this, new SearchContractClaims()), new PriraTor.Connectors.Sdk.ActionDescription(nameof(SearchContractClaims), "Search Contract Claims", "Search for a Contract Claim."));
            actions.RegisterType<IAsyncKfiBrowse, Search<ContractPartySearchOptions, IContractPartyDetails>>(() => new Search<ContractPartySearchOptions, IContractPartyDetails>(this, new SearchContractParties()), new PriraTor.Connectors.Sdk.ActionDescription(nameof(SearchContractParties), "Search Contract Parties", "Search for a Contract Party."));
            actions.RegisterType<IAsyncKfiBrowse, Search<ContractScheduleSearchOptions, IContractScheduleDetails>>(() => new Search<ContractScheduleSearchOptions, IContractScheduleDetails>(this, new SearchContractSchedules()), new PriraTor.Connectors.Sdk.ActionDescription(nameof(SearchContractSchedules), "Search Contract Schedules", "Search for a Contract Schedule."));
            actions.RegisterType<IAsyncKfiBrowse, Search<ContractScheduleLineSearchOptions, IContractScheduleLineDetails>>(() => new Search<ContractScheduleLineSearchOptions, IContractScheduleLineDetails>(this, new SearchContractScheduleLines()), new PriraTor.Connectors.Sdk.ActionDescription(nameof(SearchContractScheduleLines), "Search Contract Schedule Lines", "Search for a Contract Schedule Line."));
            actions.RegisterType<IAsyncKfiBrowse, Search<ComponentChartSearchOptions, IComponentChartDetails>>(() => new Search<ComponentChartSearchOptions, IComponentChartDetails>(this, new SearchComponentCharts()), new PriraTor.Connectors.Sdk.ActionDescription(nameof(SearchComponentCharts), "Search Component Charts", "Search for a Component Chart."));
            actions.RegisterType<IAsyncKfiBrowse, Search<SelectionCodeSearchOptions, ISelectionCodeDetail>>(() => new Search<SelectionCodeSearchOptions, ISelectionCodeDetail>(this, new SearchSelectionCodes()), new PriraTor.Connectors.Sdk.ActionDescription(nameof(SearchSelectionCodes), "Search Selection Codes", "Search for a Selection Code."));
            actions.RegisterType<IAsyncKfiBrowse, Search<WorkTaskSearchOptions, IWorkTaskDetails>>(() => new Search<WorkTaskSearchOptions, IWorkTaskDetails>(this, new SearchWorkTasks()), new PriraTor.Connectors.Sdk.ActionDescription(nameof(SearchWorkTasks), "Search Tasks", "Search for a Task."));

            // Validation registrations reuse the same options and result type pairs as the
            // searches, but wrap them in Validate, which receives its own definition object.
            actions.RegisterType<IValidation, Validate<PurchaseInvoiceSearchOptions, IPurchaseInvoiceDetails>>(() => new Validate<PurchaseInvoiceSearchOptions, IPurchaseInvoiceDetails>(this, new ValidatePurchaseInvoice()), new PriraTor.Connectors.Sdk.ActionDescription(nameof(ValidatePurchaseInvoice), "Validate Purchase Invoice", "Validate a purchase invoice exists."));
            actions.RegisterType<IValidation, Validate<PurchaseOrderSearchOptions, IPurchaseOrderDetails>>(() => new Validate<PurchaseOrderSearchOptions, IPurchaseOrderDetails>(this, new ValidatePurchaseOrder()), new PriraTor.Connectors.Sdk.ActionDescription(nameof(ValidatePurchaseOrder), "Validate Purchase Order", "Validate a purchase order exists."));
            actions.RegisterType<IValidation, Validate<PurchaseOrderCISearchOptions, IPurchaseOrderDetailsCI>>(() => new Validate<PurchaseOrderCISearchOptions, IPurchaseOrderDetailsCI>(this, new ValidatePurchaseOrderCI()), new PriraTor.Connectors.Sdk.ActionDescription("ValidatePurchaseOrderCi", "Validate Purchase Order for Ci", "Validate a purchase order exists for Ci."));
            actions.RegisterType<IValidation, Validate<SupplierSearchOptions, IChartAccountDetails>>(() => new Validate<SupplierSearchOptions, IChartAccountDetails>(this, new ValidateSupplier()), new PriraTor.Connectors.Sdk.ActionDescription(nameof(ValidateSupplier), "Validate Supplier", "Validate a supplier exists."));
            actions.RegisterType<IValidation, Validate<GoodsReceiptSearchOptions, IGoodsReceiptDetails>>(() => new Validate<GoodsReceiptSearchOptions, IGoodsReceiptDetails>(this, new ValidateGoodsReceipt()), new PriraTor.Connectors.Sdk.ActionDescription(nameof(ValidateGoodsReceipt), "Validate Goods Receipt", "Validate a goods receipt exists."));
            actions.RegisterType<IValidation, Validate<GoodsReceiptCISearchOptions, IGoodsReceiptDetailsCI>>(() => new Validate<GoodsReceiptCISearchOptions, IGoodsReceiptDetailsCI>(this, new ValidateGoodsReceiptCI()), new PriraTor.Connectors.Sdk.ActionDescription("ValidateGoodsReceiptCi", "Validate Goods Receipt for Ci", "Validate a goods receipt exists with Ci."));
            // The two account-number validators take only the connector and need no separate
            // definition object.
            actions.RegisterType<IValidation, ValidateAccountNumberByChartName>(() => new ValidateAccountNumberByChartName(this), new PriraTor.Connectors.Sdk.ActionDescription(nameof(ValidateAccountNumberByChartName), "Validate Account Number By Chart Name", "Fails validation if the account number cannot be validated against the respective chart."));
            actions.RegisterType<IValidation, ValidateAccountNumberByLedgerName>(() => new ValidateAccountNumberByLedgerName(this), new PriraTor.Connectors.Sdk.ActionDescription(nameof(ValidateAccountNumberByLedgerName), "Validate Account Number By Ledger Name", "Fails validation if the account number cannot be validated against the respective ledger."));

            // Both upload actions are registered against the same upload interface and are told
            // apart by their action names.
            actions.RegisterType<IAsyncUploadDocument, UploadInvoice>(() => new UploadInvoice(this), new PriraTor.Connectors.Sdk.ActionDescription(nameof(UploadInvoice), "Import AP Invoice", "Import accounts payable invoice or credit note. Requires T1 CiA ITP and release 2023B or higher."));
            // This action is registered with an empty description string.
            actions.RegisterType<IAsyncUploadDocument, SendInvoiceData>(() => new SendInvoiceData(this), new PriraTor.Connectors.Sdk.ActionDescription(nameof(SendInvoiceData), "Send Invoice Data", string.Empty));
        }

        #endregion Connector actions

        #region Connector Settings

        /// <summary>
        /// Specifies the connector setting values that are used to connect to a T1 Financials instance .
        /// </summary>
        /// <param name="context">Callback that retrieves the settings that apply to the connector.</param>
        /// <param name="setting_definitions">An object that manages the registration of all connector settings.</param>
        /// <returns></returns>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // The service URL is stored as typed; trimming and validation happen later in
            // LoadConnectionOptions, so a bad value is only reported when a client is built.
            setting_definitions.AddTextSetting(SERVICE_URL, "Service URL", "Service URL for VelviNix Financials CiA");
            // Defaults to "Business View"; choosing Data Model together with Login authentication
            // later makes LoadConnectionOptions throw NotSupportedException.
            setting_definitions.AddListSetting(CONNECTION_TYPE, "Connection Type", "The type of connection to use, default is Business View and requires a DocOne license on the server. Use Data Model instead if you do not have a DocOne license.", ConnectorEditModes.Editable, "Business View", ConnectionTypeNames.All);
            setting_definitions.AddListSetting(COMPANY_REGION, "Company Region", "The region of the company, default is AU. Determines naming of some properties in UI.", ConnectorEditModes.Editable, "AU", CompanyRegionNames.All);
            // The default "Login" has to match a case in UpdateAuthSettingsVisibility, or no
            // credential fields are shown or hidden on first edit.
            setting_definitions.AddListSetting(AUTHENTICATION_TYPE, "Authentication Type", "The type of authentication to use, default is Login.", ConnectorEditModes.Editable, "Login", AuthenticationTypeNames.ALL);
            setting_definitions.AddTextSetting(CLIENT_ID, "Client ID", "Client ID of the OAuth application registered for VelviNix Financials CiA");
            setting_definitions.AddPasswordSetting(CLIENT_SECRET, "Client Secret", "Client Secret of the OAuth application registered for VelviNix Financials CiA");
            setting_definitions.AddTextSetting(USER_ID, "User ID", "User ID for VelviNix Financials CiA");
            // The display name reuses the key constant, so the label shown is "Password".
            setting_definitions.AddPasswordSetting(PASSWORD, PASSWORD, "Password for VelviNix Financials CiA");

            // Both handlers index settings by key, so they can only run safely after all eight
            // settings above have been added.
            setting_definitions.InitialisedForEdit += OnInitialiseSettings;
            setting_definitions.SettingChanging += OnSettingChanging;

            // Always reports success; nothing above returns a failure.
            return true;
        }

        /// <summary>
        /// Called before the new value is stored, which is why it passes e.NewValue rather than
        /// reading the setting.
        /// </summary>
        private static void OnSettingChanging(object sender, SettingChangingEventArgs e)
        {
            // Only the authentication type affects which fields are visible; every other setting
            // change is ignored.
            if (e.CurrentSetting.Id == AUTHENTICATION_TYPE)
            {
                UpdateAuthSettingsVisibility(e.NewValue, e.ActionSettings);
            }
        }

        private static void OnInitialiseSettings(object sender, SettingsInitialisedEventArgs e)
        {
            // On opening the editor, the saved authentication type sets the first state of the
            // credential fields.
            UpdateAuthSettingsVisibility(e.ActionSettings[AUTHENTICATION_TYPE].Value, e.ActionSettings);
        }

        /// <summary>
        /// Shows the credential pair that fits the chosen type and hides the other pair; any value
        /// other than "Login" or "OAuth", including null, leaves visibility unchanged.
        /// </summary>
        private static void UpdateAuthSettingsVisibility(string authentication_type, ISettings connection_settings)
        {
            switch (authentication_type)
            {
                // Login uses user id and password, so the OAuth client fields are hidden.
                case "Login":
                    connection_settings[USER_ID].Visible = true;
                    connection_settings[PASSWORD].Visible = true;
                    connection_settings[CLIENT_ID].Visible = false;
                    connection_settings[CLIENT_SECRET].Visible = false;
                    break;

                // OAuth uses the client id and secret, so the user fields are hidden.
                case "OAuth":
                    connection_settings[USER_ID].Visible = false;
                    connection_settings[PASSWORD].Visible = false;
                    connection_settings[CLIENT_ID].Visible = true;
                    connection_settings[CLIENT_SECRET].Visible = true;
                    break;
            }
        }

        #endregion Connector Settings

        #region Connector Loading

        /// <summary>
        /// Called periodically by the server so that the connector can indicate that it is operational.
        /// </summary>
        /// <param name="context">Callback that gets the settings that apply to the specified connection by its identifier.</param>
        /// <returns></returns>
        public ActionResult Heartbeat(IBasicContext context) => ActionResult.Completed;

        /// <summary>
        /// Setups services that are used by this connector.
        /// </summary>
        /// <param name="context">Callback that gets the settings that apply to the specified connection by its identifier.</param>
        /// <param name="service_collection">The service collection to configure.</param>
        /// <returns></returns>
        public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
        {
            // Load's only setup step is adding the shared UI services to the container.
            service_collection.AddSharedUI();
            return ActionResult.Completed;
        }

        /// <summary>
        /// Called when the connector is unloaded.
        /// </summary>
        /// <param name="context">Callback that gets the settings that apply to the connector instance.</param>
        /// <returns></returns>
        public ActionResult Unload(IBasicContext context) => ActionResult.Completed;

        #endregion Connector Loading

        #region Connector Authentication

        /// <summary>
        /// Returns null for Login, because GetAuthenticationOptionsCore only builds options for
        /// OAuth; an invalid URL or a Login plus Data Model combination throws here.
        /// </summary>
        public OAuth2AuthenticationOptions GetAuthenticationOptions(IContext context, ISettings connection_settings)
        {
            // A full parse is needed even for the OAuth options, because the token endpoint is
            // built from the normalised service URL.
            var connection_options = LoadConnectionOptions(context, connection_settings);
            return GetAuthenticationOptionsCore(connection_options);
        }

        #endregion Connector Authentication

        #region Connector Client Connection Test

        /// <summary>The interface's form of TestConnection (its result names differ from this class's).</summary>
        async Task<(bool, string)> IConnectionTestFeature.TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token) =>
            await TestConnection(context, connection_settings, cancellation_token).ConfigureAwait(false);

        /// <summary>
        /// Reports (true, empty) when a minimal supplier query succeeds, and (false, reason) when
        /// the client cannot be built or the query throws.
        /// </summary>
        public async Task<(bool success, string comment)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
        {
            try
            {
                // CreateClient catches its own exceptions, so a bad URL or unsupported combination
                // comes back here as a false flag with the exception text.
                var (client_created, client_created_comment, rest_client)  = CreateClient(context, connection_settings);
                if (!client_created)
                {
                    return (false, client_created_comment);
                }

                // The probe asks for a single first page of an unfiltered supplier search;
                // succeeding proves the URL, credentials and connection type work together.
                var options = new RequestOptions(1);
                await rest_client.SearchSupplierListAsync(null, options, cancellation_token)
                    .GetFirstPageAsync(cancellation_token)
                    .ConfigureAwait(false);

                return (true, string.Empty);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown so the caller sees a cancelled operation, not a failed
                // connection test.
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure, such as an HTTP or authentication error, is turned into a
                // failed result carrying only the exception message.
                return (false, ex.Message);
            }
        }

        #endregion Connector Client Connection Test

        #region Connector Internals

        /// <summary>
        /// Adapter for action code that wants a bool with an out parameter; on failure rest_client
        /// is null.
        /// </summary>
        internal bool CreateClient(IContext context, ISettings connection_settings, out IFinancialsClient rest_client)
        {
            var (success, error, client) = CreateClient(context, connection_settings);
            if (!success)
            {
                // The failure text is also logged as a user error, so callers that only check the
                // bool still leave a trace.
                context.LogUserErrorMessage(error);
            }
            rest_client = client;

            return success;
        }

        /// <summary>
        /// Any exception thrown while parsing settings, building the handler or creating the client
        /// is caught and returned as (false, full exception text, null).
        /// </summary>
        internal (bool success, string comment, IFinancialsClient client) CreateClient(IContext context, ISettings connection_settings)
        {
            try
            {
                // Throws for a missing or relative URL and for Login with Data Model; the catch
                // below turns both into a failed result.
                var connection_options = LoadConnectionOptions(context,  connection_settings);

                var authentication_handler = CreateAuthenticationHandler(context, connection_options);
                var factory = new FinancialsClientFactory(context.Logger);

                // The parsed connection type decides which client implementation the factory
                // returns; the service URL and handler are the same whichever type is chosen.
                var rest_client = factory.Create(connection_options.ConnectionType, connection_options.ServiceUrl, authentication_handler);

                return (true, string.Empty, rest_client);
            }
            catch (Exception ex)
            {
                // The complete exception, stack included, is logged as a warning and also returned
                // to the caller.
                context.Logger.LogWarning(ex, ex.ToString());
                return (false, ex.ToString(), null);
            }
        }

        /// <summary>
        /// Follows the same steps as CreateClient but builds the web-services client through a
        /// different factory, which is not given the connection type.
        /// </summary>
        internal (bool Result, string Error, WebServicesClient Client) CreateWebServicesClient(IContext context, ISettings connection_settings)
        {
            try
            {
                var connection_options = LoadConnectionOptions(context,  connection_settings);

                var authentication_handler = CreateAuthenticationHandler(context, connection_options);
                // This factory gets the URL, logger and handler in its constructor, not per call.
                var factory = new ClientFactory(connection_options.ServiceUrl, context.Logger, authentication_handler);

                var client =  factory.CreateWebServicesClient();

                return (true,  string.Empty, client);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return (false, ex.ToString(), null);
            }
        }

        /// <summary>
        /// Has no try/catch, so an invalid service URL or unsupported login combination throws to
        /// the caller even though only the region is used.
        /// </summary>
        internal LocalisationHelper GetLocalisationHelper(IContext context, ISettings connection_settings)
        {
            // The URL and credentials are parsed as well, so this fails whenever
            // LoadConnectionOptions would.
            var connection_options = LoadConnectionOptions(context,  connection_settings);
            return new LocalisationHelper(connection_options.CompanyRegion);
        }

        /// <summary>
        /// Builds the options for every client path; throws if the service URL is missing, relative
        /// or malformed, or if Login is paired with Data Model.
        /// </summary>
        private static ConnectionOptions LoadConnectionOptions(IContext context, ISettings connection_settings)
        {
           string tempUrl = null;
            // Fix the service URL
            if(!string.IsNullOrEmpty(connection_settings[SERVICE_URL].Value))
            {
                tempUrl = connection_settings[SERVICE_URL].Value.TrimEnd('/') + "/";
            }

            // An empty or null setting leaves tempUrl null, so TryCreate fails and the exception
            // below is raised.
            if (!Uri.TryCreate(tempUrl, UriKind.Absolute, out var service_url))
            {
                // A plain Exception is thrown; the client-creation methods catch it, while
                // GetAuthenticationOptions and GetLocalisationHelper let it propagate.
                throw new Exception("A valid Service URL is required.");
            }

            // The three list settings are parsed by their name helpers; the credentials are filled
            // in afterwards according to the parsed authentication type.
            var connection_options = new ConnectionOptions
            {
                ServiceUrl = service_url,
                ConnectionType = ConnectionTypeNames.Parse(connection_settings[CONNECTION_TYPE].Value),
                CompanyRegion = CompanyRegionNames.Parse(connection_settings[COMPANY_REGION].Value),
                AuthenticationType = AuthenticationTypeNames.Parse(connection_settings[AUTHENTICATION_TYPE].Value)
            };

            // An authentication type matching neither case leaves all credentials unset;
            // CreateAuthenticationHandler later rejects it.
            switch (connection_options.AuthenticationType)
            {
                // Get Login Credentials
                case AuthenticationTypes.Login:
                    // This check runs before any credentials are read, so the combination fails
                    // even when the user fields are filled in.
                    if (connection_options.ConnectionType == ConnectionTypes.DataModel)
                    {
                        throw new NotSupportedException("Basic login is not supported when using Data Model connection");
                    }

                    // The user id is passed through placeholder substitution first, so the setting
                    // may hold placeholders rather than a literal value.
                    connection_options.UserId = context.ReplacePlaceholders(connection_settings[USER_ID].Value);
                    // Unlike the user id, the password substitution also resolves secure
                    // placeholders.
                    connection_options.Password = context.ReplacePlaceholders(connection_settings[PASSWORD].Value,
                        new ReplacePlaceholderOptions { IncludeSecurePlaceholders = true });
                    break;
                // Get OAuth Credentials
                case AuthenticationTypes.OAuth:
                    // OAuth client credentials are taken verbatim, with no placeholder
                    // substitution.
                    connection_options.ClientId = connection_settings[CLIENT_ID].Value;
                    connection_options.ClientSecret = connection_settings[CLIENT_SECRET].Value;
                    break;
            }

            // The returned options are built fresh on each call; nothing is cached between calls.
            return connection_options;
        }

        /// <summary>
        /// Wraps the substituted Login credentials for basic authentication.
        /// </summary>
        private static BasicAuthenticationHandler CreateBaseAuthenticationHandler(ConnectionOptions connection_options)
        {
            return new BasicAuthenticationHandler
            {
                Username = connection_options.UserId,
                Password = connection_options.Password
            };
        }

        /// <summary>
        /// Builds OAuth options from the connection options, then has the host-provided handler
        /// factory create the token handler that this wrapper adapts.
        /// </summary>
        private static OAuthAuthenticationHandler CreateOAuthAuthenticationHandler(IContext context, ConnectionOptions connection_options)
        {
            var options = GetAuthenticationOptionsCore(connection_options);

            // The factory is resolved from the context's services on each call.
            var factory = context.GetService<IOAuth2AuthenticationHandlerFactory>();
            return new OAuthAuthenticationHandler(factory.Create(options));
        }

        /// <summary>
        /// Selects the handler type from the parsed authentication type; this is where an
        /// unrecognised type finally fails, with its value in the message.
        /// </summary>
        private AuthenticationHandler CreateAuthenticationHandler(IContext context, ConnectionOptions connection_options)
        {
            // Only Login and OAuth produce a handler; any other value throws, which the
            // client-creation methods report as a failed result.
            return connection_options.AuthenticationType switch
            {
                AuthenticationTypes.Login =>
                    CreateBaseAuthenticationHandler(connection_options),
                AuthenticationTypes.OAuth =>
                    CreateOAuthAuthenticationHandler(context, connection_options),
                _ =>
                    throw new Exception($"Authentication Type '{connection_options.AuthenticationType}' is not valid")
            };
        }

        /// <summary>
        /// Produces OAuth options only for the OAuth type; the connection test,
        /// GetAuthenticationOptions and the OAuth handler all depend on this one definition.
        /// </summary>
        private static OAuth2AuthenticationOptions GetAuthenticationOptionsCore(ConnectionOptions connection_options)
        {
            if (connection_options.AuthenticationType == AuthenticationTypes.OAuth)
            {

                // Uses the password grant, with the client id and secret sent by basic
                // authentication to a token endpoint resolved against the normalised service URL.
                return new OAuth2AuthenticationOptions
                {
                    GrantType = OAuth2GrantTypes.Password,
                    TokenEndpointUri = new Uri(connection_options.ServiceUrl, "oauth2/access_token"),
                    ClientAuthenticationMethod = ClientAuthenticationMethods.BasicAuthentication,
                    ClientId = connection_options.ClientId,
                    ClientSecret = connection_options.ClientSecret
                };
            }

            // Login connections have no OAuth configuration, so callers receive null.
            return null;
        }

        #endregion Connector Internals
    }
}
