/*
 * Builds a SharePoint client context whose authentication matches the configured method. The
 * switch picks a context class and how it authenticates, and the custom request executor factory
 * is then attached to whichever context was built. The default, online-credential and OAuth
 * contexts target the given page URI, while the legacy branch uses the site URL from the settings.
 * Claims-based settings throw before any context is created.
 */
using PriraTor.Connectors.SharePoint2016.Library;
using Microsoft.Extensions.Logging;
using Microsoft.SharePoint.Client;
using System;
using System.Security;

namespace PriraTor.Connectors.SharePoint.Library
{
    public class ClientContextFactory
    {
        private readonly ILogger _logger;
        private readonly IOAuthAuthenticationHandler _oauthAuthenticationHandler;

        public ClientContextFactory(ILogger logger, IOAuthAuthenticationHandler oauth_authentication_handler)
        {
            _logger = logger;
            _oauthAuthenticationHandler = oauth_authentication_handler;
        }

        /// <summary>
        /// Values not named in the switch fall through to the default network-credential branch;
        /// the claims-based value throws NotSupportedException instead of returning a context.
        /// </summary>
        public ClientContext Create(ConnectionSettings connection_settings, Uri page_uri)
        {
            ClientContext ctx = null;

            switch (connection_settings.AuthenticationMethod)
            {
                case AuthenticationMethods.SharePointOnlineCredentials :
                {
                    _logger.LogDebug("Creating SharePointOnlineCredentials");

                    ctx = new DefaultClientContext(page_uri, _logger);

                    ctx.AuthenticationMode = ClientAuthenticationMode.Default;

                    // SharePointOnlineCredentials takes its password as a SecureString; a null
                    // Password is turned into an empty SecureString rather than failing here.
                    SecureString password = ConvertStringToSecureString(connection_settings.Password);
                    ctx.Credentials = new SharePointOnlineCredentials(connection_settings.Username, password);
                    break;
                }

                case AuthenticationMethods.SharePointOnlineCredentialsLegacy :
                {
                    _logger.LogDebug("Creating SPOnlineLegacyClientContext");

                    // This branch builds its context from SiteUrl rather than page_uri, and it
                    // passes the username and password to the context itself instead of setting
                    // Credentials.
                    ctx = new SPOnlineLegacyClientContext(new Uri(connection_settings.SiteUrl), connection_settings.Username, connection_settings.Password, _logger);
                    ctx.AuthenticationMode = ClientAuthenticationMode.Default;
                    break;
                }

                case AuthenticationMethods.ClaimsBased :
                {
                    throw new NotSupportedException("Claims-based authentication is no longer supported. Please use OAuth instead.");
                }

                case AuthenticationMethods.OAuthAuthorizationCode :
                {
                    _logger.LogInformation("Creating OAuthClientContext");

                    // No credentials or authentication mode are set here, because the OAuth
                    // context switches itself to anonymous mode and adds a bearer token to each
                    // request.
                    ctx = new OAuthClientContext(page_uri, _logger, _oauthAuthenticationHandler);
                    break;
                }

                case AuthenticationMethods.Default :
                default:
                {
                    _logger.LogDebug("Creating ClientContext");

                    ctx = new DefaultClientContext(page_uri, _logger);

                    ctx.AuthenticationMode = ClientAuthenticationMode.Default;
                    // CreateNetworkCredential chooses default, two-part or domain credentials
                    // depending on which of Username, Password and Domain are empty.
                    ctx.Credentials = SPHelper.CreateNetworkCredential(connection_settings, _logger);
                    break;
                }
            }

            // This is set after the switch so that it applies to every branch that returns a
            // context.
            ctx.WebRequestExecutorFactory = new CustomWebRequestExecutorFactory();

            return ctx;
        }

        private SecureString ConvertStringToSecureString(string input_value)
        {
            SecureString password = new SecureString();
            if (input_value != null)
            {
                foreach (char c in input_value)
                {
                    password.AppendChar(c);
                }
            }

            return password;
        }

    }
}
