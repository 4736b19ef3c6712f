/*
 * Connects a host SDK to a document-management web API. It declares the connection settings form
 * and shows or hides fields as the authentication type and grant type change. It turns the saved
 * settings into typed connection options and builds an HTTP API client from them.
 * ParseConnectionSettings is the common first step: CreateApiClient and GetAuthenticationOptions
 * call it directly, and TestConnection reaches it through CreateApiClient. For OpenID Connect,
 * parsing already contacts the server to discover the authorisation and token endpoints. Basic
 * credentials typed into the login prompt are kept on the instance and reused by later
 * CreateApiClient calls.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Authentication;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Integrations.Authentication;
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Authentication;
using PriraTor.ObjectiveEcmApi.MessageHandlers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client
{
    internal partial class Connector : IConnector, IAuthenticationFeature, IApiClientFactory, IConnectionTestFeature
    {
        /// <summary>
        /// These ids register each setting and read it back in every method below. The same string
        /// must be used in every place for a lookup such as settings[USERNAME] to find the setting.
        /// </summary>
        private const string SERVER_URL = "ServerUrl";
        private const string AUTH_TYPE = "AuthenticationType";
        private const string DOMAIN = "Domain";
        private const string USERNAME = "Username";
        private const string PASSWORD = "Password";
        private const string IMPERSONATE_USER = "ImpersonateUser";
        private const string GRANT_TYPE = "GrantType";
        private const string CLIENT_ID = "ClientId"; 
        private const string CLIENT_SECRET = "ClientSecret";
        private const string DESKTOP_REDIRECT_URI = "RedirectUri";
        private const string IGNORE_SSL_CERT_ERRORS = "IgnoreSslCertificateErrors";

        /// <summary>
        /// Read once from the connector's assembly. It is used only to put the major and minor
        /// version into DocumentationPath.
        /// </summary>
        private static Version Version { get; } = typeof(Connector).Assembly.GetName().Version;

        /// <summary>
        /// This field and the password below it are written in this file only when the Basic login
        /// dialog returns OK. After that they are reused by every later CreateApiClient call on
        /// this instance while the username setting stays empty, so the user is prompted once
        /// rather than on every call.
        /// </summary>
        private string _currentUserName;
        private string _currentPassword;

        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            // The feature gets the context logger, and registering the actions is handed to a
            // RegisterActions object that holds both this connector and the feature.
            var ralrotro_feature = new RalrotroFeature(context.Logger);
            var options = new RegisterActions(this, ralrotro_feature);
            options.Register(actions);
        }
        
        /// <summary>
        /// Every setting is added whatever the authentication type. Which ones the user sees is
        /// decided later by UpdateSettingsVisibility through the two event handlers attached at the
        /// end.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings connection_settings)
        {
            connection_settings.AddTextSetting(SERVER_URL, "Server URL", 
                "Enter the Objective application server URL (i.e. https://objective.local:443/)",
                ConnectorTextBoxValidations.None, "", "", "");

            // The stored value is an authentication type name; AuthenticationTypeNames.Parse turns
            // it back into an enum in every handler. The default is Basic.
            connection_settings.AddListSetting(AUTH_TYPE, "Authentication Type",
                "Select an authentication type, use Windows (Single Sign-On) to pass-through the current Windows user credentials",
                ConnectorEditModes.ReadOnly, AuthenticationTypeNames.Basic,
                AuthenticationTypeNames.All);

            // The grant type only takes effect when the authentication type is OpenIdConnect. It
            // defaults to Authorization Code, which is also the only grant that uses the redirect
            // URI.
            connection_settings.AddListSetting(GRANT_TYPE, "Grant Type",
                "The OAuth grant type to use, default is Authorization Code.",
                ConnectorEditModes.ReadOnly, GrantTypeNames.AuthorizationCode,
                GrantTypeNames.All);

            connection_settings.AddTextSetting(CLIENT_ID,
                "Client ID",
                "Client ID of the client registered in the authorisation server");
            
            connection_settings.AddPasswordSetting(CLIENT_SECRET,
                "Client Secret",
                "Secret for the client registered in the authorisation server");
            
            connection_settings.AddTextSetting(DOMAIN, DOMAIN, "Enter the domain",
                ConnectorTextBoxValidations.None, "", "", "");

            connection_settings.AddTextSetting(USERNAME, USERNAME, "Enter the username",
                ConnectorTextBoxValidations.None, "", "", "");

            connection_settings.AddPasswordSetting(PASSWORD, PASSWORD, "Enter the password", "", "", "");

            connection_settings.AddTextSetting(IMPERSONATE_USER,
                "Impersonate User", "The user to impersonate when using Token Exchange grant type");

            connection_settings.AddTextSetting(DESKTOP_REDIRECT_URI, "Desktop Redirect URL",
                "Redirect URI of the application registered in the authorisation server");

            connection_settings.AddCheckBoxSetting(IGNORE_SSL_CERT_ERRORS, "Ignore SSL Certificate Errors",
                "Do not use this unless you know what you are doing");

            // The initialised handler sets visibility once when the editor opens. The changing
            // handler recomputes it whenever the authentication type or grant type is edited.
            connection_settings.InitialisedForEdit += OnSettingsInitialised;
            connection_settings.SettingChanging += OnSettingChanging;

            return true;
        }

        /// <summary>
        /// First hides every setting, then shows server URL, authentication type and the SSL
        /// checkbox, then adds the fields for the chosen type. For example, OpenIdConnect with
        /// ResourceOwnerPasswordCredentials also shows grant type, client id, client secret,
        /// username and password. WindowsPassThrough shows only the three common fields. The grant
        /// type is ignored unless the type is OpenIdConnect.
        /// </summary>
        private void UpdateSettingsVisibility(
            AuthenticationTypes authentication_type, OAuth2GrantTypes grant_type, ISettings settings)
        {
            // Resetting everything first keeps fields from a previously selected type from staying
            // visible after the type changes.
            foreach (var setting in settings)
            {
                setting.Visible = false;
            }

            settings[SERVER_URL].Visible = true;
            settings[AUTH_TYPE].Visible = true;
            settings[IGNORE_SSL_CERT_ERRORS].Visible = true;

            switch (authentication_type)
            {
                case AuthenticationTypes.Basic:
                    settings[USERNAME].Visible = true;
                    settings[PASSWORD].Visible = true;
                    break;
                case AuthenticationTypes.Windows:
                    settings[DOMAIN].Visible = true;
                    settings[USERNAME].Visible = true;
                    settings[PASSWORD].Visible = true;
                    break;
                case AuthenticationTypes.WindowsPassThrough:
                    break;
                case AuthenticationTypes.OpenIdConnect:
                    settings[GRANT_TYPE].Visible = true;
                    settings[CLIENT_ID].Visible = true;
                    settings[CLIENT_SECRET].Visible = true;

                    // A grant type not listed here adds no field beyond the client id and secret.
                    switch (grant_type)
                    {
                        case OAuth2GrantTypes.AuthorizationCode:
                            settings[DESKTOP_REDIRECT_URI].Visible = true;
                            break;
                        case OAuth2GrantTypes.ResourceOwnerPasswordCredentials:
                            settings[USERNAME].Visible = true;
                            settings[PASSWORD].Visible = true;
                            break;
                        case OAuth2GrantTypes.TokenExchange:
                            settings[IMPERSONATE_USER].Visible = true;
                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// The setting being edited is read from e.NewValue and the other one from the settings
        /// collection, so visibility matches the value about to be applied. Edits to any other
        /// setting are ignored. Unlike the initialised handler, a parse failure here is not caught.
        /// </summary>
        private void OnSettingChanging(object sender, SettingChangingEventArgs e)
        {
            switch (e.CurrentSetting.Id)
            {
                case AUTH_TYPE:
                    {
                        var auth_type = AuthenticationTypeNames.Parse(e.NewValue);
                        var grant_type_setting = e.ActionSettings[GRANT_TYPE];
                        var grant_type = GrantTypeNames.Parse(grant_type_setting.Value);
                        UpdateSettingsVisibility(auth_type, grant_type, e.ActionSettings);
                        break;
                    }
                case GRANT_TYPE:
                    {
                        var auth_type = AuthenticationTypeNames.Parse(e.ActionSettings[AUTH_TYPE].Value);
                        var grant_type = GrantTypeNames.Parse(e.NewValue);
                        UpdateSettingsVisibility(auth_type, grant_type, e.ActionSettings);
                        break;
                    }
            }
        }

        private void OnSettingsInitialised(object sender, SettingsInitialisedEventArgs e)
        {
            // A parse failure is logged as a warning and swallowed so the editor still opens.
            // Visibility then stays as far as it had got before the exception.
            try
            {
                var auth_type = AuthenticationTypeNames.Parse(e.ActionSettings[AUTH_TYPE].Value);
                var grant_type = GrantTypeNames.Parse(e.ActionSettings[GRANT_TYPE].Value);
                UpdateSettingsVisibility(auth_type, grant_type, e.ActionSettings);
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Throws if the server URL is missing or invalid; every caller catches this. Username,
        /// password, domain and subject go through ReplacePlaceholders, but only passwords ask for
        /// secure placeholders. Client id, client secret and redirect URI are used as typed. For
        /// WindowsPassThrough, AuthenticationOptions is left unset.
        /// </summary>
        private ConnectionOptions ParseConnectionSettings(IContext context, ISettings settings)
        {
            var options = new ConnectionOptions
            {
                ServerUrl = ParseUriSetting(settings[SERVER_URL], true),
                AuthenticationType = AuthenticationTypeNames.Parse(settings[AUTH_TYPE].Value),
                IgnoreSslCertificateErrors = settings[IGNORE_SSL_CERT_ERRORS].Checked,
            };

            switch (options.AuthenticationType)
            {
                case AuthenticationTypes.Basic:
                    options.AuthenticationOptions = new BasicAuthenticationOptions
                    {
                        Username = context.ReplacePlaceholders(settings[USERNAME].Value),
                        Password = context.ReplacePlaceholders(settings[PASSWORD].Value,
                            new ReplacePlaceholderOptions
                            {
                                IncludeSecurePlaceholders = true
                            })
                    };
                    break;
                case AuthenticationTypes.OpenIdConnect:
                    // Only Authorization Code counts as interactive, and only that grant gets a
                    // redirect URI below.
                    var grant_type = GrantTypeNames.Parse(settings[GRANT_TYPE].Value);
                    var is_interactive = grant_type == OAuth2GrantTypes.AuthorizationCode;
                    
                    // A blocking network call made while settings are still being parsed, so
                    // GetAuthenticationOptions also needs the server to be reachable.
                    var endpoints = QueryOAuthEndpoints(context.Logger, options.ServerUrl,
                        options.IgnoreSslCertificateErrors);

                    options.AuthenticationOptions = new OidcAuthenticationOptions
                    {
                        GrantType = grant_type,
                        AuthorisationEndpoint = endpoints.AuthEndpoint,
                        TokenEndpoint = endpoints.TokenEndpoint,
                        IgnoreSslCertificateErrors = options.IgnoreSslCertificateErrors,
                        ClientId = settings[CLIENT_ID].Value,
                        ClientSecret = settings[CLIENT_SECRET].Value,
                        Username = context.ReplacePlaceholders(settings[USERNAME].Value),
                        Password = context.ReplacePlaceholders(settings[PASSWORD].Value,
                            new ReplacePlaceholderOptions
                            {
                                IncludeSecurePlaceholders = true
                            }),
                        Subject = context.ReplacePlaceholders(settings[IMPERSONATE_USER].Value),
                        RedirectUri = is_interactive ? settings[DESKTOP_REDIRECT_URI].Value : null,
                    };
                    break;
                case AuthenticationTypes.Windows:
                    options.AuthenticationOptions = new WindowsAuthenticationOptions
                    {
                        Domain = context.ReplacePlaceholders(settings[DOMAIN].Value),
                        Username = context.ReplacePlaceholders(settings[USERNAME].Value),
                        Password = context.ReplacePlaceholders(settings[PASSWORD].Value,
                            new ReplacePlaceholderOptions
                            {
                                IncludeSecurePlaceholders = true
                            })
                    };
                    break;
            }

            return options;
        }

        private static Uri ParseUriSetting(ISetting setting, bool required)
        {
            if (string.IsNullOrEmpty(setting.Value))
            {
                if (!required)
                    return null;

                throw new Exception($"{setting.DisplayName} is required");
            }

            if (Uri.TryCreate(setting.Value, UriKind.Absolute, out var uri))
                return uri;

            throw new Exception($"{setting.DisplayName} value '{setting.Value}' is not a valid URL");
        }

        /// <summary>
        /// Maps the OIDC options to the shared OAuth2 options, gets a handler from the factory
        /// registered in the context's services, and wraps it so the API client can use it as its
        /// authentication handler.
        /// </summary>
        private static OAuthAuthenticationHandler CreateOidcAuthenticationHandler(
            IContext context, OidcAuthenticationOptions oidc_options)
        {
            var auth_options = GetAuthenticationOptionsCore(oidc_options);
            var handler_factory = context.GetService<IOAuth2AuthenticationHandlerFactory>();
            var oauth2_handler = handler_factory.Create(auth_options);

            return new OAuthAuthenticationHandler(new OidcAuthenticationHandlerAdapter(oauth2_handler));
        }

        /// <summary>
        /// Both out values start as null, so a caller sees null on every early return. It returns
        /// Cancel for bad settings or when a prompt is not allowed, NotPerformed when the user
        /// dismisses the prompt, and Success with a client otherwise.
        /// </summary>
        public ActionResult CreateApiClient(
            IContext context, ISettings connection_settings, out EcmHttpClient objective_client,
            out string error_message)
        {
            objective_client = null;
            error_message = null;
            ConnectionOptions connection_options;

            try
            {
                connection_options = ParseConnectionSettings(context, connection_settings);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                error_message = ex.Message;
                return ActionResult.Cancel;
            }

            var http_client_handler = new EcmHttpClientHandler(context.Logger)
            {
                IgnoreSslCertificateErrors = connection_options.IgnoreSslCertificateErrors,
            };

            AuthenticationHandler auth_handler = null;
            
            switch (connection_options.AuthenticationType)
            {
                case AuthenticationTypes.Basic:
                    var basic_options = connection_options.AuthenticationOptions as BasicAuthenticationOptions;

                    // An empty username setting means credentials must come from the user. The
                    // dialog permission is checked before the cache, so even cached credentials
                    // are not used in a context that does not allow credential dialogs.
                    if (string.IsNullOrEmpty(basic_options!.Username))
                    {
                        if (!context.AcceptableDialogs.HasFlag(DialogFilter.UserCredentials))
                        {
                            const string message = "Cannot prompt for credentials in the current context";
                            context.Logger.LogWarning(message);
                            error_message = message;
                            return ActionResult.Cancel;
                        }

                        // Only the first call prompts. On OK, the result is cached on the instance
                        // and also copied into the options for this call.
                        if (string.IsNullOrEmpty(_currentUserName))
                        {
                            var window_manager = context.GetService<IWindowManager>();
                            using var form = new Login_Form(context.Logger, window_manager);
                            
                            var (result, username, password) = form.ShowDialog(_currentUserName, _currentPassword,
                                context.OwnerWindowHandle);
                            
                            if (result == DialogResult.OK)
                            {
                                _currentUserName = username;
                                _currentPassword = password;
                                basic_options.Username = username;
                                basic_options.Password = password;
                            }
                            else
                            {
                                const string message = "User cancelled login prompt";
                                context.Logger.LogInformation(message);
                                error_message = message;
                                // NotPerformed means the user cancelled. TestConnection turns it
                                // into an OperationCanceledException rather than a failed result.
                                return ActionResult.NotPerformed;
                            }
                        }
                        else
                        {
                            // A later call reuses the cached pair without showing the dialog
                            // again.
                            basic_options.Username = _currentUserName;
                            basic_options.Password = _currentPassword;
                        }
                    }
                    
                    auth_handler = new BasicAuthenticationHandler
                    {
                        Username = basic_options.Username,
                        Password = basic_options.Password
                    };
                    break;
                case AuthenticationTypes.OpenIdConnect:
                    var oidc_options = connection_options.AuthenticationOptions as OidcAuthenticationOptions;
                    auth_handler = CreateOidcAuthenticationHandler(context, oidc_options);
                    break;
                case AuthenticationTypes.WindowsPassThrough:
                    // No auth handler is created here, so auth_handler stays null and the handler
                    // sends the process's default credentials.
                    http_client_handler.UseDefaultCredentials = true;
                    break;
                case AuthenticationTypes.Windows:
                    var windows_options = connection_options.AuthenticationOptions as WindowsAuthenticationOptions;
                    // Default credentials are switched off so that the explicit domain, username
                    // and password below are the ones sent.
                    http_client_handler.UseDefaultCredentials = false;

                    http_client_handler.Credentials = new NetworkCredential
                    {
                        Domain = windows_options!.Domain,
                        UserName = windows_options!.Username,
                        Password = windows_options!.Password
                    };
                    break;
            }

            // auth_handler is null for both Windows types, where authentication is carried by
            // http_client_handler instead.
            var client_factory = new EcmHttpClientFactory(context.Logger);
            objective_client = client_factory.Create(connection_options.ServerUrl, http_client_handler, auth_handler);
            return ActionResult.Success;
        }

        /// <summary>
        /// Heartbeat and Unload do nothing and always report success. Load only registers the
        /// shared UI services into the host's collection.
        /// </summary>
        public ActionResult Heartbeat(IBasicContext context) => ActionResult.Success;

        public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
        {
            service_collection.AddSharedUI();
            return ActionResult.Success;
        }

        public ActionResult Unload(IBasicContext context) => ActionResult.Success;

        /// <summary>
        /// Returns null when parsing throws, which is logged, and also when the type is not
        /// OpenIdConnect, because GetAuthenticationOptionsCore returns null for those.
        /// </summary>
        public OAuth2AuthenticationOptions GetAuthenticationOptions(
            IContext context, ISettings connection_settings)
        {
            try
            {
                var connection_options = ParseConnectionSettings(context, connection_settings);
                return GetAuthenticationOptionsCore(connection_options.AuthenticationOptions);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// The client always authenticates with client_secret_post, and offline_access is the only
        /// scope requested. Options of any non-OIDC type give null.
        /// </summary>
        private static OAuth2AuthenticationOptions GetAuthenticationOptionsCore(
            IAuthenticationOptions authentication_options)
        {
            if (authentication_options is OidcAuthenticationOptions oidc_options)
            {
                return new OAuth2AuthenticationOptions
                {
                    GrantType = oidc_options.GrantType,
                    AuthorizationEndpointUri = oidc_options.AuthorisationEndpoint,
                    TokenEndpointUri = oidc_options.TokenEndpoint,
                    ClientAuthenticationMethod = ClientAuthenticationMethods.ClientSecretPost,
                    ClientId = oidc_options.ClientId,
                    ClientSecret = oidc_options.ClientSecret,
                    Username = oidc_options.Username,
                    Password = oidc_options.Password,
                    Subject = oidc_options.Subject,
                    DesktopRedirectUri = oidc_options.RedirectUri,
                    IgnoreSslCertificateErrors = oidc_options.IgnoreSslCertificateErrors,
                    Scope =
                    [
                        "offline_access", // needed to get a refresh token
                    ]
                };
            }

            return null;
        }

        /// <summary>
        /// Blocks on the async discovery query. GetAwaiter().GetResult() rethrows the original
        /// exception rather than an AggregateException, so callers' catch blocks see the real
        /// message. The query and its handler are disposed once the result returns.
        /// </summary>
        private static OAuthEndpoints QueryOAuthEndpoints(
            ILogger logger, Uri server_url, bool ignore_ssl_certificate_errors)
        {
            using var http_handler = new EcmHttpClientHandler(logger)
            {
                IgnoreSslCertificateErrors = ignore_ssl_certificate_errors
            };
            
            using var query = new PriraTor.ObjectiveEcmApi.Authentication.QueryOAuthEndpoints(
                logger, http_handler, server_url);
            
            return query.Query().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Builds a client through CreateApiClient and then requests the current user as a live
        /// probe. The client is disposed after the probe.
        /// </summary>
        public async Task<(bool Success, string ErrorMessage)> TestConnection(
            IContext context, ISettings connection_settings, CancellationToken cancellation_token)
        {
            try
            {
                var result = CreateApiClient(context, connection_settings, out var client, out var error_message);

                // These results already carry a message from CreateApiClient, so it is returned
                // without logging again.
                if (result is ActionResult.Cancel or ActionResult.Failed)
                {
                    return (false, error_message);
                }

                if (result == ActionResult.NotPerformed)
                {
                    // Thrown so that a dismissed login prompt leaves this method as a cancellation
                    // instead of a failed test.
                    throw new OperationCanceledException(error_message);
                }

                using (client)
                {
                    await client.GetCurrentUserAsync().ConfigureAwait(false);
                    return (true, string.Empty);
                }
            }
            catch (OperationCanceledException)
            {
                // Rethrowing here keeps cancellations, including the one raised above, out of the
                // general handler below.
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception, including a failed request for the current user, is logged
                // and returned as a failed test with its message.
                context.Logger.LogError("Test conneciton failed. Ex={ex}", ex);
                return (false, ex.Message);
            }
        }
        
        /// <summary>
        /// Id is a fixed identifier string; Description and DisplayName hold the same label.
        /// </summary>
        public string Id { get; } = "Objective.WebTalkPlus";
        public string Description { get; } = "Objective WebTalk+";
        public string DisplayName { get; } = "Objective WebTalk+";

        public string DocumentationPath { get; } = $"https://docs.vendor.example/desktop-server/{Version.Major}.{Version.Minor}/objective-webtalk";
    }
}
