/*
 * Connects the host to an accounts payable web API by declaring the connection settings,
 * registering the search, lookup, validation, upload and table-query actions, and building
 * authenticated API clients on demand. Every registered action receives this connector as its
 * client factory, so each client request goes through ReadConnectionSettings, the authentication
 * handler factory and AuthorityClientFactory. The same settings reading also feeds
 * GetAuthenticationOptions and TestConnection, so the connection is described in one place. The
 * handler factory field is the only mutable state; Unload clears it, so clients can only be built
 * between Load and Unload.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.AuthorityAltitude.Actions;
using PriraTor.Connectors.AuthorityAltitude.Actions.NameAddress;
using PriraTor.Connectors.AuthorityAltitude.Authentication;
using PriraTor.Connectors.AuthorityAltitude.Client.Authentication;
using PriraTor.Connectors.AuthorityAltitude.Extensions;
using PriraTor.Connectors.AuthorityAltitude.UI.WPF.SimpleSearch;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Integrations.Authentication.OAuth2;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Ixlevan.AuthorityAltitude.WebApi;
using Ixlevan.AuthorityAltitude.WebApi.AccountsPayable;
using System.Linq;
using WebApi = Ixlevan.AuthorityAltitude.WebApi;

// ReSharper disable All

namespace PriraTor.Connectors.AuthorityAltitude.Client
{
    /// <summary>
    /// Acts as connector, authentication feature, connection tester and client factory at once, so
    /// the host and every action share one set of setting keys and one way of building clients.
    /// </summary>
    public class Connector : IConnector, Integrations.Authentication.IAuthenticationFeature, IConnectionTestFeature, IClientFactory
    {
        /// <summary>
        /// Makes authentication handlers for each new client; Unload sets it to null, and after
        /// that CreateApiClient fails inside its try block and reports failure.
        /// </summary>
        private AuthenticationHandlerFactory _authenticationHandlerFactory = new AuthenticationHandlerFactory();
        /// <summary>
        /// These keys are used both to declare the settings and to read them back, so renaming one
        /// breaks reading settings that were already stored under the old key.
        /// </summary>
        private const string API_BASE_URL = "ApiBaseUrl";
        private const string CLIENT_ID = "ClientId";
        private const string CLIENT_SECRET = "ClientSecret";
        private const string USERNAME = "Username";
        private const string PASSWORD = "Password";

        public string Id { get; } = "Ixlevan.Authority.Altitude";
        public string DisplayName { get; } = "Ixlevan Authority Altitude";
        public string Description { get; } = "Provides accounts payable functionality for Ixlevan Authority Altitude";
        /// <summary>
        /// The documentation path depends on the assembly's major and minor version numbers, so it
        /// changes when the assembly version changes. Version is static, so it is already set when
        /// this instance initializer runs.
        /// </summary>
        public string DocumentationPath { get; } = $"https://docs.scanvendor.example/desktop-server/{Version.Major}.{Version.Minor}/authority-altitude";
        private static Version Version { get; } = typeof(Connector).Assembly.GetName().Version;

        /// <summary>
        /// The order of the calls sets the order in which the settings are declared; the two
        /// secrets use password settings. Always returns true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings connection_settings)
        {
            connection_settings.AddTextSetting(API_BASE_URL, "API Base URL", "The Ixlevan Altitude API base URL. For example, \"https://customer.hosted.example/main/\"");
            connection_settings.AddTextSetting(CLIENT_ID, "Client ID", "The Client ID to use for authorisation");
            connection_settings.AddPasswordSetting(CLIENT_SECRET, "Client Secret", "The Client Secret to use for authorisation");
            // The username and password settings use their keys as display names.
            connection_settings.AddTextSetting(USERNAME, USERNAME, "The login username.");
            connection_settings.AddPasswordSetting(PASSWORD, PASSWORD, "The login password.");
            return true;
        }

        public ActionResult Heartbeat(IBasicContext context) => ActionResult.Ok;

        public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
        {
            // Registers the shared UI services the search actions need; the connector adds no
            // other services.
            service_collection.AddSharedUI();
            return ActionResult.Ok;
        }

        /// <summary>
        /// Each registration supplies a factory lambda, so every request for an action builds a new
        /// instance with a new search handler and this connector as its client source.
        /// </summary>
        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            // Search actions pair an API data type with a view model; the handler type chosen here
            // must match the data type in the generic arguments.
            actions.RegisterType<IAsyncKfiBrowse, Search<WebApi.AccountsPayable.AvailablePurchaseOrderTotalsData, SearchPurchaseOrderViewModel>>(
                () => new Search<WebApi.AccountsPayable.AvailablePurchaseOrderTotalsData, SearchPurchaseOrderViewModel>(
                    this,
                    new AvailablePurchaseOrderSearchHandler()),
                new Sdk.ActionDescription("SearchAvailablePurchaseOrders", "Search Available Purchase Orders"));

            actions.RegisterType<IAsyncKfiBrowse, Search<WebApi.AccountsPayable.AvailablePurchaseOrderData, SearchPurchaseOrderLineViewModel>>(
                () => new Search<WebApi.AccountsPayable.AvailablePurchaseOrderData, SearchPurchaseOrderLineViewModel>(
                    this,
                    new AvailablePurchaseOrderLineSearchHandler()),
                new Sdk.ActionDescription("SearchAvailablePurchaseOrderLines", "Search Available Purchase Order Lines"));

            actions.RegisterType<IAsyncKfiBrowse, Search<CreditorCategorySiteData, SearchCreditorViewModel>>(
                () => new Search<CreditorCategorySiteData, SearchCreditorViewModel>(
                    this,
                    new CreditorSearchHandler()),
                new Sdk.ActionDescription("SearchCreditors", "Search Creditors"));

            actions.RegisterType<IAsyncKfiBrowse, Search<WebApi.AccountsPayable.GstCodeData, SearchGstCodeViewModel>>(
                () => new Search<WebApi.AccountsPayable.GstCodeData, SearchGstCodeViewModel>(
                    this,
                    new GstCodeSearchHandler()),
                new Sdk.ActionDescription("SearchGstCodes", "Search GST Codes"));

            actions.RegisterType<IAsyncKfiBrowse, Search<WebApi.AccountsPayable.HeldInvoiceStatusCodeData, SearchHeldStatusCodeViewModel>>(
                () => new Search<WebApi.AccountsPayable.HeldInvoiceStatusCodeData, SearchHeldStatusCodeViewModel>(
                    this,
                    new HeldStatusCodeSearchHandler()),
                new Sdk.ActionDescription("SearchHeldStatusCodes", "Search Held Status Codes"));

            actions.RegisterType<IAsyncKfiBrowse, Search<WebApi.AccountsPayable.InvoiceData, SearchInvoiceViewModel>>(
                () => new Search<WebApi.AccountsPayable.InvoiceData, SearchInvoiceViewModel>(
                    this,
                    new InvoiceSearchHandler()),
                new Sdk.ActionDescription("SearchInvoices", "Search Invoices"));

            actions.RegisterType<IAsyncKfiBrowse, Search<WebApi.AccountsPayable.AccountsPayableMemotypesData, SearchMemoTypesViewModel>>(
                () => new Search<WebApi.AccountsPayable.AccountsPayableMemotypesData, SearchMemoTypesViewModel>(
                    this,
                    new MemoTypeSearchHandler()),
                new Sdk.ActionDescription("SearchMemoTypes", "Search Memo Types"));

            actions.RegisterType<IAsyncKfiBrowse, Search<WebApi.AccountsPayable.RequisitionerData, SearchRequisitionerViewModel>>(
                () => new Search<WebApi.AccountsPayable.RequisitionerData, SearchRequisitionerViewModel>(
                    this,
                    new RequisitionerSearchHandler()),
                new Sdk.ActionDescription("SearchRequisitioners", "Search Requisitioners"));

            // The lookup and browse actions take only the connector and build their own queries.
            actions.RegisterType<IAsyncKfiBrowse, ModuleParametersLookup>(
                () => new ModuleParametersLookup(this),
                new Sdk.ActionDescription("LookupModuleParameters", "Lookup Module Parameters", "Lookup Accounts Payable OCR Module Parameters"));

            actions.RegisterType<IAsyncKfiBrowse, LookupModuleEntityData>(
                () => new LookupModuleEntityData(this),
                new Sdk.ActionDescription("LookupModuleEntityData", "Lookup Module Entity Data (PREVIEW)", "Lookup module entity's data."));

            actions.RegisterType<IAsyncKfiBrowse, BrowseNameRegisterLinks>(
                () => new BrowseNameRegisterLinks(this),
                new Sdk.ActionDescription("BrowseNameRegisterLinks", "Choose Name Register Links (PREVIEW)", "Choose Name Register links for QuabeVex Content Manager."));
            
            actions.RegisterType<IAsyncKfiBrowse, BrowseRecordLinks>(
                () => new BrowseRecordLinks(this),
                new Sdk.ActionDescription("BrowseModuleEntityLinks", "Choose Module Links (PREVIEW)", "Choose module links for QuabeVex Content Manager."));

            // Validations reuse the search handler types above, so a change to a handler's
            // matching logic affects search and validation together. Memo types are registered as
            // a search but have no validation.
            actions.RegisterType<IValidation, Validation<WebApi.AccountsPayable.AvailablePurchaseOrderTotalsData>>(
                () => new Validation<WebApi.AccountsPayable.AvailablePurchaseOrderTotalsData>(
                    this,
                    new AvailablePurchaseOrderSearchHandler()),
                new Sdk.ActionDescription("ValidateAvailablePurchaseOrder", "Validate Available Purchase Order"));

            actions.RegisterType<IValidation, Validation<WebApi.AccountsPayable.AvailablePurchaseOrderData>>(
                () => new Validation<WebApi.AccountsPayable.AvailablePurchaseOrderData>(
                    this,
                    new AvailablePurchaseOrderLineSearchHandler()),
                new Sdk.ActionDescription("ValidateAvailablePurchaseOrderLine", "Validate Available Purchase Order Line"));

            actions.RegisterType<IValidation, Validation<CreditorCategorySiteData>>(
                () => new Validation<CreditorCategorySiteData>(
                    this,
                    new CreditorSearchHandler()),
                new Sdk.ActionDescription("ValidateCreditor", "Validate Creditor"));

            actions.RegisterType<IValidation, Validation<WebApi.AccountsPayable.GstCodeData>>(
                () => new Validation<WebApi.AccountsPayable.GstCodeData>(
                    this,
                    new GstCodeSearchHandler()),
                new Sdk.ActionDescription("ValidateGstCode", "Validate GST Code"));

            actions.RegisterType<IValidation, Validation<WebApi.AccountsPayable.HeldInvoiceStatusCodeData>>(
                () => new Validation<WebApi.AccountsPayable.HeldInvoiceStatusCodeData>(
                    this,
                    new HeldStatusCodeSearchHandler()),
                new Sdk.ActionDescription("ValidateHeldStatusCode", "Validate Held Status Code"));

            actions.RegisterType<IValidation, Validation<WebApi.AccountsPayable.InvoiceData>>(
                () => new Validation<WebApi.AccountsPayable.InvoiceData>(
                    this,
                    new InvoiceSearchHandler()),
                new Sdk.ActionDescription("ValidateInvoice", "Validate Invoice"));

            actions.RegisterType<IValidation, Validation<WebApi.AccountsPayable.RequisitionerData>>(
                () => new Validation<WebApi.AccountsPayable.RequisitionerData>(
                    this,
                    new RequisitionerSearchHandler()),
                new Sdk.ActionDescription("ValidateRequisitioner", "Validate Requisitioner"));

            // Uploads a purchase invoice and an optional attachment through a client built by this
            // connector.
            actions.RegisterType<IAsyncUploadDocument, PurchaseInvoiceUpload>(
                () => new PurchaseInvoiceUpload(this),
                new Sdk.ActionDescription("PurchaseInvoice", "Purchase Invoice", "Upload purchase invoice and optional attachment"));

            actions.RegisterType<ITableQuery, PurchaseOrderLinesTableQuery>(
                () => new PurchaseOrderLinesTableQuery(this),
                new Sdk.ActionDescription("PurchaseOrderLines", "Purchase Order Lines", "Query purchase order lines for a creditor and/or order ids"));
        }

        /// <summary>
        /// After this runs, any later client creation fails and is reported as an error, not
        /// thrown.
        /// </summary>
        public ActionResult Unload(IBasicContext context)
        {
            _authenticationHandlerFactory = null;

            return ActionResult.Ok;
        }

        /// <summary>
        /// Builds the client configuration for the OAuth password grant from the stored settings.
        /// Nothing is cached, so each client sees the current setting values.
        /// </summary>
        private ClientConfiguration ReadConnectionSettings(IContext context, ISettings connection_settings)
        {
            var configuration = new ClientConfiguration
            {
                ApiBaseUrl = connection_settings[API_BASE_URL].ValueAsUri()
            };
            configuration.AuthenticationOptions = new OAuthAuthenticationOptions
            {
                GrantType = OAuth2GrantTypes.Password,
                ClientId = connection_settings[CLIENT_ID].Value,
                ClientSecret = connection_settings[CLIENT_SECRET].Value,
                Username = context.ReplacePlaceholders(connection_settings[USERNAME].Value),
                Password = context.ReplacePlaceholders(connection_settings[PASSWORD].Value,
                    new ReplacePlaceholderOptions
                    {
                        IncludeSecurePlaceholders = true
                    }),
                TokenEndpoint = new Uri(configuration.ApiBaseUrl.GetLeftPart(UriPartial.Authority) + "/idsrv/core/connect/token"),
                OAuthScopes = ["openid", "authority_client"]
            };
            return configuration;
        }

        /// <summary>
        /// Explicit interface version used by the actions: unpacks the tuple, sets the out client
        /// even on failure (then it is default), and shows the error text to the user.
        /// </summary>
        bool IClientFactory.CreateApiClient<TClient>(IContext context, ISettings connection_settings, out TClient api_client)
        {
            var result = CreateApiClient<TClient>(context, connection_settings);
            var operation_successful = result.Item1;
            var error_message = result.Item2;

            api_client = result.Item3;

            if (!operation_successful)
            {
                // The message is the full exception text from the tuple overload, stack trace
                // included.
                context.LogUserErrorMessage(error_message);
            }

            return operation_successful;
        }

        /// <summary>
        /// Returns success, error text and client as one tuple, so TestConnection can show the
        /// error to the user without logging it as a user error.
        /// </summary>
        internal (bool, string, TClient) CreateApiClient<TClient>(IContext context,
            ISettings connection_settings) where TClient : HttpClientBase
        {
            // Any failure while reading settings, creating the handler or building the client is
            // caught here, so callers get false rather than an exception.
            try
            {
                var configuration = ReadConnectionSettings(context, connection_settings);
                // A new authentication handler is made for each client, so clients do not share
                // token state through this code.
                var authentication_handler = _authenticationHandlerFactory.Create(context, configuration.AuthenticationOptions);
                var client_factory = new AuthorityClientFactory(context.Logger, configuration.ApiBaseUrl, authentication_handler);

                context.Logger.LogInformation("Creating " + typeof(TClient).Name);
                var client = client_factory.Create<TClient>();
                return (true, string.Empty, client);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                // On failure the error text is the full exception string, and the client is null
                // for the reference types the constraint allows.
                return (false, ex.ToString(), default(TClient));
            }
        }

        /// <summary>
        /// Maps the same options the clients use to the shared OAuth2 type, so the host's
        /// authentication feature and the API clients use the same endpoint and credentials.
        /// </summary>
        public OAuth2AuthenticationOptions GetAuthenticationOptions(IContext context, ISettings connection_settings)
        {
            var oAuthOptions = ReadConnectionSettings(context, connection_settings).AuthenticationOptions;
            return OAuthAuthenticationOptionsMapper.Map(oAuthOptions);
        }

        /// <summary>
        /// Checks the settings by building an accounts payable client and making one real API call;
        /// it returns success with an empty message or failure with a reason.
        /// </summary>
        public async Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
        {
            try
            {
                var result = CreateApiClient<AccountsPayableOcrClient>(context, connection_settings);
                var operation_successful = result.Item1;
                var error_message = result.Item2;

                if (!operation_successful)
                {
                    // Client creation already logged a warning; here the error text only goes back
                    // to the caller.
                    return (false, error_message);
                }

                var client = result.Item3;
                // Fetching GST codes with every filter null is used only as a probe: it proves
                // that the URL, the token exchange and the credentials work together.
                var response = await client.GetGstCodesAsync(null, null, null, null, cancellation_token).ConfigureAwait(false);

                // Only a non-null response whose status is Ok counts as success; otherwise the
                // API's error messages are joined with newlines into one message.
                return (response is { Status: ApiResponseListOfGstCodeDataStatus.Ok })
                    ? (true, string.Empty)
                    : (false, string.Join("\n", response?.Errors));
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown so a cancelled test stops the caller instead of
                // appearing as a failed connection.
                throw;
            }
            catch (Exception e)
            {
                // Other exceptions become a failed result with just the exception message, which
                // is shorter than the full text CreateApiClient returns.
                return (false, e.Message);
            }
        }
    }
}
