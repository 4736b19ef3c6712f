/*
 * Builds a CSOM ClientContext for a page URI. The type of context depends on the configured
 * authentication method, with three supported choices. Each context built here gets a
 * CustomWebRequestExecutorFactory, so its requests go through a plain HttpWebRequest executor. Any
 * other method value throws NotSupportedException before a context is built.
 */
using System.Security;
using Microsoft.Extensions.Logging;
using Microsoft.SharePoint.Client;

namespace PriraTor.Connectors.SharePointOnline.Client;

public class ClientContextFactory(
    ILogger logger,
    IOAuthAuthenticationHandler oauth_authentication_handler)
{
    private readonly ILogger _logger = logger;


    private readonly IOAuthAuthenticationHandler _oauthAuthenticationHandler =
        oauth_authentication_handler;

    public ClientContext Create(ConnectionSettings connection_settings, Uri page_uri)
    {
        // Stays null only until a switch case assigns it; the default case throws, so the executor
        // factory assignment below never sees null.
        ClientContext client_context = null;

        switch (connection_settings.AuthenticationMethod)
        {
            case AuthenticationMethods.SharePointOnlineCredentials:

                _logger.LogDebug("Creating SharePointOnlineCredentials");

                client_context = new DefaultClientContext(page_uri, _logger)
                {
                    AuthenticationMode = ClientAuthenticationMode.Default,
                    Credentials = new SharePointOnlineCredentials(connection_settings.Username,
                        ConvertStringToSecureString(connection_settings.Password))
                };

                break;

            case AuthenticationMethods.SharePointOnlineCredentialsLegacy:

                _logger.LogDebug("Creating SPOnlineLegacyClientContext");

                // Unlike the other two cases, the legacy context is built from the settings'
                // SiteUrl rather than page_uri, and it receives the raw password string.
                client_context = new SPOnlineLegacyClientContext(new Uri(connection_settings.SiteUrl),
                    connection_settings.Username, connection_settings.Password, _logger)
                {
                    AuthenticationMode = ClientAuthenticationMode.Default
                };
                break;

            case AuthenticationMethods.OAuth:

                _logger.LogInformation("Creating OAuthClientContext");
                // The OAuth context gets the shared handler, which supplies a bearer token for
                // each outgoing request.
                client_context = new OAuthClientContext(page_uri, _logger, _oauthAuthenticationHandler);
                break;

            default:
                throw new NotSupportedException(
                    $"Authentication method {connection_settings.AuthenticationMethod} is not supported");
        }

        client_context.WebRequestExecutorFactory = new CustomWebRequestExecutorFactory();

        return client_context;
    }

    /// <summary>
    /// Copies each character into a new SecureString; a null password yields an empty SecureString
    /// rather than an exception.
    /// </summary>
    private SecureString ConvertStringToSecureString(string input_value)
    {
        var secure_string = new SecureString();

        if (input_value != null)
            foreach (var c in input_value)
                secure_string.AppendChar(c);

        return secure_string;
    }
}
