/*
 * Exposes OneDrive as a connector: it declares the connection settings, registers download, browse
 * and upload actions, and builds an authenticated OneDriveClient for them. Setting values are read
 * by key into a ConnectionSettings record, and the grant type then picks the scopes, the
 * permission type and whether interactive sign-in is needed. CreateClient turns the settings into
 * an OAuth handler from a factory taken from the context, connects synchronously, and reports the
 * outcome as an ActionResult. CheckUserAuth builds on CreateClient with a probe request.
 * InteractiveAuthorisationParameters gives the host the browser sign-in details for the
 * authorization-code grant only.
 */
using System;

using PriraTor.Connectors.Microsoft.OneDrive.Authentication;
using PriraTor.Connectors.Microsoft.OneDrive.Common;
using PriraTor.Connectors.Microsoft.OneDrive.Library;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;

using PriraTor.Connectors.Microsoft.OneDrive.Service.Actions;

using PriraTor.Integrations.Authentication.OAuth2;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using OAuth2GrantTypes = PriraTor.Integrations.Authentication.OAuth2.OAuth2GrantTypes;

namespace PriraTor.Connectors.Microsoft.OneDrive.Service
{
    /// <summary>
    /// Typed copy of the connection setting values made by LoadConnectionSettings; TenantId is null
    /// rather than empty when no tenant was entered.
    /// </summary>
    record ConnectionSettings
    {
        public string OAuthRegistration { get; init; }

        public string TenantId { get; init; }

        public string ClientId { get; init; }

        public string ClientSecret { get; init; }

        public string RedirectUri { get; init; }

        public OAuth2GrantTypes GrantType { get; init; }
    }

    class Connector : IConnector
    {
        public string Id { get; } = "Microsoft.OneDrive";

        public string DisplayName { get; } = "Microsoft OneDrive";

        public string Description { get; } = "Microsoft OneDrive Connector";

        /// <summary>
        /// These keys both define the settings in SettingDefinitions and read them back in
        /// LoadConnectionSettings, so renaming one orphans any stored value; the grant type is
        /// stored under "AuthorisationType".
        /// </summary>
        const string OAUTH_REGISTRATION = "OAuthRegistration";
        const string TENANT_ID = "TenantId";
        const string CLIENT_ID = "ClientId";
        const string CLIENT_SECRET = "ClientSecret";
        const string REDIRECT_URI = "RedirectUri";
        const string GRANT_TYPE = "AuthorisationType";

        /// <summary>
        /// Only an exact match with INBUILT selects the inbuilt client values; CUSTOM or any other
        /// value uses the client ID and secret from the settings.
        /// </summary>
        const string INBUILT = "Inbuilt";
        const string CUSTOM = "Custom";

        private static readonly string[] OAUTH_REGISTRATIONS = new string[] { INBUILT, CUSTOM };

        /// <summary>
        /// Display choices for the grant type; the chosen string is passed to GrantTypeNames.Parse
        /// in LoadConnectionSettings to get an OAuth2GrantTypes value.
        /// </summary>
        private static readonly string[] GRANT_TYPES = new string[]
        {
            "Authorization Code",
            "Client Credentials",
        };

        /// <summary>
        /// Each action factory is handed this connector, so the actions can call back into
        /// CreateClient with their own settings.
        /// </summary>
        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            actions.RegisterType<IDownload, DocumentDownload>(() => new(this),
                new ActionDescription("Document", "Download a Document",
                    "Download a document."));

            actions.RegisterType<IBrowse, DocumentAndFolderBrowse>(() => new(this), new ActionDescription("DriveFolderDocument", "Browse for Drive, Folders and Documents", "Browse for drives, folders and documents."));

            actions.RegisterType<IUpload, DocumentUpload>(() => new(this),
                new ActionDescription("UploadDocument", "Upload Document",
                    "Upload a new document or revision."));
        }

