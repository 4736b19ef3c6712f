/*
 * Defines a purchases connector: it declares the connection settings a user edits, keeps their
 * visibility in step with the chosen authentication and grant type, and registers the search,
 * validation, upload and table-query actions. Load must run before any client is built, because it
 * creates the authentication handler factory that Unload later clears. Each action receives this
 * connector and, through CreateApiClient, turns the stored settings into a ClientConfiguration, an
 * authentication handler and finally a typed HTTP client. TestConnection follows the same path and
 * then makes one read call to prove the server answers with a success status.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Ixlevan.Authority.Purchases.WebApi;
using PriraTor.Connectors.IxlevanAuthority.Authentication;
using PriraTor.Connectors.IxlevanAuthority.Extensions;
using PriraTor.Connectors.IxlevanAuthority.Purchases.Authentication;
using PriraTor.Connectors.IxlevanAuthority.Purchases.Client.Actions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.IxlevanAuthority.Purchases.Client.Authentication;
using PriraTor.Connectors.IxlevanAuthority.UI.WPF.ViewModels;
using PriraTor.Integrations.Authentication;
using PriraTor.Integrations.Authentication.OAuth2;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Client
{
    public class Connector: IConnector, IAuthenticationFeature, IConnectionTestFeature, IClientFactory
    {
        /// <summary>
        /// These ids are the single key shared by SettingDefinitions, UpdateSettingsVisibility and
        /// ReadConnectionSettings, so renaming one means stored connections no longer find their
        /// saved values under it.
        /// </summary>
        private const string API_BASE_URL = "ApiBaseUrl";
        private const string AUTHENTICATION_TYPE = "AuthenticationType";
        private const string GRANT_TYPE = "GrantType";
        private const string USERNAME = "Username";
        private const string PASSWORD = "Password";
        private const string CLIENT_ID = "ClientId";
        private const string CLIENT_SECRET = "ClientSecret";
        private const string AUTHORISATION_ENDPOINT = "AuthorisationUrl";
        private const string TOKEN_ENDPOINT = "TokenEndpoint";
        private const string DESKTOP_REDIRECT_URI = "RedirectUrl";
        private const string IGNORE_SSL_CERT_ERRORS = "IgnoreSslCertificateErrors";

        /// <summary>
        /// Set by Load and cleared by Unload; CreateApiClient dereferences it with the
        /// null-forgiving operator, so a call outside that window throws inside its try block and
        /// comes back as a failed result rather than escaping.
        /// </summary>
        private AuthenticationHandlerFactory? _authenticationHandlerFactory;

        /// <summary>
        /// Registers every setting up front, including ones only some authentication modes use, and
        /// lets the event handlers hide the rest; it always returns true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings connection_settings)
        {
            connection_settings.AddTextSetting(API_BASE_URL, "API Base URL",
                "The Ixlevan Authority 6.11 (or higher) API base URL.",
                ConnectorTextBoxValidations.None, "http://apiserver.example:32302/");

            // AllowUndefined with a default of Login means an unset value still has to parse
            // through AuthenticationTypeNames when read.
            connection_settings.AddListSetting(AUTHENTICATION_TYPE, "Authentication Type",
                "The type of authentication to use, default is Login.",
                ConnectorEditModes.AllowUndefined, "Login", AuthenticationTypeNames.All);

            connection_settings.AddListSetting(GRANT_TYPE, "Grant Type",
                "The OAuth grant type to use, default is Implicit.",
                ConnectorEditModes.AllowUndefined, "Implicit", GrantTypeNames.All);

            connection_settings.AddTextSetting(USERNAME, "Username",
                "The login username. Leave blank to show a login prompt.",
                ConnectorTextBoxValidations.None, "");

            connection_settings.AddPasswordSetting(PASSWORD, "Password",
                "The login password.", "");

            connection_settings.AddTextSetting(CLIENT_ID, "Client ID",
                "The OAuth Client ID. For example, prirator_client.",
                ConnectorTextBoxValidations.None, "");

            connection_settings.AddPasswordSetting(CLIENT_SECRET, "Client Secret",
                "Secret for the client registered in the authorisation server", "");

            connection_settings.AddTextSetting(AUTHORISATION_ENDPOINT, "Authorisation Endpoint",
                "The OAuth Authorisation URL. For example, http://apiserver.example:32092/core/connect/authorize.",
                ConnectorTextBoxValidations.None, "");

            connection_settings.AddTextSetting(TOKEN_ENDPOINT, "Token Endpoint",
                "The token endpoint of the authorisation server",
                ConnectorTextBoxValidations.None, "");

            connection_settings.AddTextSetting(DESKTOP_REDIRECT_URI, "Desktop Redirect URL",
                "The OAuth Redirect URL. For example, http://localhost:5000/.",
                ConnectorTextBoxValidations.None, "");

            connection_settings.AddCheckBoxSetting(IGNORE_SSL_CERT_ERRORS, "Ignore SSL Certificate Errors",
                "Do not use this unless you know what you are doing");

            // Visibility is recomputed once when editing opens, so a saved OAuth connection does
            // not briefly show the login fields.
            connection_settings.InitialisedForEdit  += OnInitialiseSettings;
            // Only authentication type and grant type changes are handled; edits to any other
            // setting leave visibility untouched.
            connection_settings.SettingChanging     += OnSettingChanging;

            return true;
        }

        private void OnSettingChanging(object? sender, SettingChangingEventArgs e)
        {
            // The setting being changed is read from e.NewValue and the other one from the current
            // settings, so both branches pass the pair as it will look after the change.
            switch (e.CurrentSetting.Id)
            {
                case AUTHENTICATION_TYPE:
                {
                    // Example: switching from OAuth to Login parses the new value as Login while
                    // the grant type is still read, so the grant field is hidden but its value is
                    // kept.
                    var authType = AuthenticationTypeNames.Parse(e.NewValue);
                    var grantType = GrantTypeNames.Parse(e.ActionSettings[GRANT_TYPE].Value);
                    UpdateSettingsVisibility(authType, grantType, e.ActionSettings);
                }
                    break;

                case GRANT_TYPE:
                {
                    var authType = AuthenticationTypeNames.Parse(e.ActionSettings[AUTHENTICATION_TYPE].Value);
                    var grantType = GrantTypeNames.Parse(e.NewValue);
                    UpdateSettingsVisibility(authType, grantType, e.ActionSettings);
                }
                    break;
            }
        }

        private void OnInitialiseSettings(object? sender, SettingsInitialisedEventArgs e)
        {
            var authType = AuthenticationTypeNames.Parse(e.ActionSettings[AUTHENTICATION_TYPE].Value);
            var grantType = GrantTypeNames.Parse(e.ActionSettings[GRANT_TYPE].Value);
            UpdateSettingsVisibility(authType, grantType, e.ActionSettings);
        }

        /// <summary>
        /// Toggles only Visible flags and never clears values, so hidden fields keep whatever was
        /// typed. The API base URL and the certificate-error checkbox are never touched here. An
        /// authentication type or grant type that matches no case leaves every flag as it was.
        /// </summary>
        private static void UpdateSettingsVisibility(AuthenticationTypes authentication_type, OAuth2GrantTypes grant_type,
            ISettings connection_settings)
        {
            switch (authentication_type)
            {
                case AuthenticationTypes.Login:
                    // Login mode needs only the username and password, so every OAuth-specific
                    // field is hidden, including the grant type selector.
                    connection_settings[GRANT_TYPE].Visible = false;
                    connection_settings[USERNAME].Visible = true;
                    connection_settings[PASSWORD].Visible = true;
                    connection_settings[CLIENT_ID].Visible = false;
                    connection_settings[CLIENT_SECRET].Visible = false;
                    connection_settings[AUTHORISATION_ENDPOINT].Visible = false;
                    connection_settings[TOKEN_ENDPOINT].Visible = false;
                    connection_settings[DESKTOP_REDIRECT_URI].Visible = false;
                    break;

                case AuthenticationTypes.OAuth:
                    // The grant selector is shown before the inner switch, so it stays visible
                    // even for a grant type the switch does not list.
                    connection_settings[GRANT_TYPE].Visible = true;
                    switch (grant_type)
                    {
                        // The authorization code flow needs both endpoints, the client secret and
                        // a redirect URL for the browser round trip, but no user credentials.
                        case OAuth2GrantTypes.AuthorizationCode:
                            connection_settings[USERNAME].Visible = false;
                            connection_settings[PASSWORD].Visible = false;
                            connection_settings[CLIENT_ID].Visible = true;
                            connection_settings[CLIENT_SECRET].Visible = true;
                            connection_settings[AUTHORISATION_ENDPOINT].Visible = true;
                            connection_settings[TOKEN_ENDPOINT].Visible = true;
                            connection_settings[DESKTOP_REDIRECT_URI].Visible = true;
                            break;

                        // Client credentials exchange only the client id and secret at the token
                        // endpoint, so no user or browser settings are shown.
                        case OAuth2GrantTypes.ClientCredentials:
                            connection_settings[USERNAME].Visible = false;
                            connection_settings[PASSWORD].Visible = false;
                            connection_settings[CLIENT_ID].Visible = true;
                            connection_settings[CLIENT_SECRET].Visible = true;
                            connection_settings[AUTHORISATION_ENDPOINT].Visible = false;
                            connection_settings[TOKEN_ENDPOINT].Visible = true;
                            connection_settings[DESKTOP_REDIRECT_URI].Visible = false;
                            break;

                        // The implicit flow gets its token from the authorisation endpoint through
                        // the redirect, so the client secret and token endpoint are hidden.
                        case OAuth2GrantTypes.Implicit:
                            connection_settings[USERNAME].Visible = false;
                            connection_settings[PASSWORD].Visible = false;
                            connection_settings[CLIENT_ID].Visible = true;
                            connection_settings[CLIENT_SECRET].Visible = false;
                            connection_settings[AUTHORISATION_ENDPOINT].Visible = true;
                            connection_settings[TOKEN_ENDPOINT].Visible = false;
                            connection_settings[DESKTOP_REDIRECT_URI].Visible = true;
                            break;

                        // Resource owner password is the only OAuth grant that shows the username
                        // and password, alongside the client pair and token endpoint.
                        case OAuth2GrantTypes.ResourceOwnerPasswordCredentials:
                            connection_settings[USERNAME].Visible = true;
                            connection_settings[PASSWORD].Visible = true;
                            connection_settings[CLIENT_ID].Visible = true;
                            connection_settings[CLIENT_SECRET].Visible = true;
                            connection_settings[AUTHORISATION_ENDPOINT].Visible = false;
                            connection_settings[TOKEN_ENDPOINT].Visible = true;
                            connection_settings[DESKTOP_REDIRECT_URI].Visible = false;
                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// Reports success unconditionally; it makes no call to the server.
        /// </summary>
        public ActionResult Heartbeat(IBasicContext context)
        {
            return ActionResult.Success;
        }

        /// <summary>
        /// Read from the assembly metadata; the null-forgiving operator assumes the assembly always
        /// carries a version.
        /// </summary>
        private static Version Version { get; } = typeof(Connector).Assembly.GetName().Version!;

        public string Id { get; } = "Ixlevan.Authority.Purchases";
        public string DisplayName { get; } = "Ixlevan Authority Purchases";

        public string Description { get; } = "Provides purchase invoice functionality for Ixlevan Authority 6.11 or higher (requires REST API)";

        public string DocumentationPath { get; } = $"https://docs.vendor.example/desktop-server/{Version.Major}.{Version.Minor}/authority-purchases";

        /// <summary>
        /// Creates one LoginSessionManager and hands it to the factory, so every handler that
        /// factory builds works with the same manager until Unload.
        /// </summary>
        public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
        {
            service_collection.AddSharedUI();
            var loginManager = new LoginSessionManager(context.Logger);
            _authenticationHandlerFactory = new AuthenticationHandlerFactory(context.Logger, loginManager);
            return ActionResult.Success;
        }

        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            // Each registration pairs an action interface with a concrete type and a lambda that
            // builds a new instance per request, passing this connector so the action can create
            // its own API client.
            actions.RegisterType<IAsyncKfiBrowse, Search<AvailablePurchaseOrderTotalsData, SearchPurchaseOrderViewModel>>(
                () => new Search<AvailablePurchaseOrderTotalsData, SearchPurchaseOrderViewModel>(this, new AvailablePurchaseOrderSearchHandler()),
                new ActionDescription("SearchAvailablePurchaseOrders", "Search Available Purchase Orders"));

            actions.RegisterType<IAsyncKfiBrowse, Search<AvailablePurchaseOrderData, SearchPurchaseOrderLineViewModel>>(
                () => new Search<AvailablePurchaseOrderData, SearchPurchaseOrderLineViewModel>(this, new AvailablePurchaseOrderLineSearchHandler()),
                new ActionDescription("SearchAvailablePurchaseOrderLines", "Search Available Purchase Order Lines"));

            actions.RegisterType<IAsyncKfiBrowse, Search<CreditorCategorySiteData, SearchCreditorViewModel>>(
                () => new Search<CreditorCategorySiteData, SearchCreditorViewModel>(this, new CreditorSearchHandler()),
                new ActionDescription("SearchCreditors", "Search Creditors"));

            actions.RegisterType<IAsyncKfiBrowse, Search<GstCodeData, SearchGstCodeViewModel>>(
                () => new Search<GstCodeData, SearchGstCodeViewModel>(this, new GstCodeSearchHandler()),
                new ActionDescription("SearchGstCodes", "Search GST Codes"));

            actions.RegisterType<IAsyncKfiBrowse, Search<HeldInvoiceStatusCodeData, SearchHeldStatusCodeViewModel>>(
                () => new Search<HeldInvoiceStatusCodeData, SearchHeldStatusCodeViewModel>(this, new HeldStatusCodeSearchHandler()),
                new ActionDescription("SearchHeldStatusCodes", "Search Held Status Codes"));

            actions.RegisterType<IAsyncKfiBrowse, Search<InvoiceData, SearchInvoiceViewModel>>(
                () => new Search<InvoiceData, SearchInvoiceViewModel>(this, new InvoiceSearchHandler()),
                new ActionDescription("SearchInvoices", "Search Invoices"));

            actions.RegisterType<IAsyncKfiBrowse, Search<AccountsPayableMemotypesData, SearchMemoTypesViewModel>>(
                () => new Search<AccountsPayableMemotypesData, SearchMemoTypesViewModel>(this, new MemoTypeSearchHandler()),
                new ActionDescription("SearchMemoTypes", "Search Memo Types"));

            actions.RegisterType<IAsyncKfiBrowse, Search<RequisitionerData, SearchRequisitionerViewModel>>(
                () => new Search<RequisitionerData, SearchRequisitionerViewModel>(this, new RequisitionerSearchHandler()),
                new ActionDescription("SearchRequisitioners", "Search Requisitioners"));

            // The module parameters lookup is a browse action without a search handler, and it has
            // no validation counterpart below.
            actions.RegisterType<IAsyncKfiBrowse, ModuleParametersLookup>(
                 () => new ModuleParametersLookup(this),
                new ActionDescription("LookupModuleParameters", "Lookup Module Parameters", "Lookup Accounts Payable OCR Module Parameters"));

            // Validations reuse the same handler types as the matching searches, so a value is
            // checked with the same query that offered it. Memo types have a search but no
            // validation.
            actions.RegisterType<IValidation, Validation<AvailablePurchaseOrderTotalsData>>(
                () => new Validation<AvailablePurchaseOrderTotalsData>(this, new AvailablePurchaseOrderSearchHandler()),
                new ActionDescription("ValidateAvailablePurchaseOrder", "Validate Available Purchase Order"));

            actions.RegisterType<IValidation, Validation<AvailablePurchaseOrderData>>(
                () => new Validation<AvailablePurchaseOrderData>(this, new AvailablePurchaseOrderLineSearchHandler()),
                new ActionDescription("ValidateAvailablePurchaseOrderLine", "Validate Available Purchase Order Line"));

            actions.RegisterType<IValidation, Validation<CreditorCategorySiteData>>(
                () => new Validation<CreditorCategorySiteData>(this, new CreditorSearchHandler()),
                new ActionDescription("ValidateCreditor", "Validate Creditor"));

            actions.RegisterType<IValidation, Validation<GstCodeData>>(
                () => new Validation<GstCodeData>(this, new GstCodeSearchHandler()),
                new ActionDescription("ValidateGstCode", "Validate GST Code"));

            actions.RegisterType<IValidation, Validation<HeldInvoiceStatusCodeData>>(
                () => new Validation<HeldInvoiceStatusCodeData>(this, new HeldStatusCodeSearchHandler()),
                new ActionDescription("ValidateHeldStatusCode", "Validate Held Status Code"));

            actions.RegisterType<IValidation, Validation<InvoiceData>>(
                () => new Validation<InvoiceData>(this, new InvoiceSearchHandler()),
                new ActionDescription("ValidateInvoice", "Validate Invoice"));

            actions.RegisterType<IValidation, Validation<RequisitionerData>>(
                () => new Validation<RequisitionerData>(this, new RequisitionerSearchHandler()),
                new ActionDescription("ValidateRequisitioner", "Validate Requisitioner"));

            // The string ids in these descriptions identify the actions, so changing one breaks
            // anything already configured against the old id.
            actions.RegisterType<IAsyncUploadDocument, Actions.PurchaseInvoiceUpload>(
                () => new Actions.PurchaseInvoiceUpload(this),
                new ActionDescription("PurchaseInvoice", "Purchase Invoice", "Upload purchase invoice and optional attachment"));

            actions.RegisterType<ITableQuery, PurchaseOrderLinesTableQuery>(
                () => new PurchaseOrderLinesTableQuery(this),
                new ActionDescription("PurchaseOrderLines", "Purchase Order Lines", "Query purchase order lines for a creditor and/or order ids"));
        }

        /// <summary>
        /// After this, any client creation fails until Load runs again, because the factory
        /// reference is gone.
        /// </summary>
        public ActionResult Unload(IBasicContext context)
        {
            _authenticationHandlerFactory = null;
            return ActionResult.Success;
        }

        /// <summary>
        /// Builds the client configuration from the stored settings; it throws
        /// NotSupportedException for an authentication type outside the two handled cases, which
        /// CreateApiClient turns into a failed result but GetAuthenticationOptions does not catch.
        /// </summary>
        private ClientConfiguration ReadConnectionSettings(IContext context, ISettings connection_settings)
        {
            var clientConfiguration = new ClientConfiguration()
            {
                ApiBaseUrl              = connection_settings[API_BASE_URL].ValueAsUri(),
                IgnoreSslCertificateErrors = connection_settings[IGNORE_SSL_CERT_ERRORS].Checked
            };

            var authType = AuthenticationTypeNames.Parse(connection_settings[AUTHENTICATION_TYPE].Value);

            switch (authType)
            {
                case AuthenticationTypes.Login:
                    // Placeholders are expanded in both fields, and the password call also allows
                    // secure placeholders, so credentials can come from the context rather than
                    // being stored literally.
                    clientConfiguration.AuthenticationOptions = new LoginAuthenticationOptions()
                    {
                        Username        = context.ReplacePlaceholders(connection_settings[USERNAME].Value),
                        Password        = context.ReplacePlaceholders(connection_settings[PASSWORD].Value, new ReplacePlaceholderOptions(){IncludeSecurePlaceholders = true})
                    };
                    break;

                case AuthenticationTypes.OAuth:
                    // Client id, client secret and redirect URL are taken as typed, with no
                    // placeholder expansion, while username and password are expanded exactly as
                    // in the login branch.
                    clientConfiguration.AuthenticationOptions = new Purchases.Authentication.OAuthAuthenticationOptions
                    {
                        GrantType               = GrantTypeNames.Parse(connection_settings[GRANT_TYPE].Value),
                        ClientId                = connection_settings[CLIENT_ID].Value,
                        ClientSecret            = connection_settings[CLIENT_SECRET].Value,
                        Username                = context.ReplacePlaceholders(connection_settings[USERNAME].Value),
                        Password                = context.ReplacePlaceholders(connection_settings[PASSWORD].Value, new ReplacePlaceholderOptions(){IncludeSecurePlaceholders = true}),    
                        AuthorisationEndpoint   = connection_settings[AUTHORISATION_ENDPOINT].ValueAsUriOrNull(),
                        TokenEndpoint           = connection_settings[TOKEN_ENDPOINT].ValueAsUriOrNull(),
                        RedirectUri             = connection_settings[DESKTOP_REDIRECT_URI].Value,
                        OAuthScopes             = OAuthScopes.AccountsPayableScopes,
                        IgnoreSslCertificateErrors = connection_settings[IGNORE_SSL_CERT_ERRORS].Checked
                    };
                    break;

                default:
                    throw new NotSupportedException($"Authentication type '{authType}' not supported");
            }

            return clientConfiguration;
        }

        /// <summary>
        /// Wrapper for callers that want a bool: on failure the client comes back as default and
        /// the full exception text is shown to the user through LogUserErrorMessage.
        /// </summary>
        public bool CreateApiClient<TClient>(IContext context, ISettings connection_settings, out TClient? api_client) where TClient : HttpClientBase
        {
            var (success, error_message, client) = CreateApiClient<TClient>(context, connection_settings);

            api_client = client;

            if(!success)
                context.LogUserErrorMessage(error_message);

            return success;
        }

        /// <summary>
        /// Every step runs in one try, so a bad URL, an unsupported authentication type, a missing
        /// factory or a failure inside the client factory all end as (false, text, default) instead
        /// of throwing.
        /// </summary>
        public (bool success, string error_message, TClient? api_client) CreateApiClient<TClient>(IContext context, ISettings connection_settings) where  TClient : HttpClientBase
        {
            try
            {
                var connectionSettings = ReadConnectionSettings(context, connection_settings);

                // The handler is built from the same configuration the client uses, so both see
                // identical authentication and certificate settings.
                var authenticationHandler = _authenticationHandlerFactory!.Create(
                    context, connectionSettings);

                // The certificate flag is passed to the client factory here and also sits inside
                // the OAuth options, so both the API calls and the token calls receive it.
                var factory = new AuthorityClientFactory(context.Logger, connectionSettings.ApiBaseUrl, authenticationHandler, connectionSettings.IgnoreSslCertificateErrors);

                context.Logger.LogInformation("Creating " + typeof(TClient).Name);

                var api_client = factory.Create<TClient>();

                return (true, string.Empty, api_client);
            }
            catch (Exception e)
            {
                // e.ToString() includes the stack trace, and the same text becomes the returned
                // message.
                context.Logger.LogWarning(e, e.ToString());
                return (false, e.ToString(), default);
            }
        }

        /// <summary>
        /// Unlike CreateApiClient this does not catch, so a settings read that throws reaches the
        /// caller.
        /// </summary>
        public OAuth2AuthenticationOptions? GetAuthenticationOptions(
            IContext context, ISettings connection_settings)
        {
            var connectionSettings = ReadConnectionSettings(context, connection_settings);
            var authenticationOptions = connectionSettings.AuthenticationOptions;
            return GetAuthenticationOptionsCore(authenticationOptions);
        }

        /// <summary>
        /// Only OAuth options are mapped to the OAuth2 shape; login options, or any other kind,
        /// give null, which tells the caller no OAuth flow is needed.
        /// </summary>
        public OAuth2AuthenticationOptions? GetAuthenticationOptionsCore(IAuthenticationOptions authentication_options)
        {
            return authentication_options switch
            {
                OAuthAuthenticationOptions oauthAuthenticationOptions => OAuthAuthenticationOptionsMapper.Map(oauthAuthenticationOptions),
                _ => null
            };
        }

        /// <summary>
        /// A connection counts as working only if a client is built and a real read call returns a
        /// success status, not merely an HTTP response.
        /// </summary>
        public async Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
        {
            try
            {
                var (success, error, client) =
                    CreateApiClient<AccountsPayableOcrClient>(context, connection_settings);
                // The error here is the full exception text produced by CreateApiClient.
                if (!success)
                    return (false, error);

                //Get any code data - response validation will determine accessibility
                var response = await client!.GetGstCodesAsync(
                    cancellationToken: cancellation_token).ConfigureAwait(false);

                // The property pattern also rejects a null response, so only a non-null response
                // with Success status passes; otherwise the server's error messages are joined one
                // per line.
                return response is { Status: ApiResponseListOfGstCodeDataStatus.Success }
                    ? (true, string.Empty)
                    : (false, string.Join("\n", response?.Errors!));
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown so the caller sees a cancelled test rather than a
                // failed connection; the general catch below would otherwise swallow it.
                throw;
            }
            catch (Exception e)
            {
                // Only the exception message is returned here, unlike CreateApiClient, which
                // returns the full text with the stack trace.
                return (false, e.Message);
            }
        }
    }
}
