/*
 * Connects the platform to VelviNix Financials. It declares the connection settings, registers the
 * search and lookup actions, and builds an API client from the stored settings. SettingDefinitions
 * declares each setting under a constant key, and LoadConnectionOptions reads the same keys back
 * into ConnectionOptions. CreateAuthenticationHandler then picks a basic-login or OAuth
 * client-credentials handler from the authentication type. CreateClient chains those steps into
 * FinancialsClientFactory and turns any failure into a ConnectionError result. Every action gets
 * this connector instance, and the lifecycle members (Heartbeat, Load, Unload) return true without
 * doing any work.
 */
namespace PriraTor.Connectors.VelviNix.Financials.Service
{
    using System;
    using System.Net.Http;
    using PriraTor.Connectors.Sdk;
    using PriraTor.Connectors.Sdk.Service;
    using PriraTor.Connectors.Sdk.Service.Actions;
    using PriraTor.Connectors.Sdk.Service.Authorisation;
    using PriraTor.Connectors.VelviNix.Financials.Authentication;
    using PriraTor.Connectors.VelviNix.Financials.Localisation;
    using PriraTor.Connectors.VelviNix.Financials.Service.Actions;
    using PriraTor.Integrations.Authentication.Abstractions;
    using PriraTor.Integrations.Authentication.OAuth2;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Logging;
    using global::VelviNix.FinancialsApis;
    using global::VelviNix.FinancialsApis.MessageHandlers;
    using global::VelviNix.FinancialsApis.Search.SearchFields;
    using AuthenticationHandler = global::VelviNix.FinancialsApis.MessageHandlers.AuthenticationHandler;

    // ReSharper disable once UnusedType.Global
    /// <summary>
    /// The Financials connector.
    /// </summary>
    public class Connector : IConnector
    {
        /// <summary>
        /// These keys are shared by SettingDefinitions, which declares each setting, and
        /// LoadConnectionOptions, which reads the value back. A key must stay identical in both
        /// places, or the indexer lookup will not find the declared setting.
        /// </summary>
        private const string SERVICE_URL = "ServiceUrl";
        private const string CONNECTION_TYPE = "ConnectionType";
        private const string COMPANY_REGION = "CompanyRegion";
        private const string AUTHENTICATION_TYPE = "AuthenticationType";
        private const string CLIENT_ID = "ClientId";
        private const string CLIENT_SECRET = "ClientSecret";
        private const string USER_ID = "UserId";
        private const string PASSWORD = "Password";

        /// <inheritdoc/>
        public string Id { get; } = "VelviNix.Financials.CiA";

        /// <inheritdoc/>
        public string DisplayName { get; } = "VelviNix Financials Ci Anywhere";

        /// <inheritdoc/>
        public string Description { get; } = "VelviNix Financials Ci Anywhere Connector";

        /// <inheritdoc/>
        public string? DocumentationPath { get; }

        /// <inheritdoc/>
        public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation)
        {
            // Returns a new result without looking at the settings or the authorisation.
            // Credentials are only used when CreateClient builds a client.
            return new ActionResult();
        }

        /// <inheritdoc/>
        public bool InteractiveAuthorisationParameters(
            IContext context,
            ISettings connection_settings,
            Sdk.Service.Authorisation.InteractiveAuthorisationParameters authorisation_parameters) => true;

        /// <inheritdoc/>
        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            // Each registration passes a factory lambda that builds a fresh action every time it
            // is invoked. The lambda hands over this connector and a new API-specific search
            // object. Nine search actions and one lookup are registered in total.
            actions.RegisterType<ISearch, Search<PurchaseInvoiceSearchFields, IPurchaseInvoiceDetails>>(
                () => new Search<PurchaseInvoiceSearchFields, IPurchaseInvoiceDetails>(this, new SearchPurchaseInvoices()),
                new ActionDescription(
                    nameof(SearchPurchaseInvoices),
                    "Search Purchase Invoices",
                    "Search for a purchase invoice."));

