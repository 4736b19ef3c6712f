/*
 * Connects the host's connector framework to MYOB AccountRight by registering lookup, search and
 * upload action providers, declaring the connection settings, and building an authenticated API
 * client from those settings. Settings are read into ConnectionOptions, and the service URL
 * decides between the cloud and on-premise paths. The cloud path needs an OAuth access token, and
 * InteractiveAuthorisationParameters tells the host how to obtain one. GetOrCreateClient then
 * finds the configured company file and wraps it with the username and password in an ApiClient,
 * which CheckUserAuth tests by requesting the current user.
 */
using System;
using MYOB.AccountRight.SDK;
using System.Net;
using PriraTor.Connectors.MyobAccountRight.Authentication;
using PriraTor.Connectors.MyobAccountRight.Library;
using PriraTor.Connectors.MyobAccountRight.Library.Extensions;
using PriraTor.Connectors.MyobAccountRight.Service.Actions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using IntegrationGrantTypes = PriraTor.Integrations.Authentication.OAuth2.OAuth2GrantTypes;

namespace PriraTor.Connectors.MyobAccountRight.Service
{
    /// <summary>
    /// Entry point the host uses to discover actions and settings, and the source of ApiClient
    /// instances for the registered providers, each of which receives this connector.
    /// </summary>
    public class Connector : IConnector
    {
        /// <summary>
        /// Setting keys shared by SettingDefinitions, which declares them, and
        /// LoadConnectionOptions, which reads them back; changing a value here changes which stored
        /// setting is found.
        /// </summary>
        private const string SERVICE_URL = "ServiceURL";

        private const string USERNAME = "Username";

        private const string PASSWORD = "Password";

        private const string COMPANY_FILE = "CompanyFile";

        private const string DEVELOPER_KEY = "DeveloperKey";

        private const string DEVELOPER_SECRET = "DeveloperSecret";

        private const string REDIRECT_URI = "RedirectUri";

        /// <summary>
        /// The stored key is "AuthorisationType" even though the constant and the label call it a
        /// grant type.
        /// </summary>
        private const string GRANT_TYPE = "AuthorisationType";

        /// <summary>
        /// Registers thirteen entity names for both ILookup and ISearch, and four
        /// ILookup-independent IUpload actions; the upload names do not all match the lookup names,
        /// for example "SalesInvoice" versus "SaleInvoice".
        /// </summary>
        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            // Registration passes a factory lambda, so a provider is built only when the registry
            // invokes it, and every instance it creates shares this connector.
            actions.RegisterType<ILookup, AccountLookupProvider>(() => new AccountLookupProvider(this),
                new ActionDescription("Account", "Lookup Accounts", "Lookup accounts."));

            actions.RegisterType<ILookup, ActivityLookupProvider>(() => new ActivityLookupProvider(this),
                new ActionDescription("Activity", "Lookup Activities", "Lookup activities."));

            actions.RegisterType<ILookup, CategoryLookupProvider>(() => new CategoryLookupProvider(this),
                new ActionDescription("Category", "Lookup Categories", "Lookup categories."));

            actions.RegisterType<ILookup, CustomerLookupProvider>(() => new CustomerLookupProvider(this),
                new ActionDescription("Customer", "Lookup Customers", "Lookup customers."));

            actions.RegisterType<ILookup, EmployeeLookupProvider>(() => new EmployeeLookupProvider(this),
                new ActionDescription("Employee", "Lookup Employees", "Lookup employees."));

            actions.RegisterType<ILookup, InventoryItemLookupProvider>(() => new InventoryItemLookupProvider(this),
                new ActionDescription("InventoryItem", "Lookup Inventory Items", "Lookup inventory items."));

            actions.RegisterType<ILookup, JobLookupProvider>(() => new JobLookupProvider(this),
                new ActionDescription("Job", "Lookup Jobs", "Lookup jobs."));

            actions.RegisterType<ILookup, PurchaseBillLookupProvider>(() => new PurchaseBillLookupProvider(this),
                new ActionDescription("PurchaseBill", "Lookup Purchase Bills", "Lookup purchase bills."));

