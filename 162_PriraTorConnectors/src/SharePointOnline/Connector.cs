/*
 * Adapts SharePoint Online to the connector interface: it declares the connection settings,
 * registers browse, search, upload and retention-label lookup actions, and turns stored settings
 * into a SharePointClient. CreateConnection and InteractiveAuthorisationParameters both start from
 * ParseConnectionSettings, which resolves the registration, redirect URI, grant type and, for
 * client credentials, a certificate. The authorisation-code grant relies on an access token
 * already obtained through the interactive parameters built by
 * AuthorizationCodeAuthenticationOptionsFactory. Client credentials fetch their tokens through a
 * handler built from ClientCredentialsAuthenticationOptionsFactory. CheckUserAuthAsync turns
 * CreateConnection's result or exceptions into an ActionResult.
 */
using PriraTor.Connectors.SharePointOnline.Actions;
using PriraTor.Connectors.SharePointOnline.Authentication;
using PriraTor.Connectors.SharePointOnline.Client;
using PriraTor.WebApps.Connectors.Authentication.OAuth2;
using PriraTor.WebApps.Connectors.Common;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using Microsoft.Extensions.Logging;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.SharePointOnline
{
    class Connector : IConnector
    {
        #region Connector Metadata

        public string Id { get; } = "Microsoft.SharePoint.Online";
        public string DisplayName { get; } = "SharePoint Online";
        public string Description { get; } = "SharePoint Online Connector";

        #endregion

        public Connector()
        { }

        #region IConnector Implementation

        /// <summary>
        /// These keys are shared by SettingDefinitions and the parse methods, so the two sides must
        /// stay identical.
        /// </summary>
        private const string SiteUrl = "SiteUrl";
        private const string OauthRegistration = "OAuthRegistration";
        private const string ClientId = "ClientId";
        private const string ClientSecret = "ClientSecret";
        private const string RedirectUri = "RedirectUri";
        private const string TenantId = "TenantId";
        private const string GrantType = "GrantType";
        private const string Certificate = "Certificate";
        private const string CertificatePassword = "CertificatePassword";

        /// <summary>
        /// These are the exact values the registration switch matches; any other stored value makes
        /// parsing throw NotSupportedException.
        /// </summary>
        private const string Inbuilt = "Inbuilt";
        private const string Custom = "Custom";

        private static readonly string[] _oauthRegistrations =
        [
            Inbuilt,
            Custom
        ];

        /// <summary>
        /// Each factory captures this connector; both search providers register under ISearch, with
        /// different description IDs.
        /// </summary>
        public void RegisterActions(IContext context, IConnectorActions actions)
        {
            actions.RegisterType<IBrowse, DocumentAndFolderBrowseProvider>(
                () => new DocumentAndFolderBrowseProvider(this),
                new ActionDescription("DocumentAndFolder", "Browse Documents and Folders", "Browse for document, folder, or site."));

            actions.RegisterType<ISearch, DocumentAndFolderSearchProvider>(
                () => new DocumentAndFolderSearchProvider(this),
                new ActionDescription("DocumentAndFolder", "Search for Documents and Folders", "Search for documents, folders and/or sites."));

            actions.RegisterType<ISearch, UserAndGroupSearchProvider>(
                () => new UserAndGroupSearchProvider(this),
                new ActionDescription("UserAndGroup", "User and Group", "Search for a user or group."));

            actions.RegisterType<IUpload, UploadDocumentProvider>(
                () => new UploadDocumentProvider(this),
                new ActionDescription("UploadDocument", "Upload Document", "Upload a new document or revision."));

            actions.RegisterType<ILookup, RetentionLabelLookup>(
                () => new RetentionLabelLookup(this),
                new ActionDescription("RetentionLabelLookup", "Lookup Retention Labels", "Lookup available retention labels for site."));
        }

        /// <summary>
        /// Every setting is declared regardless of grant type, but parsing reads ClientId and
        /// ClientSecret only under Custom and the certificate pair only for client credentials.
        /// OAuthRegistration defaults to Inbuilt and the grant type defaults to Authorization Code.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings connectionSettings)
        {
            connectionSettings.AddTextSetting(SiteUrl,
                "SharePoint Site URL",
                "The URL of the SharePoint site to connect to");

            connectionSettings.AddTextSetting(TenantId,
                "Tenant ID",
                "Tenant ID of the OAuth application registered in Azure AD. This is only required for Single Tenant Azure AD registration");

            connectionSettings.AddListSetting(OauthRegistration,
                "OAuth Registration",
                "OAuth Registration for the connection to use. A custom registration is required if a different Redirect Uri is needed.",
                Inbuilt, _oauthRegistrations);

            connectionSettings.AddTextSetting(ClientId,
                "Client ID",
                "Client ID of the OAuth application registered for SharePoint");

            connectionSettings.AddPasswordSetting(ClientSecret,
                "Client Secret",
                "Client Secret of the OAuth application registered for SharePoint",
                "");

            connectionSettings.AddTextSetting(RedirectUri,
                "Redirect URI",
                "Redirect URI of the application",
                "https://localhost/api/integrations/oAuthCallback");

            connectionSettings.AddListSetting(GrantType,
                "Grant Type",
                "Type of grant to request",
                "Authorization Code", GrantTypeNames.All);

            // The key constant doubles as the display name.
            connectionSettings.AddPasswordSetting(Certificate, Certificate,
                "The certificate data Base64 encoded. Only required for Client Credentials grant type. We recommend using the password store.");

            connectionSettings.AddPasswordSetting(CertificatePassword, "Certificate Password", "Passphrase for the certificate, we recommend using the password store");

            return true;
        }

        /// <summary>
        /// Parses the settings on every call, then picks a token source by grant type. Parsing and
        /// handler creation can throw; apart from success, the only status returned is
        /// AuthorizationRequired for a missing user token.
        /// </summary>
        public ValueTuple<StatusCodes, SharePointClient?, string?> CreateConnection(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation)
        {
            var settings = ParseConnectionSettings(connectionSettings);

            IOAuthAuthenticationHandler oAuthHandler;

            switch (settings.OAuthOptions.GrantType)
            {
                case WebApps.Connectors.Authentication.OAuth2.OAuth2GrantTypes.AuthorizationCode:
                    // The interactive flow must already have produced an access token; without
                    // one, the caller gets AuthorizationRequired and no client.
                    if (clientAuthorisation == null || string.IsNullOrEmpty(clientAuthorisation.OAuth?.AccessToken))
                    {
                        context.Logger.LogWarning("Client requires OAuth authorisation");
                        return (StatusCodes.AuthorizationRequired, null, "Client requires OAuth authorisation");
                    }
                    oAuthHandler = new ClientAuthorisationAuthenticationHandler(clientAuthorisation);
                    break;
                case WebApps.Connectors.Authentication.OAuth2.OAuth2GrantTypes.ClientCredentials:
                    // Client credentials need no user token, so clientAuthorisation is ignored on
                    // this path.
                    oAuthHandler = CreateOAuthAuthenticationHandler(context, settings);
                    break;
                default:
                    throw new NotSupportedException($"OAuth grant type {settings.OAuthOptions.GrantType} is not supported");
            }

            // The handler chosen above is the only part that differs between grant types when the
            // client is built.
            var clientFactory = new ClientContextFactory(context.Logger, oAuthHandler);
            var client = ConnectionManager.Create(context.Logger, settings, clientFactory);

            return (StatusCodes.Success, client, null);
        }

        /// <summary>
        /// Builds the certificate-based options, then wraps the platform's OAuth2 handler, taken
        /// from the context's services, so that handler fetches and invalidates the tokens.
        /// </summary>
        private static ClientCredentialsAuthenticationHandler CreateOAuthAuthenticationHandler(IContext context, ConnectionSettings connectionSettings)
        {
            var authenticationOptions = new ClientCredentialsAuthenticationOptionsFactory(connectionSettings).Create();
            var oauthHandlerFactory = context.GetService<IOAuth2AuthenticationHandlerFactory>();
            var oauthHandler = oauthHandlerFactory.Create(authenticationOptions);
            return new ClientCredentialsAuthenticationHandler(oauthHandler);
        }

        /// <summary>
        /// Reads the values fresh from the settings on each call; nothing is cached on the
        /// connector.
        /// </summary>
        private static ConnectionSettings ParseConnectionSettings(ISettings connectionSettings)
        {
            return new ConnectionSettings
            {
                SiteUrl = connectionSettings[SiteUrl].Value,
                TenantId = connectionSettings[TenantId].Value,
                OAuthOptions = ParseOAuthConnectionSettings(connectionSettings)
            };
        }

        private static OAuthConnectionSettings ParseOAuthConnectionSettings(ISettings connectionSettings)
        {
            var registrationType = connectionSettings[OauthRegistration].Value;

            var connectionInfo = new OAuthConnectionSettings();

            switch (registrationType)
            {
                case Inbuilt:
                    // The ClientId and ClientSecret setting values are ignored here. This ClientId
                    // is what the authorisation-code factory compares against to route sign-in
                    // through the OAuth proxy.
                    connectionInfo.ClientId = AzureAppRegistration.ClientId;
                    connectionInfo.ClientSecret = AzureAppRegistration.ClientSecret;
                    break;

                case Custom:
                    connectionInfo.ClientId = connectionSettings[ClientId].Value;
                    connectionInfo.ClientSecret = connectionSettings[ClientSecret].Value;
                    break;
                default:
                    throw new NotSupportedException($"OAuth Registration Type '{registrationType}' is not supported");
            }

            var redirectUri = connectionSettings[RedirectUri].Value;

            // An empty value leaves RedirectUri unassigned; a non-empty relative or malformed
            // value makes the Uri constructor throw UriFormatException.
            if (!string.IsNullOrEmpty(redirectUri))
                connectionInfo.RedirectUri = new Uri(redirectUri);

            var grantType = connectionSettings[GrantType].Value;

            connectionInfo.GrantType = GrantTypeNames.Parse(grantType);

            // Only client credentials load the certificate, so authorisation-code connections work
            // with the certificate settings left empty.
            if (connectionInfo.GrantType == WebApps.Connectors.Authentication.OAuth2.OAuth2GrantTypes.ClientCredentials)
            {
                var cert = connectionSettings[Certificate].Value;
                var password = connectionSettings[CertificatePassword].Value;

                connectionInfo.Certificate = LoadCertificateFromString(cert, password);
            }

            return connectionInfo;
        }

        /// <summary>
        /// Load the certificate from the Base64 encoded string
        /// </summary>
        /// <param name="base64String">The Base64 encoded string of the certificate</param>
        /// <param name="password">The Certificate's password</param>
        /// <returns>The certificate</returns>
        private static X509Certificate2 LoadCertificateFromString(string base64String, string password)
        {
            // Empty data fails here, before decoding, with the same message the client-credentials
            // options factory uses.
            if (string.IsNullOrEmpty(base64String))
                throw new ArgumentException("A valid certificate is required when using Client Credentials flow");

            // An empty password becomes null so that a certificate without a passphrase can still
            // be loaded.
            if (string.IsNullOrEmpty(password))
                password = null;

            // Throws FormatException if the setting is not valid Base64.
            var cert_bytes = Convert.FromBase64String(base64String);

            // EphemeralKeySet keeps the private key in memory only, so no key file is written to
            // disk.
            return new X509Certificate2(cert_bytes, password, X509KeyStorageFlags.EphemeralKeySet);
        }

        /// <summary>
        /// Always reports healthy without contacting SharePoint.
        /// </summary>
        public bool Heartbeat(IContext context)
        {
            return true;
        }

        /// <summary>
        /// Parses the full settings, so a bad certificate or an unknown registration throws here
        /// too. Returns true for both grant types, but fills in OAuth2 parameters only for
        /// authorisation code.
        /// </summary>
        public bool InteractiveAuthorisationParameters(IContext context, ISettings connectionSettings, InteractiveAuthorisationParameters authorisationParameters)
        {
            var settings = ParseConnectionSettings(connectionSettings);

            if (settings.OAuthOptions.GrantType == WebApps.Connectors.Authentication.OAuth2.OAuth2GrantTypes.AuthorizationCode)
            {
                authorisationParameters.Type = InteractiveAuthorisationTypes.OAuth2;

                // Includes the proxy rewrite when the inbuilt registration is selected.
                authorisationParameters.OAuth2 = new AuthorizationCodeAuthenticationOptionsFactory(settings).Create();
            }
            else
            {
                // We don't support interactive authorisation when using client credentials
                authorisationParameters.Type = InteractiveAuthorisationTypes.None;
            }


            return true;
        }

        /// <summary>
        /// Runs synchronously and returns a completed task. Only the status and message from
        /// CreateConnection are used; the created client is not kept.
        /// </summary>
        public Task<ActionResult> CheckUserAuthAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, CancellationToken cancellationToken)
        {
            try
            {
                var connection = CreateConnection(context, connectionSettings, clientAuthorisation);
                return Task.FromResult(new ActionResult(connection.Item1, connection.Item3));
            }
            catch (Client.ConnectionException internalConnectionException)
                when (internalConnectionException.StatusCode == StatusCodes.AuthorizationRequired)
            {
                // Only ConnectionExceptions carrying AuthorizationRequired reach here; others fall
                // through to the general catch and become Failure.
                context.Logger.LogWarning(internalConnectionException, internalConnectionException.ToString());
                return Task.FromResult(new ActionResult(StatusCodes.AuthorizationRequired, internalConnectionException.Message));
            }
            catch (Exception e)
            {
                // Any other exception, including settings parse errors, is logged and reported as
                // Failure with its message.
                context.Logger.LogWarning(e, e.ToString());
                return Task.FromResult(new ActionResult(StatusCodes.Failure, e.Message));
            }
        }

        /// <summary>
        /// No setup or teardown is needed; Load and Unload both just report success.
        /// </summary>
        public bool Load(IContext context)
        {
            return true;
        }

        public bool Unload(IContext context)
        {
            return true;
        }
        #endregion
    }
}
