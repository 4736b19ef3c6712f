using PriraTor.AuthorityServer;
using PriraTor.AuthorityServer.Client;
using PriraTor.AuthorityServer.Client.Tcp;
using PriraTor.AuthorityServer.Contracts.Models;
using Microsoft.Extensions.Logging;
using System.Diagnostics.CodeAnalysis;

namespace PriraTor.Core.AuthorityServer
{
	/// <summary>
	/// Talks to the license server via Authority Server to do licensing functions.
	/// </summary>
	internal class TcpLicenseClient : ILicenseClient, IDisposable
	{
		public Uri ServerUri { get;  }
		public string? ApiKey { get;  }
		public string? TenantId { get;  }

		/// <param name="options">Details of how to connect to Authority Server</param>
		public TcpLicenseClient(AuthorityServerEndpointOptions options, ILogger logger)
		{
			// Only BaseAddress is required; the ApiKey and TenantId copied below may be null.
			ArgumentNullException.ThrowIfNull(options.BaseAddress, "options.BaseAddress");

			_logger = logger;
			ServerUri = options.BaseAddress;
			ApiKey = options.ApiKey;
			TenantId = options.TenantId;
		}

		/// <summary>
		/// Returns information on the server and whether license checks are in use.
		/// </summary>
		public ApiResult<LicenseServerInfo> GetServerInfo()
		{
			// Each call opens its own NetLicense session and disposes it, so nothing is kept
			// between calls.
			using (NetLicense net_license = new NetLicense(_logger))
			{
				if (net_license.Initialise(ServerUri.Host, ServerUri.Port))
				{
					if (net_license.GetServerInfo())
					{
						return ApiResult.Ok(ParseServerInfo(net_license.CommandParameters));
					}
					return ApiResult.Error<LicenseServerInfo>(net_license.ErrorDescription + " ReceivedText=" + net_license.ReceivedText);
				}
				return ApiResult.Error<LicenseServerInfo>(net_license.ErrorDescription);
			}
		}

		/// <summary>
		/// Try to get an unreserved license from the network key. This must be called from the server (i.e. local socket).
		/// </summary>
		public ApiResult<LicenseKey> GetFile()
		{
			using (NetLicense net_license = new NetLicense(_logger))
			{
				if (net_license.Initialise(ServerUri.Host, ServerUri.Port))
				{
					if (net_license.GetFile())
					{
						// At least two parameters are needed: the licence text first, then the
						// server name.
						if(net_license.CommandParameters?.Skip(1).Any() == true)
						{
							return ApiResult.Ok(new LicenseKey() { Text = net_license.CommandParameters[0], ServerName = net_license.CommandParameters[1] });
						}

						return ApiResult.Error<LicenseKey>("No licenses are currently available from the license server");
					}
				}

				// Reached both when the connection fails and when GetFile fails, so
				// ErrorDescription describes whichever step failed.
				return ApiResult.Error<LicenseKey>(net_license.ErrorDescription);
			}
		}

		/// <summary>
		/// Try to lock a license using the network key.
		/// </summary>
		public ApiResult GrabLicense(string network_key)
		{
			using (NetLicense net_license = new NetLicense(_logger))
			{
				if (net_license.Initialise(ServerUri.Host, ServerUri.Port))
				{
					if (net_license.GrabLicense(network_key))
					{
						return ApiResult.Ok();
					}
				}

				return ApiResult.Error(net_license.ErrorDescription);
			}
		}

		/// <summary>
		/// Renew the reservation on the license. Required every hour. If this fails the license is returned to the pool.
		/// </summary>
		public ApiResult RenewLicense()
		{
			using (NetLicense net_license = new NetLicense(_logger))
			{
				if (net_license.Initialise(ServerUri.Host, ServerUri.Port))
				{
					if (net_license.HeartBeat())
					{
						return ApiResult.Ok();
					}
				}

				return ApiResult.Error(net_license.ErrorDescription);
			}
		}

		public ApiResult ReleaseLicense()
		{
			using (NetLicense net_license = new NetLicense(_logger))
			{
				if (net_license.Initialise(ServerUri.Host, ServerUri.Port))
				{
					if (net_license.ReleaseLicense())
					{
						return ApiResult.Ok();
					}
				}

				return ApiResult.Error(net_license.ErrorDescription);
			}
		}

		/// <summary>
		/// Try to get information about the Authority Server instance and the URL to the web server.
		/// </summary>
		public ApiResult<Uri> DiscoverWebServerUrl()
		{
			ApiResult<LicenseServerInfo> server_info = GetServerInfo();
			if (server_info.Success)
			{
				if (server_info.Value.WebServerPort.HasValue)
				{
					UriBuilder builder = new UriBuilder()
					{
						Scheme = server_info.Value.WebServerScheme ?? "http",
						Host = ServerUri.Host, // Authority Server doesn't know its own host name so is normally unreachable
						Port = server_info.Value.WebServerPort.Value
					};
					return ApiResult.Ok(builder.Uri);
				}
				return ApiResult.Error<Uri>("The version of Authority Server in use is too old to support HTTP web server. Please upgrade to a newer version to access this functionality.");
			}

			return ApiResult.Error<Uri>(server_info.ErrorMessage);
		}

		private static LicenseServerInfo ParseServerInfo(string[] command_parameters)
		{
			LicenseServerInfo info = new LicenseServerInfo();
			if (command_parameters != null)
			{
				foreach (string line in command_parameters)
				{
					// Each line is "name: value", split on the first colon only, so a value such
					// as a path can contain further colons.
					string[] parts = line.Split(':', 2);
					string name = parts.ElementAtOrDefault(0)?.Trim() ?? string.Empty;
					string value = parts.ElementAtOrDefault(1)?.Trim() ?? string.Empty;

					// Names are matched case-insensitively and unknown names are ignored;
					// int.Parse throws on a non-numeric port value.
					switch (name.ToLowerInvariant())
					{
						case "server name":		info.ServerName			= value;					break;
						case "server data path":info.ServerDataPath		= value;					break;
						case "pool data path":	info.PoolDataPath		= value;					break;
						case "log file":		info.LogFile			= value;					break;
						case "license server port":	info.LicenseServerPort = int.Parse(value);			break;
						case "web server scheme":	info.WebServerScheme = value;							break;
						case "web server port":		info.WebServerPort = int.Parse(value);					break;
					}
				}
			}

			return info;
		}

		public bool IsDisposed { get; private set; }

		protected virtual void Dispose(bool disposing)
		{
			if (!IsDisposed)
			{
				// No resources are held between calls, so disposing only sets the flag.
				IsDisposed = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}
		private readonly ILogger _logger;
	}
}
