/*
 * Validates connection settings, builds a SharePointClient and proves the connection with one
 * call, turning any failure into a ConnectionException. Validation runs first and may rewrite
 * SiteUrl in place, so the client sees the normalized URL. HTTP 403, 401 and 503 replies map to
 * the privilege, credential and availability codes. Every other failure becomes
 * ErrorInvalidSettings with the original message.
 */
using System.Net;
using PriraTor.Connectors.Sdk.Service;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.SharePointOnline.Client;

public static class ConnectionManager
{
    public static SharePointClient Create(ILogger logger,
        ConnectionSettings connection_settings,
        ClientContextFactory client_context_factory)
    {
        ValidateConnectionSettings(logger, connection_settings);
        return CreateClientAndConnect(logger, connection_settings, client_context_factory);
    }

    private static void ValidateConnectionSettings(ILogger logger, ConnectionSettings connection_settings)
    {
        // A null or empty SiteUrl fails fast with ErrorInvalidSettings before any network work.
        if (string.IsNullOrEmpty(connection_settings.SiteUrl))
        {
            logger.LogWarning("The Site URL cannot be blank");
            throw new ConnectionException(StatusCodes.ErrorInvalidSettings, "The Site URL cannot be blank", null);
        }

        if (IsValidHostName(connection_settings.SiteUrl))
            connection_settings.SiteUrl = "https://" + connection_settings.SiteUrl + "/";
    }

    private static bool IsValidHostName(string hostname)
    {
        return System.Text.RegularExpressions.Regex.IsMatch(hostname, @"^[a-z0-9][-a-z0-9.]*$",
            System.Text.RegularExpressions.RegexOptions.IgnoreCase);
    }

    private static SharePointClient CreateClientAndConnect(ILogger logger,
        ConnectionSettings connection_settings,
        ClientContextFactory client_context_factory)
    {
        try
        {
            logger.LogInformation("Creating SharePointClient");
            var client = new SharePointClient(connection_settings, logger, client_context_factory);

            logger.LogInformation("Verifying connection");
            // The returned value is discarded; the call only makes a round trip that throws if the
            // site cannot be reached or the credentials fail.
            client.WebUrlFromPageUrl(connection_settings.SiteUrl);

            return client;
        }
        catch (Exception ex)
        {
            // GetBaseException unwraps nested exceptions, so a WebException wrapped by CSOM is
            // still classified by status code.
            if (ex.GetBaseException() is WebException web_ex)
            {
                if (web_ex.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = (HttpWebResponse)web_ex.Response;

                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Forbidden:
                            throw new ConnectionException(StatusCodes.ErrorNoPrivileges, response.StatusDescription,
                                null);
                        case HttpStatusCode.Unauthorized:
                            throw new ConnectionException(StatusCodes.ErrorWrongCredentials, response.StatusDescription,
                                null);
                        case HttpStatusCode.ServiceUnavailable:
                            throw new ConnectionException(StatusCodes.ErrorServerUnavailable, response.StatusDescription,
                                null);
                    }
                }
            }

            logger.LogWarning(ex, ex.ToString());
            throw new ConnectionException(StatusCodes.ErrorInvalidSettings, ex.Message, null);
        }
    }
}