            actions.RegisterType<ISearch, Search<PurchaseOrderSearchFields, IPurchaseOrderDetails>>(
                () => new Search<PurchaseOrderSearchFields, IPurchaseOrderDetails>(this, new SearchPurchaseOrders()),
                new ActionDescription(
                    nameof(SearchPurchaseOrders),
                    "Search Purchase Orders",
                    "Search for a purchase order."));

            // The CI variants use literal action names instead of nameof. Their registered names
            // therefore end in "Ci", while nameof would give the class names ending in "CI".
            actions.RegisterType<ISearch, Search<PurchaseOrderCISearchFields, IPurchaseOrderDetailsCI>>(
                () => new Search<PurchaseOrderCISearchFields, IPurchaseOrderDetailsCI>(this, new SearchPurchaseOrdersCI()),
                new ActionDescription(
                    "SearchPurchaseOrdersCi",
                    "Search Purchase Orders for Ci",
                    "Search for a purchase order for Ci."));

            actions.RegisterType<ISearch, Search<SupplierSearchFields, IChartAccountDetails>>(
                () => new Search<SupplierSearchFields, IChartAccountDetails>(this, new SearchSuppliers()),
                new ActionDescription(
                    nameof(SearchSuppliers),
                    "Search Suppliers",
                    "Search for a supplier."));

            actions.RegisterType<ISearch, Search<GoodsReceiptSearchFields, IGoodsReceiptDetails>>(
                () => new Search<GoodsReceiptSearchFields, IGoodsReceiptDetails>(this, new SearchGoodsReceipts()),
                new ActionDescription(
                    nameof(SearchGoodsReceipts),
                    "Search Goods Receipts",
                    "Search for a goods receipt."));

            actions.RegisterType<ISearch, Search<GoodsReceiptCISearchFields, IGoodsReceiptDetailsCI>>(
                () => new Search<GoodsReceiptCISearchFields, IGoodsReceiptDetailsCI>(this, new SearchGoodsReceiptsCI()),
                new ActionDescription(
                    "SearchGoodsReceiptsCi",
                    "Search Goods Receipts for Ci",
                    "Search for a goods receipt for Ci."));

            actions.RegisterType<ISearch, Search<SelectionCodeSearchFields, ISelectionCodeDetail>>(
                () => new Search<SelectionCodeSearchFields, ISelectionCodeDetail>(this, new SearchSelectionCodes()),
                new ActionDescription(
                    nameof(SearchSelectionCodes),
                    "Search Selection Codes",
                    "Search for a Selection Code."));

            // The single lookup action receives only the connector and no separate search object.
            actions.RegisterType<ILookup, LookupUsers>(
                () => new LookupUsers(this),
                new ActionDescription(
                    nameof(LookupUsers),
                    "Lookup Users",
                    "Lookup an User."));

            actions.RegisterType<ISearch, Search<UserSearchFields, IUserDetails>>(
                () => new Search<UserSearchFields, IUserDetails>(this, new SearchUsers()),
                new ActionDescription(
                    nameof(SearchUsers),
                    "Search Users",
                    "Search for an User."));