        /// <summary>
        /// Declares the six connection settings with their defaults (inbuilt registration, empty
        /// tenant and client values, authorization-code grant) and always reports success.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddListSetting(OAUTH_REGISTRATION, "OAuth Registration", "OAuth Registration for the connection to use. A custom registration is required if a different Redirect Uri is needed.", INBUILT, OAUTH_REGISTRATIONS);
            setting_definitions.AddTextSetting(TENANT_ID, "Tenant ID", "Tenant ID of the OAuth application registered for OneDrive. This is only required for Single Tenant Azure AD registration",
                        TextBoxValidations.None, "");
            setting_definitions.AddTextSetting(CLIENT_ID, "Client ID", "Client ID of the OAuth application registered for OneDrive", TextBoxValidations.None, "");
            setting_definitions.AddPasswordSetting(CLIENT_SECRET, "Client Secret", "Client Secret of the OAuth application registered for OneDrive", "");
            setting_definitions.AddTextSetting(REDIRECT_URI, "Redirect URI", "Redirect URI; default for BRILELIN testing, change to http://localhost/api/integrations/auth/callback for localhost NORVETRA", TextBoxValidations.None, "http://localhost:32390/oAuthCallback.html");
            setting_definitions.AddListSetting(GRANT_TYPE, "Grant Type", "The OAuth authorisation type to use. Use Authorization Code for background tasks (such as Routing) where UI interaction is not possible", "Authorization Code", GRANT_TYPES);
            return true;
        }

        /// <summary>
        /// Client credentials get the application-wide default scope; every other grant type gets
        /// the delegated scope list.
        /// </summary>
        static string[] DetermineRequiredOAuthScopes(ConnectionSettings settings)
        {
            if (settings.GrantType == OAuth2GrantTypes.ClientCredentials)
                return Constants.ApplicationScopes;
            else
                return Constants.SCOPES;
        }

        /// <summary>
        /// Client credentials map to Application permissions and everything else to Delegated;
        /// CheckUserAuth uses this to choose which probe request to send.
        /// </summary>
        static PermissionTypes PermissionTypeFromSettings(ConnectionSettings settings)
        {
            if (settings.GrantType == OAuth2GrantTypes.ClientCredentials)
                return PermissionTypes.Application;
            else
                return PermissionTypes.Delegated;
        }

        /// <summary>
        /// A null TenantId falls back to the "common" tenant in both endpoint parameter sets, and
        /// the inbuilt registration replaces the client ID and secret from the settings. These
        /// values match those built in InteractiveAuthorisationParameters; if they differ, the
        /// token request would not match the sign-in.
        /// </summary>
        static OAuth2AuthenticationOptions GetAuthenticationOptions(ConnectionSettings settings)
        {
            var endpoints = new AzureAdEndpointBuilder(settings.TenantId);

            var use_inbuilt_registration = settings.OAuthRegistration == INBUILT;

            return new OAuth2AuthenticationOptions()
            {
                GrantType = settings.GrantType,
                AuthorizationEndpointUri = endpoints.GetAuthorisationEndpoint(),
                AuthorizationEndpointAdditionalParameters = new()
                {
                    {"tenant", settings.TenantId ?? "common" },
                    { "prompt", "select_account" }
                },
                TokenEndpointUri = endpoints.GetTokenEndpoint(),
                TokenEndpointAdditionalParameters = new()
                {
                    {"tenant", settings.TenantId ?? "common" },
                },
                ClientAuthenticationMethod = ClientAuthenticationMethods.FormValues,
                ClientId = use_inbuilt_registration ? "<INBUILT_CLIENT_ID>" : settings.ClientId,
                ClientSecret = use_inbuilt_registration ? "<INBUILT_CLIENT_SECRET>" : settings.ClientSecret,
                DesktopRedirectUri = settings.RedirectUri,
                Scope = DetermineRequiredOAuthScopes(settings),
            };
        }

        /// <summary>
        /// The handler factory is resolved from the context on each call, so every client gets a
        /// new handler built from the current settings.
        /// </summary>
        static IOAuth2AuthenticationHandler CreateOAuthAuthenticationHandler(IContext context, ConnectionSettings settings)
        {
            var options = GetAuthenticationOptions(settings);
            var factory = context.GetService<IOAuth2AuthenticationHandlerFactory>();

            return factory.Create(options);
        }

        /// <summary>
        /// Authorization code needs interactive sign-in to have been possible; when the host
        /// reports it as NotAvailable, an UnauthorisedException is thrown, which CreateClient turns
        /// into an Error result. Client credentials skip that check, and any other grant type is
        /// rejected with NotSupportedException.
        /// </summary>
        static IOAuth2AuthenticationHandler CreateAuthenticationHandler(IContext context, ConnectionSettings settings, ClientAuthorisation client_authorisation)
        {
            switch (settings.GrantType)
            {
                case OAuth2GrantTypes.AuthorizationCode:

                    if (client_authorisation.Type == InteractiveAuthorisationTypes.NotAvailable)
                        throw new UnauthorisedException("OAuth sign-in is required to perform this operation");

                    return CreateOAuthAuthenticationHandler(context, settings);

                case OAuth2GrantTypes.ClientCredentials:
                    return CreateOAuthAuthenticationHandler(context, settings);

                default:
                    throw new NotSupportedException($"OAuth grant type '{settings.GrantType}' is not supported");
            }
        }

        /// <summary>
        /// The out client is cleared first so it is defined on the exception path. It is assigned
        /// before connecting, so it can be non-null even when the returned status is not Ok. Any
        /// exception, including a bad grant type or missing sign-in, becomes an Error result
        /// carrying the exception message.
        /// </summary>
        internal ActionResult CreateClient(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation,
out OneDriveClient client)
        {
            client = null;
            try
            {
                var settings = LoadConnectionSettings(connection_settings);

                PermissionTypes permission_type = PermissionTypeFromSettings(settings);

                var authentication_handler = CreateAuthenticationHandler(context, settings, client_authorisation);

                client = new OneDriveClient(context.Logger, authentication_handler, permission_type);

                // Blocks on the async connect; GetAwaiter().GetResult() rethrows the original
                // exception rather than an AggregateException, so the catch below sees the real
                // error message.
                var result = client.ConnectAsync().GetAwaiter().GetResult();

                if (result.Success)
                    context.Logger.LogInformation("Connection successful");
                else
                    context.Logger.LogWarning("Unable to connect to Microsoft OneDrive. Status: " + result.ErrorMessage);
                return result.ToActionResult();
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());

                context.Logger.LogWarning("CreateClient Ex: " + ex.Message);
                return new ActionResult(StatusCodes.Error, ex.Message);
            }
        }

        /// <summary>
        /// An empty tenant is turned into null so that the "common" fallback applies downstream.
        /// For example, a blank Tenant ID gives TenantId null and "tenant" = "common".
        /// </summary>
        ConnectionSettings LoadConnectionSettings(ISettings action_settings)
        {
            return new ConnectionSettings()
            {
                OAuthRegistration = action_settings[OAUTH_REGISTRATION].Value,
                TenantId = string.IsNullOrEmpty(action_settings[TENANT_ID].Value) ? null : action_settings[TENANT_ID].Value,
                ClientId = action_settings[CLIENT_ID].Value,
                ClientSecret = action_settings[CLIENT_SECRET].Value,
                RedirectUri = action_settings[REDIRECT_URI].Value,
                GrantType = GrantTypeNames.Parse(action_settings[GRANT_TYPE].Value)
            };
        }

        /// <summary>
        /// Validates the connection by making a real request after connecting. A failed connection
        /// returns CreateClient's result unchanged. Delegated clients fetch the root item (path
        /// null) and application clients list sites. An HTTP 401 from either probe becomes
        /// InvalidCredentials, and any other exception becomes Error.
        /// </summary>
        public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation)
        {
            try
            {
                var result = CreateClient(context, connection_settings, client_authorisation, out var client);

                if (result.Status != StatusCodes.Ok)
                    return result;

                // The client is non-null here because the status was Ok.
                if (client.PermissionsType == PermissionTypes.Delegated)
                {
                    context.Logger.LogInformation("Attempting to get root folder");

                    return client.GetFileAsync(path: null).GetAwaiter().GetResult().ToActionResult();
                }
                else
                {
                    context.Logger.LogInformation("Attempting to get sites");

                    return client.GetSitesAsync().GetAwaiter().GetResult().ToActionResult();
                }
            }
            catch (OneDriveClientException ex) when (ex.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                return new ActionResult(StatusCodes.InvalidCredentials, ex.Message);
            }
            catch (Exception ex)
            {
                return new ActionResult(StatusCodes.Error, ex.Message);
            }

        }

        /// <summary>
        /// Returns false when no browser sign-in applies: client credentials, or a grant type that
        /// is neither of the two known ones. For authorization code it fills in browser sign-in
        /// parameters and returns true.
        /// </summary>
        public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters)
        {
            var settings = LoadConnectionSettings(connection_settings);

            if (settings.GrantType == OAuth2GrantTypes.ClientCredentials)
                return false;
            else if (settings.GrantType == OAuth2GrantTypes.AuthorizationCode)
            {
                // Tenant and client values are derived as in GetAuthenticationOptions, so the
                // sign-in the host performs uses the same tenant and registration as the later
                // token exchange.
                var endpoints = new AzureAdEndpointBuilder(settings.TenantId);

                var use_inbuilt_registration = settings.OAuthRegistration == INBUILT;

                authorisation_parameters.Type = InteractiveAuthorisationTypes.WebBrowser;
                
                authorisation_parameters.OAuth2 = new OAuth2AuthorisationParameters()
                {
                    AuthorizationEndpointUri = endpoints.GetAuthorisationEndpoint(),
                    AuthorizationEndpointAdditionalParameters = new()
                    {
                        {"tenant", settings.TenantId ?? "common" },
                        { "prompt", "select_account" }
                    },
                    TokenEndpointUri = endpoints.GetTokenEndpoint(),
                    TokenEndpointAdditionalParameters = new()
                    {
                        {"tenant", settings.TenantId ?? "common" },
                    },
                    RedirectUri = settings.RedirectUri,
                    ClientId = use_inbuilt_registration ? "<INBUILT_CLIENT_ID>" : settings.ClientId,
                    ClientSecret = use_inbuilt_registration ? "<INBUILT_CLIENT_SECRET>" : settings.ClientSecret,
                    Scope = string.Join(' ', DetermineRequiredOAuthScopes(settings)),
                    GrantType = PriraTor.Connectors.Sdk.Service.Authorisation.OAuth2GrantTypes.AuthorizationCode
                };

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// The heartbeat, load and unload hooks do no work and always report success.
        /// </summary>
        public bool Heartbeat(IBasicContext context)
        {
            return true;
        }

        public bool Load(IBasicContext context, IServiceCollection service_collection)
        {
            return true;
        }

        public bool Unload(IBasicContext context)
        {
            return true;
        }



    }
}
