/*
 * Links a connector SDK host to an IMAP server. It registers the import, output and upload
 * actions, defines the connection settings, and keeps their visibility matched to the chosen
 * authentication and grant type. ParseConnectionSettings is the shared path from stored settings
 * to EmailConnectionOptions: it reads server, port and security, then builds either a login
 * handler or an XOAuth2 handler. ParseOAuthAuthenticationOptions serves both that path and
 * GetAuthenticationOptions, so the OAuth rules live in one place. TestConnection runs the whole
 * path against a live ImapSession.
 */
using ImapConnector.Client.Actions;
using ImapConnector.Client.Authentication;
using ImapConnector.Imap;
using ImapConnector.Imap.Authentication;
using ImapConnector.Types;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Integrations.Authentication;
using PriraTor.Integrations.Authentication.OAuth2;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace ImapConnector.Client
{
    /// <summary>
    /// Holds no mutable instance state: the fields are constants or static and the properties are
    /// get-only, so every member works only from its arguments.
    /// </summary>
    internal class Connector : IConnector, IAuthenticationFeature, IConnectionTestFeature
    {
        /// <summary>
        /// Setting ids, used both when the settings are defined and as the keys every later lookup
        /// reads them by, so a definition and its lookups always share the same string.
        /// </summary>
        private const string SERVER = "Server";
        private const string PORT = "Port";
        private const string USERNAME = "Username";
        private const string PASSWORD = "Password";
        private const string SECURITY = "SecurityType";
        private const string AUTHENTICATION_TYPE = "AuthenticationType";
        private const string GRANT_TYPE = "GrantType";
        private const string CLIENT_ID = "ClientId";
        private const string CLIENT_SECRET = "ClientSecret";
        private const string AUTHORISATION_ENDPOINT = "AuthorisationEndpoint";
        private const string TOKEN_ENDPOINT = "TokenEndpoint";
        private const string DESKTOP_REDIRECT_URI = "DesktopRedirectUri";
        private const string SCOPES = "Scopes";

        /// <summary>
        /// Token endpoints that mark a configuration as Google. Matching one adds extra
        /// authorization parameters and turns on refresh-token reuse in
        /// ParseOAuthAuthenticationOptions.
        /// </summary>
        private static readonly Uri[] _googleTokenEndpoints = new Uri[]
        {
            new Uri("https://oauth2.googleapis.com/token"),
            new Uri("https://www.googleapis.com/oauth2/v3/token")
        };

        public string Id { get; } = "IMAP";

        public string DisplayName { get; } = "IMAP";

        public string Description { get; } = "IMAP v4 Connector";

        /// <summary>
        /// Never assigned, so it stays null.
        /// </summary>
        public string DocumentationPath { get; }

        /// <summary>
        /// Registers five action kinds. The job and routing outputs share the
        /// AppendEmailFileToMailboxOutput class, and each factory lambda builds a new instance
        /// whenever it is called. Both import providers get a default ActionDescription.
        /// </summary>
        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            actions.RegisterType<IJobImportDocuments, JobImportDocumentsProvider>(() => new JobImportDocumentsProvider(),
                new ActionDescription());

            actions.RegisterType<IJobOutputDocument, AppendEmailFileToMailboxOutput>(() => new AppendEmailFileToMailboxOutput(),
                new ActionDescription("AppendEmailFileToMailbox", "Append Email File to Mailbox",
                    "Appends the output document as an email to an IMAP mailbox. The output document must be of mime type RFC-822."));

            actions.RegisterType<IRoutingImportDocuments, RoutingImportDocumentsProvider>(() => new RoutingImportDocumentsProvider(),
                new ActionDescription());

            actions.RegisterType<IRoutingOutputDocument, AppendEmailFileToMailboxOutput>(() => new AppendEmailFileToMailboxOutput(),
                new ActionDescription("AppendEmailFileToMailbox", "Append Email File to Mailbox",
                    "Appends the output document as an email to an IMAP mailbox. The output document must be of mime type RFC-822."));

            actions.RegisterType<IAsyncUploadDocument, AppendEmailFileToMailboxUpload>(() => new AppendEmailFileToMailboxUpload(),
                new ActionDescription("AppendEmailFileToMailbox", "Append Email File to Mailbox",
                    "Appends the upload document as an email to an IMAP mailbox. The upload document must be of mime type RFC-822."));
        }

        /// <summary>
        /// Defines every connection setting with its default: port 143, no security, Login and
        /// Authorization Code. The grant-type default is a literal string, so it must be one that
        /// GrantTypeNames.Parse accepts, because the edit handlers parse it even when Login is
        /// selected.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings connection_settings)
        {
            connection_settings.AddTextSetting(SERVER, SERVER, "Enter the IMAP server hostname or IP address");
            connection_settings.AddTextSetting(PORT, PORT, "Enter the IMAP server's port (usually 143)", ConnectorTextBoxValidations.NumericDigitsOnly, "143");

            connection_settings.AddListSetting(SECURITY, "Security type", "Select the security type to use when connecting to the IMAP Server, default is None",
                ConnectorEditModes.ComboBox, SecurityTypesConverter.ToName(SecurityTypes.NoSecurity),
                SecurityTypesConverter.GetNames());

            connection_settings.AddListSetting(AUTHENTICATION_TYPE, "Authentication Type",
                "Select an authentication type, default is Login.", ConnectorEditModes.ComboBox,
                AuthenticationTypeNames.LOGIN, AuthenticationTypeNames.ALL);

            connection_settings.AddListSetting(GRANT_TYPE, "Grant Type",
                "The OAuth grant type to use, default is Authorization Code.", ConnectorEditModes.ComboBox,
                "Authorization Code", GrantTypeNames.ALL);

            connection_settings.AddTextSetting(AUTHORISATION_ENDPOINT, "Authorisation Endpoint", "The authorisation endpoint of the authorisation server");
            connection_settings.AddTextSetting(TOKEN_ENDPOINT, "Token Endpoint", "The token endpoint of the authorisation server");
            connection_settings.AddTextSetting(SCOPES, SCOPES, "Scopes to request from the authorisation server. Use a single whitespace to delimit scopes (e.g. https://outlook.office.com/IMAP.AccessAsUser.All offline_access)");
            connection_settings.AddTextSetting(DESKTOP_REDIRECT_URI, "Desktop Redirect URL", "Redirect URI of the application registered in the authorisation server");
            connection_settings.AddTextSetting(CLIENT_ID, "Client ID", "Client ID of the client registered in the authorisation server");
            connection_settings.AddPasswordSetting(CLIENT_SECRET, "Client Secret", "Secret for the client registered in the authorisation server");

            connection_settings.AddTextSetting(USERNAME, USERNAME, "Enter the IMAP username");
            connection_settings.AddPasswordSetting(PASSWORD, PASSWORD, "Enter the IMAP user password");

            // Visibility is not set here. It is applied when the settings are opened for edit and
            // again each time the authentication or grant type changes.
            connection_settings.InitialisedForEdit += OnSettingsInitialised;
            connection_settings.SettingChanging += OnSettingChanging;

            return true;
        }

        /// <summary>
        /// Sets the starting visibility from the stored values. A stored authentication type other
        /// than "Login" or "OAuth" makes AuthenticationTypeNames.Parse throw here.
        /// </summary>
        private void OnSettingsInitialised(object? sender, SettingsInitialisedEventArgs e)
        {
            var authentication_type = AuthenticationTypeNames.Parse(e.ActionSettings[AUTHENTICATION_TYPE].Value);
            var grant_type = GrantTypeNames.Parse(e.ActionSettings[GRANT_TYPE].Value);
            UpdateSettingsVisibility(authentication_type, grant_type, e.ActionSettings);
        }

        private void OnSettingChanging(object? sender, SettingChangingEventArgs e)
        {
            // The setting being changed is read from NewValue and the other one from the stored
            // settings, so visibility follows the incoming choice. Changes to any other setting
            // leave visibility as it is.
            switch (e.CurrentSetting.Id)
            {
                case AUTHENTICATION_TYPE:
                    {
                        var authentication_type = AuthenticationTypeNames.Parse(e.NewValue);
                        var grant_type = GrantTypeNames.Parse(e.ActionSettings[GRANT_TYPE].Value);
                        UpdateSettingsVisibility(authentication_type, grant_type, e.ActionSettings);
                        break;
                    }

                case GRANT_TYPE:
                    {
                        var authentication_type = AuthenticationTypeNames.Parse(e.ActionSettings[AUTHENTICATION_TYPE].Value);
                        var grant_type = GrantTypeNames.Parse(e.NewValue);
                        UpdateSettingsVisibility(authentication_type, grant_type, e.ActionSettings);
                        break;
                    }
            }
        }

        /// <summary>
        /// Hides every setting first, then shows the common ones and those the choice needs, so
        /// nothing left over from an earlier choice stays visible. For example, OAuth with
        /// ClientCredentials shows grant type, client ID, scopes, token endpoint and client secret,
        /// while password, authorisation endpoint and redirect URI stay hidden.
        /// </summary>
        private void UpdateSettingsVisibility(AuthenticationTypes authentication_type, OAuth2GrantTypes grant_type,
            ISettings settings)
        {
            foreach (var setting in settings)
                setting.Visible = false;

            settings[SERVER].Visible = true;
            settings[PORT].Visible = true;
            settings[SECURITY].Visible = true;
            settings[AUTHENTICATION_TYPE].Visible = true;
            settings[USERNAME].Visible = true;

            switch (authentication_type)
            {
                case AuthenticationTypes.Login:
                    settings[PASSWORD].Visible = true;
                    break;

                case AuthenticationTypes.OAuth:
                    settings[GRANT_TYPE].Visible = true;
                    settings[CLIENT_ID].Visible = true;
                    settings[SCOPES].Visible = true;
                    // A grant type not listed here shows only the OAuth settings already made
                    // visible above.
                    switch (grant_type)
                    {
                        case OAuth2GrantTypes.AuthorizationCode:
                            settings[AUTHORISATION_ENDPOINT].Visible = true;
                            settings[TOKEN_ENDPOINT].Visible = true;
                            settings[CLIENT_SECRET].Visible = true;
                            settings[DESKTOP_REDIRECT_URI].Visible = true;
                            break;

                        case OAuth2GrantTypes.ClientCredentials:
                            settings[TOKEN_ENDPOINT].Visible = true;
                            settings[CLIENT_SECRET].Visible = true;
                            break;

                        case OAuth2GrantTypes.ImplicitGrant:
                            settings[AUTHORISATION_ENDPOINT].Visible = true;
                            settings[DESKTOP_REDIRECT_URI].Visible = true;
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the options a session connects with. Port goes through int.Parse, so an empty,
        /// non-numeric or out-of-range value such as "99999999999" throws instead of falling back
        /// to 143. Only the username and password go through ReplacePlaceholders; server and port
        /// are used as stored.
        /// </summary>
        internal static EmailConnectionOptions ParseConnectionSettings(IContext context, ISettings connection_settings)
        {
            var connection_options = new EmailConnectionOptions();

            connection_options.Server = connection_settings[SERVER].Value;
            connection_options.Port = int.Parse(connection_settings[PORT].Value);
            connection_options.SecurityType = SecurityTypesConverter.FromName(connection_settings[SECURITY].Value);

            var authentication_type = AuthenticationTypeNames.Parse(connection_settings[AUTHENTICATION_TYPE].Value);

            switch (authentication_type)
            {
                case AuthenticationTypes.Login:
                    var login_authentication_options = ParseLoginAuthenticationOptions(context, connection_settings);
                    connection_options.AuthenticationHandler = new LoginAuthenticationHandler(context.Logger, login_authentication_options);
                    break;

                case AuthenticationTypes.OAuth:
                    // The OAuth handler comes from a factory resolved through the context's
                    // services. The username is passed separately to the XOAuth2 handler alongside
                    // it.
                    var username = context.ReplacePlaceholders(connection_settings[USERNAME].Value);
                    var authorization_options = ParseOAuthAuthenticationOptions(connection_settings);

                    var authentication_handler_factory = context.GetService<IOAuth2AuthenticationHandlerFactory>();
                    var authentication_handler = authentication_handler_factory.Create(authorization_options);

                    connection_options.AuthenticationHandler = new XOAuth2AuthenticationHandler(context.Logger, username, authentication_handler);
                    break;

                // AuthenticationTypeNames.Parse returns only Login or OAuth, so this guards enum
                // values it never produces.
                default:
                    throw new ArgumentException($"Unexpected authentication type: '{authentication_type}'");
            }

            return connection_options;
        }

        /// <summary>
        /// Only the password lookup passes IncludeSecurePlaceholders = true; the username uses the
        /// default placeholder options.
        /// </summary>
        private static LoginAuthenticationOptions ParseLoginAuthenticationOptions(IContext context, ISettings connection_settings)
        {
            return new LoginAuthenticationOptions
            {
                Username = context.ReplacePlaceholders(connection_settings[USERNAME].Value),
                Password = context.ReplacePlaceholders(connection_settings[PASSWORD].Value,
                    new ReplacePlaceholderOptions { IncludeSecurePlaceholders = true }),
            };
        }

        /// <summary>
        /// Checks only the endpoints the grant type needs. Authorization Code needs both endpoints,
        /// Implicit needs only the authorisation endpoint, and any other grant type, such as Client
        /// Credentials, needs only the token endpoint. A blank optional endpoint becomes null.
        /// </summary>
        private static OAuth2AuthenticationOptions ParseOAuthAuthenticationOptions(ISettings connection_settings)
        {
            var grant_type = GrantTypeNames.Parse(connection_settings[GRANT_TYPE].Value);

            var authorization_endpoint_required = grant_type == OAuth2GrantTypes.AuthorizationCode || grant_type == OAuth2GrantTypes.ImplicitGrant;
            var token_endpoint_required = grant_type != OAuth2GrantTypes.ImplicitGrant;

            // The token endpoint is parsed first because Google detection depends on it. As a
            // result, a bad token endpoint throws before the authorisation endpoint is checked.
            var token_endpoint = ParseUriSetting(connection_settings[TOKEN_ENDPOINT], token_endpoint_required);

            var is_google_authentication = IsGoogleAuthentication(token_endpoint);
            // A Google endpoint adds prompt=consent and access_type=offline to the authorization
            // request. Any other endpoint, or none, adds nothing.
            var authorization_endpoint_additional_parameters = is_google_authentication
                ? GenerateGoogleAdditionalParameters()
                : null;

            // Scopes are split on single spaces. "a b" gives two scopes, "a  b" gives an empty
            // scope between them, and an unset value leaves Scope null. Client authentication is
            // always basic, and refresh tokens are reused only for Google.
            return new OAuth2AuthenticationOptions
            {
                GrantType = grant_type,

                AuthorizationEndpointUri = ParseUriSetting(connection_settings[AUTHORISATION_ENDPOINT], authorization_endpoint_required),
                AuthorizationEndpointAdditionalParameters = authorization_endpoint_additional_parameters,

                TokenEndpointUri = token_endpoint,
                DesktopRedirectUri = connection_settings[DESKTOP_REDIRECT_URI].Value,
                ClientAuthenticationMethod = ClientAuthenticationMethods.BasicAuthentication,
                ClientId = connection_settings[CLIENT_ID].Value,
                ClientSecret = connection_settings[CLIENT_SECRET].Value,
                Scope = connection_settings[SCOPES].Value?.Split(' '),

                ReuseRefreshTokens = is_google_authentication,
            };
        }

        /// <summary>
        /// Uses Uri's equality operator, so a null endpoint, which comes from a blank optional
        /// setting, never matches either entry.
        /// </summary>
        private static bool IsGoogleAuthentication(Uri? token_endpoint)
        {
            return _googleTokenEndpoints.Any(x => x == token_endpoint);
        }

        private static Dictionary<string, string> GenerateGoogleAdditionalParameters()
        {
            return new Dictionary<string, string>
            {
                { "prompt", "consent" },
                { "access_type", "offline" }
            };
        }

        /// <summary>
        /// Blank means null or empty: if the setting is optional this returns null, and if it is
        /// required this throws, naming the setting's display name. A whitespace-only value is not
        /// blank and fails as an invalid URL. A relative value such as "/token" is also rejected,
        /// because only absolute URIs are accepted.
        /// </summary>
        private static Uri? ParseUriSetting(ISetting setting, bool required)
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
        /// Returns success without reading its arguments. Heartbeat, RecentDocumentProperties and
        /// Unload below do the same.
        /// </summary>
        public ActionResult ConnectorValue(IContext context, string value_name, string system_value)
        {
            return ActionResult.Success;
        }

        public ActionResult Heartbeat(IBasicContext context)
        {
            return ActionResult.Success;
        }

        public ActionResult RecentDocumentProperties(IContext context, IDocumentReferenceCollection document_references)
        {
            return ActionResult.Success;
        }

        /// <summary>
        /// Its only work is calling AddSharedUI on the host's service collection; it always reports
        /// success.
        /// </summary>
        public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
        {
            service_collection.AddSharedUI();

            return ActionResult.Success;
        }

        public ActionResult Unload(IBasicContext context)
        {
            return ActionResult.Success;
        }

        /// <summary>
        /// Returns null when the authentication type is Login. It also returns null, after logging
        /// a warning, when any setting fails to parse, so a bad endpoint shows up as missing
        /// options rather than as an exception.
        /// </summary>
        public OAuth2AuthenticationOptions GetAuthenticationOptions(IContext context, ISettings connection_settings)
        {
            try
            {
                var authentication_type = AuthenticationTypeNames.Parse(connection_settings[AUTHENTICATION_TYPE].Value);

                return authentication_type == AuthenticationTypes.OAuth
                    ? ParseOAuthAuthenticationOptions(connection_settings)
                    : null;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Tests the settings by connecting and listing mailboxes. A failed connect returns its own
        /// error without listing or disconnecting; otherwise the listing result decides the
        /// outcome. Any exception, including setting parse errors, becomes (false, message), and
        /// the using declaration disposes the session on every exit.
        /// </summary>
        public async Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
        {
            try
            {
                var connection_options = ParseConnectionSettings(context, connection_settings);

                using var imap_session = new ImapSession(context.Logger);

                var connection_result = await imap_session.ConnectAsync(connection_options)
                    .ConfigureAwait(false);

                if (!connection_result.Success)
                    return (connection_result.Success, connection_result.ErrorMessage);

                var mailboxes_result = await imap_session.GetMailboxesAsync()
                    .ConfigureAwait(false);

                // Runs whether or not listing succeeded, and its result is not checked.
                await imap_session.DisconnectAsync()
                    .ConfigureAwait(false);

                return (mailboxes_result.Success, mailboxes_result.ErrorMessage);
            }
            catch (Exception ex)
            {
                return (false, ex.Message);
            }
        }
    }
}