            actions.RegisterType<ILookup, PurchaseOrderLookupProvider>(() => new PurchaseOrderLookupProvider(this),
                new ActionDescription("PurchaseOrder", "Lookup purchase orders", "Lookup purchase orders."));

            actions.RegisterType<ILookup, SaleInvoiceLookupProvider>(() => new SaleInvoiceLookupProvider(this),
                new ActionDescription("SaleInvoice", "Lookup Sale Invoices", "Lookup sale invoices."));

            actions.RegisterType<ILookup, SaleOrderLookupProvider>(() => new SaleOrderLookupProvider(this),
                new ActionDescription("SaleOrder", "Lookup Sale Orders", "Lookup sale orders."));

            actions.RegisterType<ILookup, SupplierLookupProvider>(() => new SupplierLookupProvider(this),
                new ActionDescription("Supplier", "Lookup Suppliers", "Lookup suppliers."));

            actions.RegisterType<ILookup, TaxCodeLookupProvider>(() => new TaxCodeLookupProvider(this),
                new ActionDescription("TaxCode", "Lookup Tax Codes", "Lookup tax Codes."));

            actions.RegisterType<ISearch, AccountSearchProvider>(() => new AccountSearchProvider(this),
                new ActionDescription("Account", "Search for Accounts", "Search for accounts"));

            actions.RegisterType<ISearch, ActivitySearchProvider>(() => new ActivitySearchProvider(this),
                new ActionDescription("Activity", "Search for Activities", "Search for activities"));

            actions.RegisterType<ISearch, CategorySearchProvider>(() => new CategorySearchProvider(this),
                new ActionDescription("Category", "Search for Categories", "Search for categories"));

            actions.RegisterType<ISearch, CustomerSearchProvider>(() => new CustomerSearchProvider(this),
                new ActionDescription("Customer", "Search for Customers", "Search for customers"));

            actions.RegisterType<ISearch, EmployeeSearchProvider>(() => new EmployeeSearchProvider(this),
                new ActionDescription("Employee", "Search for Employees", "Search for employees"));

            actions.RegisterType<ISearch, InventoryItemSearchProvider>(() => new InventoryItemSearchProvider(this),
                new ActionDescription("InventoryItem", "Search for Inventory Items", "Search for inventory items"));

            actions.RegisterType<ISearch, JobSearchProvider>(() => new JobSearchProvider(this),
                new ActionDescription("Job", "Search for Jobs", "Search for jobs"));

            actions.RegisterType<ISearch, PurchaseBillSearchProvider>(() => new PurchaseBillSearchProvider(this),
                new ActionDescription("PurchaseBill", "Search for Purchase Bills", "Search for purchase bills"));

            actions.RegisterType<ISearch, PurchaseOrderSearchProvider>(() => new PurchaseOrderSearchProvider(this),
                new ActionDescription("PurchaseOrder", "Search for Purchase Orders", "Search for purchase orders"));

            actions.RegisterType<ISearch, SaleInvoiceSearchProvider>(() => new SaleInvoiceSearchProvider(this),
                new ActionDescription("SaleInvoice", "Search for Sale Invoices", "Search for sale invoices"));

            actions.RegisterType<ISearch, SaleOrderSearchProvider>(() => new SaleOrderSearchProvider(this),
                new ActionDescription("SaleOrder", "Search for Sale Orders", "Search for sale orders"));

            actions.RegisterType<ISearch, SupplierSearchProvider>(() => new SupplierSearchProvider(this),
                new ActionDescription("Supplier", "Search for Suppliers", "Search for suppliers"));

            actions.RegisterType<ISearch, TaxCodeSearchProvider>(() => new TaxCodeSearchProvider(this),
                new ActionDescription("TaxCode", "Search for Tax Codes", "Search for tax codes"));

            actions.RegisterType<IUpload, PurchaseBillUploadProvider>(() => new PurchaseBillUploadProvider(this),
                new ActionDescription("PurchaseBill", "Upload Purchase Bill", "Upload a purchase bill."));