            actions.RegisterType<ISearch, Search<ComponentChartSearchFields, IComponentChartDetails>>(
                () => new Search<ComponentChartSearchFields, IComponentChartDetails>(this, new SearchComponentCharts()),
                new ActionDescription(
                    nameof(SearchComponentCharts),
                    "Search Component Charts",
                    "Search for a Component Chart."));
        }

        /// <inheritdoc/>
        bool IConnector.Heartbeat(IBasicContext context) => true;

        /// <inheritdoc/>
        bool IConnector.Load(IBasicContext context, IServiceCollection service_collection)
        {
            // Adds nothing to the service collection and always reports success.
            return true;
        }

        /// <inheritdoc/>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // Both the login and the OAuth credential settings are always declared.
            // LoadConnectionOptions copies only the pair that matches the chosen Authentication
            // Type.
            setting_definitions.AddTextSetting(
                SERVICE_URL,
                "Service URL",
                "Service URL for VelviNix Financials CiA");

            // List defaults are display strings such as "Business View". LoadConnectionOptions
            // turns the stored text back into enums through the matching Names.Parse helper.
            setting_definitions.AddListSetting(
                CONNECTION_TYPE,
                "Connection Type",
                "The type of connection to use, default is Business View and requires a DocOne license on the server. Use Data Model instead if you do not have a DocOne license.",
                "Business View",
                ConnectionTypeNames.All);

            setting_definitions.AddListSetting(
                COMPANY_REGION,
                "Company Region",
                "The region of the company, default is AU. Determines naming of some properties in UI.",
                "AU",
                CompanyRegionNames.All);

            setting_definitions.AddListSetting(
                AUTHENTICATION_TYPE,
                "Authentication Type",
                "The type of authentication to use, default is Login.",
                "Login",
                AuthenticationTypeNames.ALL);

            setting_definitions.AddTextSetting(
                CLIENT_ID,
                "Client ID",
                "Client ID of the OAuth application registered for VelviNix Financials CiA");

            setting_definitions.AddPasswordSetting(
                CLIENT_SECRET,
                "Client Secret",
                "Client Secret of the OAuth application registered for VelviNix Financials CiA");

            setting_definitions.AddTextSetting(
                USER_ID,
                "User ID",
                "User ID for VelviNix Financials CiA");

            // The key constant is reused as the display name, so the label shown is "Password".
            setting_definitions.AddPasswordSetting(
                PASSWORD,
                PASSWORD,
                "Password for VelviNix Financials CiA");

            return true;
        }

        /// <inheritdoc/>
        bool IConnector.Unload(IBasicContext context) => true;

        /// <summary>
        /// Builds ConnectionOptions from the stored settings and throws on a missing URL or an
        /// unsupported combination. Both CreateClient and GetLocalisationHelper call it, so every
        /// client creation and every localisation lookup rereads and revalidates the settings.
        /// </summary>
        private static ConnectionOptions LoadConnectionOptions(ISettings settings)
        {
            string? url = null;
            if (!string.IsNullOrEmpty(settings[SERVICE_URL].Value))
            {
                url = settings[SERVICE_URL].Value!.TrimEnd('/') + '/';
            }

            // A null or empty setting leaves url null, so TryCreate fails. A relative value also
            // fails, and in both cases the method throws.
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
            {
                throw new Exception("A valid Service URL is required.");
            }

            var connection_options = new ConnectionOptions
            {
                ServiceUrl = uri,
                ConnectionType = ConnectionTypeNames.Parse(settings[CONNECTION_TYPE].Value),
                CompanyRegion = CompanyRegionNames.Parse(settings[COMPANY_REGION].Value),
                AuthenticationType = AuthenticationTypeNames.Parse(settings[AUTHENTICATION_TYPE].Value)
            };

            // Only the credential pair for the selected type is copied, and the other pair stays
            // unset. An authentication type outside these two cases gets no credentials here and
            // is rejected later by CreateAuthenticationHandler.
            switch (connection_options.AuthenticationType)
            {
                case AuthenticationTypes.Login:
                {
                    // Basic login is refused with the Data Model connection type. The failure
                    // happens here, before any handler or client is built.
                    if (connection_options.ConnectionType == ConnectionTypes.DataModel)
                    {
                        throw new NotSupportedException("Basic login is not supported when using Data Model connection");
                    }

                    connection_options.UserId = settings[USER_ID].Value;
                    connection_options.Password = settings[PASSWORD].Value;
                    break;
                }

                case AuthenticationTypes.OAuth:
                {
                    connection_options.ClientId = settings[CLIENT_ID].Value;
                    connection_options.ClientSecret = settings[CLIENT_SECRET].Value;
                    break;
                }
            }

            return connection_options;
        }

        private static BasicAuthenticationHandler CreateBaseAuthenticationHandler(ConnectionOptions connection_options)
        {
            return new BasicAuthenticationHandler
            {
                Username = connection_options.UserId,
                Password = connection_options.Password
            };
        }

        /// <summary>
        /// Builds an OAuth2 client-credentials handler that authenticates the client with a Basic
        /// auth header. The handler comes from the IOAuth2AuthenticationHandlerFactory service
        /// resolved from the context, so that service must be available.
        /// </summary>
        private static OAuthAuthenticationHandler CreateOAuthAuthenticationHandler(
            IContext context,
            ConnectionOptions connection_options)
        {
            var options = new OAuth2AuthenticationOptions
            {
                GrantType = OAuth2GrantTypes.ClientCredentials,
                TokenEndpointUri = new Uri(connection_options.ServiceUrl, "oauth2/access_token"),
                ClientAuthenticationMethod = ClientAuthenticationMethods.BasicAuthHeader,
                ClientId = connection_options.ClientId,
                ClientSecret = connection_options.ClientSecret
            };

            return new OAuthAuthenticationHandler(
                context.GetService<IOAuth2AuthenticationHandlerFactory>()
                       .Create(options));
        }

        private static global::VelviNix.FinancialsApis.MessageHandlers.AuthenticationHandler CreateAuthenticationHandler(
            IContext context,
            ConnectionOptions connection_options)
        {
            // Login maps to basic authentication and OAuth to the token-based handler. Any other
            // value throws here, so options without credentials never reach the client factory.
            return connection_options.AuthenticationType switch
            {
                AuthenticationTypes.Login => CreateBaseAuthenticationHandler(connection_options),
                AuthenticationTypes.OAuth => CreateOAuthAuthenticationHandler(context, connection_options),
                _ => throw new Exception($"Authentication Type '{connection_options.AuthenticationType}' is not valid"),
            };
        }

        /// <summary>
        /// Returns a result instead of throwing. On success, client holds the new API client; on
        /// failure, client is null and the result carries a ConnectionError.
        /// </summary>
        internal ActionResult CreateClient(
            IContext context,
            ISettings connection_settings,
            ClientAuthorisation client_authorisation,
            out IFinancialsClient? client)
        {
            // The out parameter is cleared first. Client is assigned only after factory.Create
            // returns, so it stays null if any earlier step throws.
            client = null;

            try
            {
                ConnectionOptions connection_options = LoadConnectionOptions(connection_settings);
                // Options must be loaded first, because the handler needs the authentication type
                // and credentials. The factory then needs the connection type, the service URL and
                // this handler.
                AuthenticationHandler authentication_handler = CreateAuthenticationHandler(context, connection_options);
                var factory = new FinancialsClientFactory(context.Logger);
                client = factory.Create(
                    connection_options.ConnectionType,
                    connection_options.ServiceUrl,
                    authentication_handler);
                return new ActionResult();
            }
            catch (Exception e)
            {
                // Every exception, including invalid settings and OAuth setup errors, is logged in
                // full as a warning. The caller receives only the exception message with a
                // ConnectionError status, and nothing is rethrown.
                context.Logger.LogWarning(e, e.ToString());
                return new ActionResult(Sdk.Service.StatusCodes.ConnectionError, e.Message);
            }
        }

        internal LocalisationHelper GetLocalisationHelper(ISettings connection_settings)
        {
            // Runs the full LoadConnectionOptions, so an invalid URL or an unsupported login
            // combination throws here even though only the region is used. Unlike CreateClient,
            // this method does not catch those exceptions.
            return new LocalisationHelper(LoadConnectionOptions(connection_settings).CompanyRegion);
        }
    }
}
