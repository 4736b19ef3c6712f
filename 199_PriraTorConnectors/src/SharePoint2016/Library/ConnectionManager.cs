using System;
using System.Net;
using System.Text.RegularExpressions;
using PriraTor.Connectors.SharePoint.Library;
using PriraTor.Connectors.Sdk.Service;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.SharePoint2016.Library
{
	public static class ConnectionManager
	{
		/// <summary>
		/// Validation runs first and may rewrite SiteUrl in place, so the caller's settings object
		/// is changed.
		/// </summary>
		public static SharePointClient Create(ILogger logger, ConnectionSettings connection_settings, ClientContextFactory client_context_factory)
		{
			ValidateConnectionSettings(logger, connection_settings);

			try
			{
				return CreateClientAndConnect(logger, connection_settings, client_context_factory);
			}
			catch (System.IO.FileNotFoundException ex)
			{
				// A missing client runtime assembly surfaces as FileNotFoundException and is
				// reported as a fatal logon error.
				logger.LogWarning(ex, ex.ToString());
				throw new ConnectionException(StatusCodes.LogonFatalError, "SharePoint 2013 Client Runtime is not installed", ex);
			}
		}

		private static void ValidateConnectionSettings(ILogger logger, ConnectionSettings connection_settings)
		{
			if (string.IsNullOrEmpty(connection_settings.SiteUrl))
			{
				logger.LogWarning("The Site URL cannot be blank");
				throw new ConnectionException(StatusCodes.LogonFatalError, "The Site URL cannot be blank");
			}
			else if (IsValidHostName(connection_settings.SiteUrl))
			{
				// If we've been passed a raw host name (ie, something that doesn't look like a URL), add the necessary extras
				// This makes users who use "false" connections happier
				var original_site_url = connection_settings.SiteUrl;
				connection_settings.SiteUrl = $"http://{original_site_url}/";
			}
		}

		private static bool IsValidHostName(string hostname)
		{
			// If the hostname is purely an alphanumeric-type string with potential dots and dashes,
			// then it's not a valid URL and will most likely be a hostname
			return Regex.IsMatch(hostname, @"^[a-z0-9][-a-z0-9.]*$", RegexOptions.IgnoreCase);
		}
		
		private static SharePointClient CreateClientAndConnect(ILogger logger, ConnectionSettings connection_settings, ClientContextFactory client_context_factory)
		{
			try
			{
				logger.LogInformation("Creating SharePointClient");
				var client = new SharePointClient(connection_settings, logger, client_context_factory);

				// Verify connectivity to the server
				logger.LogInformation("Verifying connection");
				// Any server call works as a probe. A failure here stops creation, so a client
				// that cannot reach the server is never returned.
				client.WebUrlFromPageUrl(connection_settings.SiteUrl);

				return client;
			}
			catch (OperationCanceledException)
			{
				// Cancellation passes through as is rather than becoming a logon error.
				throw;
			}
			catch (Exception ex)
			{
				// The WebException may be wrapped, so the innermost exception is checked.
				if (ex.GetBaseException() is WebException)
				{
					// Tailor the message from the exception based on status code so user gets helpful message about what went wrong
					var webEx = ex.GetBaseException() as WebException;
					// Only protocol errors carry an HTTP response. Other statuses, and status
					// codes other than these three, fall through to the fatal error below.
					if (webEx.Status == WebExceptionStatus.ProtocolError)
					{
						var httpResponse = (HttpWebResponse)webEx.Response;
						switch (httpResponse.StatusCode)
						{
							case HttpStatusCode.Forbidden:
								throw new ConnectionException(StatusCodes.LogonFailed, httpResponse.StatusDescription);
							case HttpStatusCode.Unauthorized:
								throw new ConnectionException(StatusCodes.LogonDenied, httpResponse.StatusDescription);
							case HttpStatusCode.ServiceUnavailable:
								throw new ConnectionException(StatusCodes.ConnectionDropped, httpResponse.StatusDescription);
						}
					}
				}

				// Not a 'nice' exception, provide the most helpful response possible
				logger.LogWarning(ex, ex.ToString());
				throw new ConnectionException(StatusCodes.LogonFatalError, ex.Message);
			}
		}
	}
}