            actions.RegisterType<IUpload, ReceiveMoneyUploadProvider>(() => new ReceiveMoneyUploadProvider(this),
                new ActionDescription("ReceiveMoney", "Receive Money", "Insert a receive money transaction."));

            actions.RegisterType<IUpload, SalesInvoiceUploadProvider>(() => new SalesInvoiceUploadProvider(this),
                new ActionDescription("SalesInvoice", "Upload Sales Invoice", "Upload a sales invoice."));

            actions.RegisterType<IUpload, SpendMoneyUploadProvider>(() => new SpendMoneyUploadProvider(this),
                new ActionDescription("SpendMoney", "Spend Money", "Insert a spend money transaction."));
        }

        /// <summary>
        /// Declares the eight connection settings with their labels, help text and defaults, and
        /// always returns true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings connection_settings)
        {
            connection_settings.AddTextSetting(SERVICE_URL, "Service URL", "Enter the MYOB AccountRight service URL (Cloud connectivity is not supported)", TextBoxValidations.None, "https://api.myob.com/accountright");
            connection_settings.AddTextSetting(USERNAME, USERNAME, "Enter the username to use for this connection", TextBoxValidations.None, "");
            connection_settings.AddPasswordSetting(PASSWORD, PASSWORD, "Enter the password to use for this connection", "");
            connection_settings.AddTextSetting(COMPANY_FILE, "Company File", "Enter the name of the MYOB Company File to be for this connection", TextBoxValidations.None, "");
            connection_settings.AddTextSetting(DEVELOPER_KEY, "Developer Key", "Enter the developer key for accessing the MYOB API", TextBoxValidations.None, "");
            connection_settings.AddPasswordSetting(DEVELOPER_SECRET, "Developer Secret", "Enter the developer secret for accessing the MYOB API", "");
            connection_settings.AddTextSetting(REDIRECT_URI, "Redirect Uri", "The OAuth Redirect Uri", TextBoxValidations.None, "");
            // The "Implicit" default must be one of GrantTypeNames.All, because
            // LoadConnectionOptions passes the stored value to GrantTypeNames.Parse.
            connection_settings.AddListSetting(GRANT_TYPE, "Grant Type", "The OAuth authorisation type to use", "Implicit", GrantTypeNames.All);

            return true;
        }

