/*
 * Defines the purchases connector: its identity, the connection settings it exposes, the actions
 * it registers, and its load, unload and authorisation hooks. Load creates the
 * AuthenticationHandlerFactory with a fresh LoginSessionManager, and Unload drops it, so the field
 * is set only between those calls. ReadConnectionSettings turns the flat settings into a
 * ClientConfiguration whose AuthenticationOptions subclass depends on the chosen authentication
 * type. InteractiveAuthorisationParameters uses that configuration to decide whether the host must
 * run an OAuth2 flow. CheckUserAuth builds an API client and makes one GST-code request to check
 * that the credentials work.
 */
using System;
using Ixlevan.Authority.Purchases.WebApi;
using PriraTor.Connectors.IxlevanAuthority.Authentication;
using PriraTor.Connectors.IxlevanAuthority.Extensions;
using PriraTor.Connectors.IxlevanAuthority.Purchases.Authentication;
using PriraTor.Connectors.IxlevanAuthority.Purchases.Service.Actions;
using PriraTor.Connectors.IxlevanAuthority.Purchases.Service.Authentication;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ISearch = PriraTor.Connectors.Sdk.Service.Actions.ISearch;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Service
{
    internal partial class Connector : IConnector, IClientFactory
    {
        /// <summary>
        /// These three strings are what the host shows and stores for the connector; Id is the
        /// stable identifier, the other two are display text.
        /// </summary>
        public string Id { get; } = "Ixlevan.Authority.Purchases";

        public string DisplayName { get; } = "Ixlevan Authority Purchases";

        public string Description { get; } =
            "Provides purchase invoice functionality for Ixlevan Authority 6.11 or higher (requires REST API)";

        /// <summary>
        /// Setting keys shared by SettingDefinitions, which declares them, and
        /// ReadConnectionSettings, which reads them back; renaming one side alone breaks the
        /// lookup.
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
        private const string REDIRECT_URI = "RedirectUrl";
        private const string IGNORE_SSL_CERT_ERRORS = "IgnoreSslCertificateErrors";


        /// <summary>
        /// Nullable because it only exists between Load and Unload; it is null before Load and
        /// after Unload.
        /// </summary>
        private AuthenticationHandlerFactory? _authenticationHandlerFactory;

        /// <summary>
        /// Declares every setting whatever the authentication type, so the login and OAuth fields
        /// all appear together. ReadConnectionSettings later picks only the ones relevant to the
        /// chosen type. The list defaults "Login" and "Implicit" must be names that
        /// AuthenticationTypeNames.Parse and GrantTypeNames.Parse accept.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings connection_settings)
        {
            connection_settings.AddTextSetting(API_BASE_URL,
                "API Base URL",
                "The Ixlevan Authority 6.11 (or higher) API base URL.",
                TextBoxValidations.None,
                "http://civicaapisvr:32302/");
            connection_settings.AddListSetting(AUTHENTICATION_TYPE,
                "Authentication Type",
                "The type of authentication to use, default is Login.",
                "Login",
                AuthenticationTypeNames.All);
            connection_settings.AddListSetting(GRANT_TYPE,
                "Grant Type",
                "The OAuth grant type to use, default is Implicit.",
                "Implicit",
                GrantTypeNames.All);
            connection_settings.AddTextSetting(USERNAME, "Username",
                "The login username. Leave blank to show a login prompt.", TextBoxValidations.None, "");
            connection_settings.AddPasswordSetting(PASSWORD, "Password", "The login password.", "");
            connection_settings.AddTextSetting(CLIENT_ID, "Client ID",
                "The OAuth Client ID. For example, prirator_client.",
                TextBoxValidations.None, "");
            connection_settings.AddPasswordSetting(CLIENT_SECRET, "Client Secret",
                "Secret for the client registered in the authorisation server", "");
            connection_settings.AddTextSetting(AUTHORISATION_ENDPOINT, "Authorisation Endpoint",
                "The OAuth Authorisation URL. For example, http://civicaapisvr:32092/core/connect/authorize.",
                TextBoxValidations.None, "");
            connection_settings.AddTextSetting(TOKEN_ENDPOINT, "Token Endpoint",
                "The token endpoint of the authorisation server",
                TextBoxValidations.None, "");
            connection_settings.AddTextSetting(REDIRECT_URI, "Redirect URL",
                "The OAuth Redirect URL. For example, http://localhost:5000/.",
                TextBoxValidations.None, "");
            connection_settings.AddCheckBoxSetting(IGNORE_SSL_CERT_ERRORS,
                "Ignore SSL Certificate Errors",
                "Do not use this unless you know what you are doing",
                "true", "false", false);
            return true;
        }

        /// <summary>
        /// Each registration supplies a factory lambda, so a new action object is built per
        /// request. The five searches share the SearchAction type and differ only in the search
        /// object passed in, which decides what is searched.
        /// </summary>
        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            actions.RegisterType<ILookup, ModuleParametersLookup>(() => new ModuleParametersLookup(this),
                new ActionDescription("LookupModuleParameters", "Lookup Module Parameters",
                    "Lookup Accounts Payable OCR Module Parameters"));
            actions.RegisterType<ISearch, SearchAction>(() => new SearchAction(this, new SearchCreditors()),
                new ActionDescription("SearchCreditors", "Search for Creditors", "Search for a Creditor."));
            actions.RegisterType<ISearch, SearchAction>(() => new SearchAction(this, new SearchInvoices()),
                new ActionDescription("SearchInvoices", "Search for Invoices", "Search for an Invoice."));
            actions.RegisterType<ISearch, SearchAction>(() => new SearchAction(this, new SearchMemoTypes()),
                new ActionDescription("SearchMemoTypes", "Search for Memo Types", "Search for a Memo Type."));
            actions.RegisterType<ISearch, SearchAction>(() => new SearchAction(this, new SearchPurchaseOrders()),
                new ActionDescription("SearchPurchaseOrders", "Search for Purchase Orders",
                    "Search for a Purchase Order."));
            actions.RegisterType<ISearch, SearchAction>(() => new SearchAction(this, new SearchRequisitioners()),
                new ActionDescription("SearchRequisitioners", "Search for Requisitioners",
                    "Search for a Requisitioner."));
            actions.RegisterType<IUpload, PurchaseInvoiceUpload>(() => new PurchaseInvoiceUpload(this),
                new ActionDescription("PurchaseInvoice", "Purchase Invoice",
                    "Upload purchase invoice and optional attachment"));
        }

        /// <summary>
        /// Username and Password are read for both Login and OAuth, because the OAuth options also
        /// carry them. The SSL flag is copied into both the client options and the OAuth options,
        /// so the token calls and the API calls honour the same choice.
        /// </summary>
        private ClientConfiguration ReadConnectionSettings(ISettings connection_settings)
        {
            ClientConfiguration options = new ClientConfiguration
            {
                ApiBaseUrl = connection_settings[API_BASE_URL].ValueAsUri(),
                IgnoreSslCertificateErrors = connection_settings[IGNORE_SSL_CERT_ERRORS].Checked
            };

            // The stored list value is parsed back to the enum; the switch below handles only
            // Login and OAuth and throws NotSupportedException for any other parsed value.
            AuthenticationTypes authentication_type =
                AuthenticationTypeNames.Parse(connection_settings[AUTHENTICATION_TYPE].Value);

            switch (authentication_type)
            {
                case AuthenticationTypes.Login:
                    options.AuthenticationOptions = new LoginAuthenticationOptions
                    {
                        Username = connection_settings[USERNAME].Value,
                        Password = connection_settings[PASSWORD].Value
                    };
                    break;

                case AuthenticationTypes.OAuth:

                    // The endpoints use ValueAsUriOrNull, so a blank endpoint becomes null instead
                    // of failing. The scopes are fixed to the accounts-payable set, not taken from
                    // a setting.
                    options.AuthenticationOptions = new OAuthAuthenticationOptions
                    {
                        GrantType = GrantTypeNames.Parse(connection_settings[GRANT_TYPE].Value),
                        ClientId = connection_settings[CLIENT_ID].Value,
                        ClientSecret = connection_settings[CLIENT_SECRET].Value,
                        Username = connection_settings[USERNAME].Value,
                        Password = connection_settings[PASSWORD].Value,
                        AuthorisationEndpoint = connection_settings[AUTHORISATION_ENDPOINT].ValueAsUriOrNull(),
                        TokenEndpoint = connection_settings[TOKEN_ENDPOINT].ValueAsUriOrNull(),
                        RedirectUri = connection_settings[REDIRECT_URI].Value,
                        OAuthScopes = OAuthScopes.AccountsPayableScopes,
                        IgnoreSslCertificateErrors = connection_settings[IGNORE_SSL_CERT_ERRORS].Checked
                    };
                    break;
                default:
                    throw new NotSupportedException(
                        $"Authentication type '{authentication_type}' not supported");
            }

            return options;
        }

        /// <summary>
        /// A new LoginSessionManager per Load means sessions from an earlier load are not carried
        /// over to the new factory.
        /// </summary>
        public bool Load(IBasicContext context, IServiceCollection service_collection)
        {
            LoginSessionManager login_session_manager = new LoginSessionManager(context.Logger);
            _authenticationHandlerFactory =
                new AuthenticationHandlerFactory(context.Logger, login_session_manager);
            return true;
        }

        /// <summary>
        /// Clearing the factory releases it, along with its session manager, until the next Load.
        /// </summary>
        public bool Unload(IBasicContext context)
        {
            _authenticationHandlerFactory = null;
            return true;
        }

        public bool Heartbeat(IBasicContext context)
        {
            return true;
        }
        
        /// <summary>
        /// Type starts as None, so Login authentication and any OAuth grant other than the two
        /// cases below tell the host that no interactive step is needed. The method always returns
        /// true, even when nothing is configured.
        /// </summary>
        public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings,
            InteractiveAuthorisationParameters authorisation_parameters)
        {
            authorisation_parameters.Type = InteractiveAuthorisationTypes.None;
            ClientConfiguration options = ReadConnectionSettings(connection_settings);
            if (options.AuthenticationOptions.AuthenticationType == AuthenticationTypes.OAuth)
            {
                OAuthAuthenticationOptions oauth_options =
                    options.AuthenticationOptions as OAuthAuthenticationOptions;

                // Only Implicit and AuthorizationCodePkce trigger an interactive OAuth2 flow;
                // these match the grants for which AuthenticationHandlerFactory wraps the
                // ClientAuthorisation. The other grants leave Type as None.
                switch (oauth_options.GrantType)
                {
                    case Integrations.Authentication.OAuth2.OAuth2GrantTypes.Implicit:
                        authorisation_parameters.Type = InteractiveAuthorisationTypes.OAuth2;
                        authorisation_parameters.OAuth2 = new OAuth2AuthorisationParameters();
                        authorisation_parameters.OAuth2.AuthorizationEndpointUri =
                            oauth_options.AuthorisationEndpoint;
                        authorisation_parameters.OAuth2.TokenEndpointUri = oauth_options.TokenEndpoint;
                        authorisation_parameters.OAuth2.RedirectUri = oauth_options.RedirectUri;
                        authorisation_parameters.OAuth2.ClientId = oauth_options.ClientId;
                        authorisation_parameters.OAuth2.ClientSecret = oauth_options.ClientSecret;
                        authorisation_parameters.OAuth2.GrantType = OAuth2GrantTypes.AuthorizationCode;
                        // Scopes are joined with single spaces into one string, for example two
                        // scopes "a" and "b" become "a b".
                        authorisation_parameters.OAuth2.Scope = string.Join(" ", oauth_options.OAuthScopes);
                        break;

                    case Integrations.Authentication.OAuth2.OAuth2GrantTypes.AuthorizationCodePkce:
                        authorisation_parameters.Type = InteractiveAuthorisationTypes.OAuth2;
                        authorisation_parameters.OAuth2 = new OAuth2AuthorisationParameters();
                        authorisation_parameters.OAuth2.AuthorizationEndpointUri =
                            oauth_options.AuthorisationEndpoint;
                        authorisation_parameters.OAuth2.RedirectUri = oauth_options.RedirectUri;
                        authorisation_parameters.OAuth2.ClientId = oauth_options.ClientId;
                        authorisation_parameters.OAuth2.GrantType = OAuth2GrantTypes.Implicit;
                        authorisation_parameters.OAuth2.Scope = string.Join(" ", oauth_options.OAuthScopes);
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Any exception, whether from reading settings, building the client or the request, is
        /// logged and turned into a FAILED_CHECK_PRINT result rather than thrown to the caller.
        /// </summary>
        public ActionResult CheckUserAuth(IContext context, ISettings connection_settings,
            ClientAuthorisation client_authorisation)
        {
            try
            {
                (StatusCodes status, string message) =
                    CreateApiClient<AccountsPayableOcrClient>(context, connection_settings, client_authorisation,
                        out AccountsPayableOcrClient api_client);
                // A non-success status from CreateApiClient is passed back with its message, and
                // no request is made.
                if (status != StatusCodes.SUCCESS)
                {
                    return new ActionResult(status, message);
                }

                // The GST-code list call is only a probe: its data is ignored, and only its status
                // shows whether authentication worked. The async call is waited on synchronously
                // because this method returns a plain ActionResult.
                ApiResponseListOfGstCodeData response =
                    api_client.GetGstCodesAsync().GetAwaiter().GetResult();
                // The null-conditional check makes a null response count as a failure, and the
                // failure result then carries null errors.
                if (response?.Status == ApiResponseListOfGstCodeDataStatus.Success)
                {
                    return new ActionResult(StatusCodes.SUCCESS);
                }

                return new ActionResult(StatusCodes.FAILED_CHECK_PRINT, response?.Errors);
            }
            catch (Exception ex)
            {
                // The full exception text goes to the log, while the returned result carries only
                // the message, prefixed so that the source of the failure is clear.
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.FAILED_CHECK_PRINT, "CheckUserAuth Ex: " + ex.Message);
            }
        }
    }
}
