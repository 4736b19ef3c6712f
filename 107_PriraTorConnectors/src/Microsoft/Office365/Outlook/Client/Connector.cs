/*
 * Registers the Office 365 Outlook actions with the host, defines the connection settings shown in
 * the editor, and turns those settings into OAuth2 options and an authenticated OutlookClient. Raw
 * ISettings go through LoadSettings into a ConnectionSettings, then GetOAuthClientFromSettings
 * picks the credentials and scopes, GetAuthenticationOptionsCore builds the endpoint options, and
 * the host's handler factory produces the handler that each OutlookClient is built on. Editor
 * events subscribed in SettingDefinitions show or hide fields as the registration and grant type
 * change, and open the admin consent page on request. TestConnection checks the built client
 * either as the signed-in user or, for application permissions, as the service principal named in
 * the access token.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary;
using PriraTor.Connectors.Microsoft.Office365.Outlook.Authentication;
using PriraTor.Connectors.Microsoft.Office365.Outlook.Client.Actions;
using PriraTor.Connectors.Microsoft.Office365.Outlook.Library;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Shared.OAuthProxy;
using PriraTor.Integrations.Authentication;
using PriraTor.Integrations.Authentication.OAuth2;
using JetBrains.Annotations;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Client
{
    /// <summary>
    /// Implements the connector contract plus the authentication and connection-test features;
    /// every registered action is given this instance so it can call CreateClient with its own
    /// settings.
    /// </summary>
    public class Connector : IConnector, IAuthenticationFeature, IConnectionTestFeature
    {
        /// <summary>
        /// Setting keys shared by SettingDefinitions, LoadSettings and the editor handlers; a key
        /// changed in one place must change in all of them or the indexer lookups will not match.
        /// </summary>
        private const string OAUTH_REGISTRATION = "OAuthRegistration";
        private const string TENANT_ID = "TenantId";
        private const string CLIENT_ID = "ClientId";
        private const string CLIENT_SECRET = "ClientSecret";
        private const string DESKTOP_REDIRECT_URI = "RedirectUri";
        private const string GRANT_TYPE = "AuthorisationType";
        private const string ALLOW_SHARED_MAILBOX = "AllowSharedMailbox";
        private const string ADMIN_CONSENT = "AdminConsent";
        /// <summary>
        /// Stored values of the OAuth Registration list, compared by exact string in the switch
        /// statements below.
        /// </summary>
        private const string INBUILT = "Inbuilt";
        private const string CUSTOM = "Custom";

        private static readonly string[] OAUTH_REGISTRATIONS = { INBUILT, CUSTOM };

        private static Version Version { get; } = typeof(Connector).Assembly.GetName().Version;

        public string Id { get; } = "Microsoft.Office365.Outlook";
        public string DisplayName { get; } = "Microsoft Office365 Outlook";
        public string Description { get; } = "Microsoft Office365 Outlook Connector";
        public string DocumentationPath { get; } = $"https://docs.product.example/desktop-server/{Version.Major}.{Version.Minor}/microsoft-office-365-outlook";

        /// <summary>
        /// Each registration pairs an action interface with a factory that passes this connector
        /// in. EmailRedirector is registered under both the job and routing import interfaces, and
        /// the append action under output and upload, reusing the same action ids across
        /// interfaces.
        /// </summary>
        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            actions.RegisterType<IJobImportDocuments, JobImportDocuments>(
                () => new JobImportDocuments(this),
                new ActionDescription("ImportDocuments", "Import Documents", "Import Documents for processing."));
            actions.RegisterType<IJobImportDocuments, EmailRedirector>(
                () => new EmailRedirector(this),
                new ActionDescription("EmailRedirector", "Redirect Emails to Mailbox Folder", "Redirects emails matching filters to another folder within the same mailbox."));
            actions.RegisterType<IJobOutputDocument, AppendEmailFileToMailboxOutput>(
                () => new AppendEmailFileToMailboxOutput(this),
                new ActionDescription("AppendEmailFileToMailbox", "Append Email File to Mailbox", "Appends the output document as an email to a mailbox. The output document must be of mime type RFC-822."));
            actions.RegisterType<IRoutingImportDocuments, RoutingImportDocuments>(
                () => new RoutingImportDocuments(this),
                new ActionDescription("ImportDocuments", "Route Import Documents", "Import Documents using Routing."));
            actions.RegisterType<IRoutingImportDocuments, EmailRedirector>(
                () => new EmailRedirector(this),
                new ActionDescription("EmailRedirector", "Redirect Emails to Mailbox Folder", "Redirects emails matching filters to another folder within the same mailbox."));
            actions.RegisterType<IRoutingOutputDocument, AppendEmailFileToMailboxOutput>(
                () => new AppendEmailFileToMailboxOutput(this),
                new ActionDescription("AppendEmailFileToMailbox", "Append Email File to Mailbox", "Appends the output document as an email to a mailbox. The output document must be of mime type RFC-822."));
            actions.RegisterType<IAsyncUploadDocument, AppendEmailFileToMailboxUpload>(
                () => new AppendEmailFileToMailboxUpload(this),
                new ActionDescription("AppendEmailFileToMailbox", "Append Email File to Mailbox", "Appends the upload document as an email to a mailbox. The upload document must be of mime type RFC-822."));
        }

        /// <summary>
        /// Handlers are attached before the settings are added so that editing, browsing and value
        /// changes are routed to this connector; the method always reports true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.SettingBrowsing += OnBrowseSetting;
            setting_definitions.InitialisedForEdit += OnInitialiseSettings;
            setting_definitions.SettingChanging += OnSettingChanging;

            // Read-only list defaulting to Inbuilt, so the stored value is one of the
            // OAUTH_REGISTRATIONS entries that GetOAuthClientFromSettings recognises.
            setting_definitions.AddListSetting(OAUTH_REGISTRATION, "OAuth Registration", "OAuth Registration for the connection to use. A custom registration is required if a different Redirect Uri is needed.", ConnectorEditModes.ReadOnly, INBUILT, OAUTH_REGISTRATIONS, null, null);
            setting_definitions.AddTextSetting(TENANT_ID, "Tenant ID", "Tenant ID of the OAuth application registered for Office 365 Outlook. This is only required for Single Tenant Azure AD registration", ConnectorTextBoxValidations.None, "", null, null);
            // The default "Authorization Code" must be one of GrantTypeNames.All, because
            // LoadSettings passes the stored text to GrantTypeNames.Parse.
            setting_definitions.AddListSetting(GRANT_TYPE, "Grant Type", "The OAuth grant type to use. Use Authorization Code for background tasks (such as Routing) where UI interaction is not possible", ConnectorEditModes.ReadOnly, "Authorization Code", GrantTypeNames.All, null, null);
            setting_definitions.AddTextSetting(CLIENT_ID, "Client ID", "Client ID of the OAuth application registered for Office 365 Outlook", ConnectorTextBoxValidations.None, "", null, null);
            setting_definitions.AddPasswordSetting(CLIENT_SECRET, "Client Secret", "Client Secret of the OAuth application registered for Office 365 Outlook", "", null, null);
            setting_definitions.AddTextSetting(DESKTOP_REDIRECT_URI, "Desktop Redirect URL", "Redirect URI (localhost only)", ConnectorTextBoxValidations.None, OutlookConstants.DESKTOP_REDIRECT_URL, null, null);
            // Stored as "true" or "false" and read back through Checked; it only affects scopes
            // for delegated grant types.
            setting_definitions.AddCheckBoxSetting(ALLOW_SHARED_MAILBOX, "Allow Shared Mailbox", "Allow mail to be downloaded from a shared mailbox", "true", "false", false, null, null);
            // Clicking this browse button raises SettingBrowsing, which OnBrowseSetting answers by
            // opening the admin consent URL.
            setting_definitions.AddBrowseSetting(ADMIN_CONSENT, "Admin Consent", "Request admin consent for application.", ConnectorBrowseButtons.Default, ConnectorEditModes.ReadOnly, "", null, null);
            return true;
        }

        /// <summary>
        /// A blank or whitespace tenant becomes null, which later code turns into the "common"
        /// tenant; for example "  " gives TenantId null and a tenant parameter of "common".
        /// </summary>
        private static ConnectionSettings LoadSettings(ISettings action_settings)
        {
            return new ConnectionSettings
            {
                OAuthRegistration = action_settings[OAUTH_REGISTRATION].Value,
                TenantId = string.IsNullOrWhiteSpace(action_settings[TENANT_ID].Value) ? null : action_settings[TENANT_ID].Value,
                ClientId = action_settings[CLIENT_ID].Value,
                ClientSecret = action_settings[CLIENT_SECRET].Value,
                RedirectUri = action_settings[DESKTOP_REDIRECT_URI].Value,
                GrantType = GrantTypeNames.Parse(action_settings[GRANT_TYPE].Value),
                AllowSharedMailbox = action_settings[ALLOW_SHARED_MAILBOX].Checked
            };
        }

        /// <summary>
        /// No health probe is made; the heartbeat always succeeds.
        /// </summary>
        ActionResult IConnector.Heartbeat(IBasicContext context)
        {
            return ActionResult.Success;
        }

        /// <summary>
        /// Adds the shared UI services to the host's container when the connector loads.
        /// </summary>
        ActionResult IConnector.Load(IBasicContext context, IServiceCollection service_collection)
        {
            service_collection.AddSharedUI();
            return ActionResult.Success;
        }

        ActionResult IConnector.Unload(IBasicContext context)
        {
            return ActionResult.Success;
        }

        /// <summary>
        /// Client credentials get application scopes; every other grant type gets delegated scopes,
        /// widened or not by the shared mailbox flag.
        /// </summary>
        private static IList<string> DetermineRequiredOAuthScopes(ConnectionSettings connection_settings)
        {
            if (connection_settings.GrantType == OAuth2GrantTypes.ClientCredentials)
            {
                return OAuthScopes.GetApplicationScopes();
            }

            return OAuthScopes.GetDelegatedScopes(connection_settings.AllowSharedMailbox);
        }

        /// <summary>
        /// Inbuilt uses the built-in constants and ignores the user's client fields, Custom uses
        /// the values typed in the settings, and any other value throws NotSupportedException.
        /// CreateClient, OnBrowseSetting and TestConnection catch it, while
        /// GetAuthenticationOptions lets it propagate.
        /// </summary>
        private static OAuthClient GetOAuthClientFromSettings(ConnectionSettings connection_settings)
        {
            switch (connection_settings.OAuthRegistration)
            {
                case INBUILT:
                    return new OAuthClient
                    {
                        ClientId = OutlookConstants.CLIENT_ID,
                        ClientSecret = OutlookConstants.CLIENT_SECRET,
                        DesktopRedirectUri = OutlookConstants.DESKTOP_REDIRECT_URL,
                        Scope = DetermineRequiredOAuthScopes(connection_settings)
                    };
                case CUSTOM:
                    return new OAuthClient
                    {
                        ClientId = connection_settings.ClientId,
                        ClientSecret = connection_settings.ClientSecret,
                        DesktopRedirectUri = connection_settings.RedirectUri,
                        Scope = DetermineRequiredOAuthScopes(connection_settings)
                    };
                default:
                    throw new NotSupportedException("OAuth Registration Type '" + connection_settings.OAuthRegistration + "' is not supported");
            }
        }

        /// <summary>
        /// Only client credentials map to application permissions; authorization code, implicit and
        /// any unlisted grant type fall through to delegated.
        /// </summary>
        private static PermissionTypes PermissionTypeFromSettings(ConnectionSettings connection_settings)
        {
            switch (connection_settings.GrantType)
            {
                case OAuth2GrantTypes.ClientCredentials:
                    return PermissionTypes.Application;
                case OAuth2GrantTypes.AuthorizationCode:
                case OAuth2GrantTypes.Implicit:
                default:
                    return PermissionTypes.Delegated;
            }
        }

        /// <summary>
        /// Returns the handler together with the permission type so the OutlookClient and
        /// TestConnection use the same mode that produced the scopes.
        /// </summary>
        private static (IOAuth2AuthenticationHandler, PermissionTypes) CreateAuthenticationHandler(IContext context, ISettings connection_settings)
        {
            var settings = LoadSettings(connection_settings);
            var permission_type = PermissionTypeFromSettings(settings);
            var options = GetAuthenticationOptionsCore(settings);
            return (context.GetService<IOAuth2AuthenticationHandlerFactory>().Create(options), permission_type);
        }

        /// <summary>
        /// Catches every exception, cancellation included, logs it for both the log and the user,
        /// and returns false with client left null.
        /// </summary>
        internal bool CreateClient(IContext context, ISettings connection_settings, out OutlookClient client)
        {
            client = null;
            try
            {
                var (authentication_handler, permission_type) = CreateAuthenticationHandler(context, connection_settings);
                var authorisation_handler = new OAuthAuthorisationHandler(context.Logger, authentication_handler);
                client = new OutlookClient(context.Logger, authorisation_handler, permission_type);
                return true;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("CreateClient Ex: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Unlike the bool overload, the result separates cancellation, unauthorised and other
        /// failures, and the message is null only on success. The specific catch clauses must stay
        /// ahead of the general one.
        /// </summary>
        internal (ActionProviderResult, OutlookClient, string) CreateClient(IContext context, ISettings connection_settings)
        {
            try
            {
                var (authentication_handler, permission_type) = CreateAuthenticationHandler(context, connection_settings);
                var authorisation_handler = new OAuthAuthorisationHandler(context.Logger, authentication_handler);
                var client = new OutlookClient(context.Logger, authorisation_handler, permission_type);
                return (ActionProviderResult.Success, client, null);
            }
            catch (OperationCanceledException)
            {
                return (ActionProviderResult.Cancelled, null, "User cancelled");
            }
            catch (UnauthorisedException ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("CreateClient Ex: " + ex.Message);
                return (ActionProviderResult.Unauthorised, null, ex.Message);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("CreateClient Ex: " + ex.Message);
                return (ActionProviderResult.Error, null, ex.Message);
            }
        }

        /// <summary>
        /// Only the registration and grant type settings affect visibility. The changing setting is
        /// not yet stored, so its new value is taken from e.NewValue and the other is read from the
        /// stored settings.
        /// </summary>
        private void OnSettingChanging(object sender, SettingChangingEventArgs e)
        {
            switch (e.CurrentSetting.Id)
            {
                case OAUTH_REGISTRATION:
                    UpdateAuthSettingsVisibility(e.NewValue, e.ActionSettings[GRANT_TYPE].Value, e.ActionSettings);
                    break;
                case GRANT_TYPE:
                    UpdateAuthSettingsVisibility(e.ActionSettings[OAUTH_REGISTRATION].Value, e.NewValue, e.ActionSettings);
                    break;
            }
        }

        /// <summary>
        /// Applies the same visibility rules when the editor opens, using the stored values.
        /// </summary>
        private void OnInitialiseSettings(object sender, SettingsInitialisedEventArgs e)
        {
            var authentication_type = e.ActionSettings[OAUTH_REGISTRATION].Value;
            var grant_type = e.ActionSettings[GRANT_TYPE].Value;
            UpdateAuthSettingsVisibility(authentication_type, grant_type, e.ActionSettings);
        }

        /// <summary>
        /// An unrecognised registration leaves the client ID, secret and redirect fields as they
        /// were.
        /// </summary>
        private static void UpdateAuthSettingsVisibility(string authentication_type, string grant_type, ISettings connection_settings)
        {
            switch (authentication_type)
            {
                case INBUILT:
                    connection_settings[CLIENT_ID].Visible = false;
                    connection_settings[CLIENT_SECRET].Visible = false;
                    connection_settings[DESKTOP_REDIRECT_URI].Visible = false;
                    break;
                case CUSTOM:
                    connection_settings[CLIENT_ID].Visible = true;
                    connection_settings[CLIENT_SECRET].Visible = true;
                    connection_settings[DESKTOP_REDIRECT_URI].Visible = true;
                    break;
            }

            // Shared mailbox is shown only for the delegated grant names, matching
            // DetermineRequiredOAuthScopes, which ignores the flag under client credentials; for
            // example switching to client credentials hides it.
            if (grant_type == "Authorization Code" || grant_type == "Implicit")
            {
                connection_settings[ALLOW_SHARED_MAILBOX].Visible = true;
                return;
            }

            connection_settings[ALLOW_SHARED_MAILBOX].Visible = false;
        }

        /// <summary>
        /// Acts only on the Admin Consent button. The consent URL is built from the current
        /// registration and tenant (null tenant allowed), opened in the default browser through the
        /// shell, and written back as the setting's value. Any failure is logged and shown to the
        /// user, and the value stays unchanged.
        /// </summary>
        private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                if (e.CurrentSetting.Id == ADMIN_CONSENT)
                {
                    var settings = LoadSettings(e.ActionSettings);
                    var oauth_client = GetOAuthClientFromSettings(settings);
                    var endpoint_builder = new AzureAdEndpointBuilder(settings.TenantId);
                    var admin_consent_url = endpoint_builder.GetAdminConsentUrl(oauth_client);
                    e.Context.Logger.LogInformation($"Opening admin consent url '{admin_consent_url}' in default web browser");
                    Process.Start(new ProcessStartInfo(admin_consent_url.ToString()) { UseShellExecute = true });
                    e.NewValue = admin_consent_url.ToString();
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage("OnBrowseSetting Ex: " + ex.Message);
            }
        }

        /// <summary>
        /// Public path used by the authentication feature; unlike the client builders it does not
        /// catch settings errors.
        /// </summary>
        public OAuth2AuthenticationOptions GetAuthenticationOptions(IContext context, ISettings connection_settings)
        {
            return GetAuthenticationOptionsCore(LoadSettings(connection_settings));
        }

        /// <summary>
        /// Both the authorization and token requests carry the tenant, with "common" when none is
        /// set. The authorization request also asks for account selection, and client credentials
        /// are sent in the request body.
        /// </summary>
        private static OAuth2AuthenticationOptions GetAuthenticationOptionsCore(ConnectionSettings connection_settings)
        {
            var endpoint_builder = new AzureAdEndpointBuilder(connection_settings.TenantId);
            var oauth_client = GetOAuthClientFromSettings(connection_settings);
            var options = new OAuth2AuthenticationOptions
            {
                GrantType = connection_settings.GrantType,
                AuthorizationEndpointUri = endpoint_builder.GetAuthorisationEndpoint(),
                AuthorizationEndpointAdditionalParameters = new Dictionary<string, string>
                {
                    { "tenant", connection_settings.TenantId ?? "common" },
                    { "prompt", "select_account" }
                },
                TokenEndpointUri = endpoint_builder.GetTokenEndpoint(),
                TokenEndpointAdditionalParameters = new Dictionary<string, string>
                {
                    { "tenant", connection_settings.TenantId ?? "common" }
                },
                ClientAuthenticationMethod = ClientAuthenticationMethods.RequestBody,
                ClientId = oauth_client.ClientId,
                ClientSecret = oauth_client.ClientSecret,
                DesktopRedirectUri = oauth_client.DesktopRedirectUri,
                Scope = oauth_client.Scope
            };

            // Only the inbuilt registration is passed to MapToProxyService; custom registrations
            // keep the endpoints built above.
            if (connection_settings.OAuthRegistration == INBUILT)
            {
                options.MapToProxyService();
            }

            return options;
        }

        /// <summary>
        /// Delegated connections are tested with one current-user call. Application connections
        /// fetch a token, read its oid claim, and look up that service principal. Cancellation is
        /// rethrown, and any other exception becomes a false result carrying its message.
        /// </summary>
        public async Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
        {
            try
            {
                var (authentication_handler, permission_type) = CreateAuthenticationHandler(context, connection_settings);
                var authorisation_handler = new OAuthAuthorisationHandler(context.Logger, authentication_handler);
                var client = new OutlookClient(context.Logger, authorisation_handler, permission_type);

                if (client.PermissionsType == PermissionTypes.Delegated)
                {
                    var user_result = await client.GetCurrentUserAsync(cancellation_token).ConfigureAwait(false);
                    if (user_result.Success)
                    {
                        var user = user_result.Value;
                        context.Logger.LogInformation("Connected as user. Id={Id} DisplayName={DisplayName}", user.Id, user.DisplayName);
                        return (true, null);
                    }

                    return (false, user_result.ErrorMessage);
                }

                // Application permissions have no signed-in user, so the token itself is needed to
                // find which principal to query.
                var token = await authentication_handler.GetOrRenewTokenAsync(cancellation_token).ConfigureAwait(false);
                // A non-empty error code or description alone counts as failure, even if an access
                // token is present.
                if (!string.IsNullOrEmpty(token.ErrorCode) || !string.IsNullOrEmpty(token.ErrorDescription))
                {
                    return (false, $"Authentication failed. Code='{token.ErrorCode}' Description='{token.ErrorDescription}'");
                }

                // ReadJwtToken only parses the token and does not validate it; a token that is not
                // a JWT throws here and ends in the general catch.
                if (!new JwtSecurityTokenHandler().ReadJwtToken(token.AccessToken).Payload.TryGetValue("oid", out var oid))
                {
                    context.Logger.LogWarning("Could not find service principal id in JWT token");
                    return (false, "Could not find service principal identifier");
                }

                // The cast expects the oid claim to be a string; any other type throws and is
                // reported through the general catch.
                var service_principal_id = (string)oid;
                var principal_result = await client.GetServicePrincipalAsync(service_principal_id, cancellation_token).ConfigureAwait(false);
                if (principal_result.Success)
                {
                    var service_principal = principal_result.Value;
                    context.Logger.LogInformation("Connected as service principal. Id={Id} DisplayName={DisplayName}", service_principal.Id, service_principal.DisplayName);
                    return (true, null);
                }

                return (false, principal_result.ErrorMessage);
            }
            catch (OperationCanceledException)
            {
                // Rethrown so the caller sees a cancelled test rather than a failed connection.
                throw;
            }
            catch (Exception ex)
            {
                return (false, ex.Message);
            }
        }
    }
}