        /// <summary>
        /// Reads every setting by key, and derives IsCloudServer from the same service URL that is
        /// stored in ServiceUrl. This is the only place GrantType text is parsed, so any exception
        /// from an indexer or from Parse comes out of here.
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
                RedirectUri = connection_settings[REDIRECT_URI].Value,
                GrantType = GrantTypeNames.Parse(connection_settings[GRANT_TYPE].Value),
            };
        }

        /// <summary>
        /// Builds a new session and client on every call, with no caching. Client is non-null only
        /// when Ok is returned. On failure, error_message holds a user-facing text, and
        /// requires_interactive_authorisation is true only for a cloud server that lacks a token or
        /// was refused. LoadConnectionOptions runs before the try, so its exceptions reach the
        /// caller rather than being mapped to a status.
        /// </summary>
        internal StatusCodes GetOrCreateClient(ILogger logger, ISettings connection_settings,
            ClientAuthorisation client_authorisation, out ApiClient client,
            out bool requires_interactive_authorisation, out string error_message)
        {
            client = null;
            error_message = null;

            var connetion_options = LoadConnectionOptions(connection_settings);

            try
            {
                // A missing company file is treated as a configuration error, not an authorisation
                // one, so no OAuth prompt is requested.
                if (string.IsNullOrEmpty(connetion_options.CompanyFile))
                {
                    error_message = "A company file name is required";
                    requires_interactive_authorisation = false;
                    return StatusCodes.InternalServerError;
                }

                // A malformed id after "||" makes Guid.Parse throw here; that lands in the outer
                // catch and returns InternalServerError with a "Login Ex:" message.
                var company_selector = ParseCompanyFile(logger, connetion_options.CompanyFile);

                try
                {
                    ApiSession session;
                    if (connetion_options.IsCloudServer)
                    {
                        // The cloud path proceeds only when the host has completed interactive
                        // authorisation and supplied a non-empty access token. Otherwise it
                        // returns Unauthorized and flags interactive authorisation so the host can
                        // run the OAuth flow.
                        if (client_authorisation.Type != InteractiveAuthorisationTypes.Interactive || string.IsNullOrEmpty(client_authorisation.OAuth?.AccessToken))
                        {
                            error_message = "A valid OAuth access token is required";
                            requires_interactive_authorisation = true;
                            return StatusCodes.Unauthorized;
                        }
                        
                        logger.LogInformation("Creating Cloud API Service: ClientId=" + connetion_options.DeveloperKey);

                        // Passes the host-supplied authorisation to the session through an
                        // authentication handler; this is the only place a token enters the
                        // session.
                        var client_authorisation_authentication_handler =
                            new ClientAuthorisationAuthenticationHandler(client_authorisation);

                        session = new ApiSession(logger, connetion_options, new SessionData(),
                            client_authorisation_authentication_handler);
                    }
                    else
                    {
                        logger.LogInformation("Creating On-Premise API Service: ApiBaseUrl=" + connetion_options.ServiceUrl);
                        // On-premise sessions get a null handler, leaving the company file
                        // credentials below as the only authentication.
                        session = new ApiSession(logger, connetion_options, new SessionData(), null);
                    }

                    // Locates the company file through the session using the parsed selector; a
                    // rejected or failed request surfaces as ApiCommunicationException and is
                    // handled by the catch clauses below.
                    var company_file = session.GetCompanyFile(company_selector);
                    logger.LogInformation("Creating AccountRight API Client");
                    // Username and password are used as company file credentials on both the cloud
                    // and on-premise paths.
                    var credentials = new CompanyFileCredentials(connetion_options.Username, connetion_options.Password);

                    client = new ApiClient(logger, session, company_file, credentials);

                    requires_interactive_authorisation = false;
                    return StatusCodes.Ok;
                }
                catch (ApiCommunicationException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized)
                {
                    ex.Log(logger, LogLevel.Warning);
                    error_message = ex.FormatUserErrorMessage();
                    requires_interactive_authorisation = connetion_options.IsCloudServer;
                    return StatusCodes.Unauthorized;
                }
                catch (ApiCommunicationException ex)
                {
                    ex.Log(logger, LogLevel.Warning);
                    error_message = ex.FormatUserErrorMessage();
                    requires_interactive_authorisation = false;
                    return StatusCodes.InternalServerError;
                }
            }
            catch (Exception ex)
            {
                logger.LogWarning(ex, ex.ToString());
                error_message = $"Login Ex: {ex.Message}";
                requires_interactive_authorisation = false;
                return StatusCodes.InternalServerError;
            }
        }

        /// <summary>
        /// Splits the company file setting on the first "||" only. "Sales||&lt;guid&gt;" gives Name
        /// "Sales" with Id parsed from the rest. "Sales" gives Name "Sales" with Id left unset.
        /// "A||B||C" gives Name "A" and tries to parse "B||C" as a Guid, which throws. "||x" gives
        /// an empty Name.
        /// </summary>
        private static CompanySelector ParseCompanyFile(ILogger logger, string company_file)
        {
            var company_file_parts = company_file.Split(new string[] { "||" }, 2, StringSplitOptions.None);

            var selctor = new CompanySelector
            {
                Name = company_file_parts[0]
            };

            if (company_file_parts.Length == 2)
            {
                logger.LogInformation("Parsing company file id: " + company_file_parts[1]);
                selctor.Id = Guid.Parse(company_file_parts[1]);
            }

            return selctor;
        }

        /// <summary>
        /// Always reports healthy without contacting MYOB.
        /// </summary>
        public bool Heartbeat(IBasicContext context)
        {
            return true;
        }

        /// <summary>
        /// Describes to the host whether interactive OAuth is needed: cloud servers get full OAuth2
        /// parameters, and on-premise servers get None. It always returns true unless
        /// ConvertGrantType throws.
        /// </summary>
        public bool InteractiveAuthorisationParameters(IContext context,
            ISettings connection_settings,
            InteractiveAuthorisationParameters authorisation_parameters)
        {
            var options = LoadConnectionOptions(connection_settings);

            if (options.IsCloudServer)
            {
                authorisation_parameters.Type = InteractiveAuthorisationTypes.Interactive;
                // The developer key and secret act as the OAuth client id and secret, while the
                // endpoints and scope are fixed AccountRight constants. ConvertGrantType throws
                // NotSupportedException for any grant type other than authorization code or
                // implicit, and nothing here catches it.
                authorisation_parameters.OAuth2 = new OAuth2AuthorisationParameters
                {
                    GrantType = ConvertGrantType(options.GrantType),
                    AuthorizationEndpointUri = new Uri(AccountRightConstants.AUTHORISATION_ENDPOINT),
                    TokenEndpointUri = new Uri(AccountRightConstants.TOKEN_ENDPOINT),
                    RedirectUri = options.RedirectUri,
                    ClientId = options.DeveloperKey,
                    ClientSecret = options.DeveloperSecret,
                    Scope = AccountRightConstants.SCOPE
                };
            }
            else
            {
                authorisation_parameters.Type = InteractiveAuthorisationTypes.None;
            }

            return true;
        }

        /// <summary>
        /// Maps the integration library's grant type enum onto the connector SDK's enum of the same
        /// member names; only two members are mapped.
        /// </summary>
        private static OAuth2GrantTypes ConvertGrantType(IntegrationGrantTypes grant_type) =>
            grant_type switch
            {
                IntegrationGrantTypes.AuthorizationCode => OAuth2GrantTypes.AuthorizationCode,
                IntegrationGrantTypes.Implicit => OAuth2GrantTypes.Implicit,
                _ => throw new NotSupportedException($"OAuth grant type '{grant_type}' is not supported")
            };


        /// <summary>
        /// Validates the configuration end to end. A non-Ok status from GetOrCreateClient is
        /// returned with its error message unchanged; otherwise one authenticated request is made,
        /// and its outcome decides the result.
        /// </summary>
        public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation)
        {
            try
            {
                var status = GetOrCreateClient(context.Logger, connection_settings, client_authorisation, out ApiClient client, out bool requires_auth, out string error_message);

                if (status != StatusCodes.Ok)
                    return new ActionResult(status, error_message);

                try
                {
                    // The returned user is not used; only whether the call throws matters.
                    client.GetCurrentUser();
                    return new ActionResult(StatusCodes.Ok);
                }
                catch (ApiCommunicationException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized)
                {
                    ex.Log(context.Logger, LogLevel.Warning);
                    requires_auth = client.ApiSession.IsCloudServer;
                    return new ActionResult(StatusCodes.Unauthorized, ex.FormatUserErrorMessage());
                }
                catch (ApiCommunicationException ex)
                {
                    ex.Log(context.Logger, LogLevel.Warning);
                    return new ActionResult(StatusCodes.InternalServerError, ex.FormatUserErrorMessage());
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, $"{ex}");
                return new ActionResult(StatusCodes.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Adds nothing to the service collection and always succeeds; the providers are created
        /// through the factories in RegisterActions, not through dependency injection.
        /// </summary>
        public bool Load(IBasicContext context, IServiceCollection service_collection)
        {
            return true;
        }

        public bool Unload(IBasicContext context)
        {
            return true;
        }

        /// <summary>
        /// Fixed identifier and display text reported to the host for this connector.
        /// </summary>
        public string Id { get; } = "MYOB.AccountRight";

        public string DisplayName { get; } = "MYOB AccountRight";

        public string Description { get; } = "PriraTor Connector for MYOB AccountRight";

    }
}
