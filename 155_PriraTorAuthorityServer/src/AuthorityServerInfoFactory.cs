// Written for the build: fills AuthorityServerInfo (product name and version, this machine's name
// with its domain, the tenant id from the settings) for the host and the licence server.
using System.Net;
using System.Reflection;
using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer.Settings.Models;

namespace PriraTor.AuthorityServer
{
    public static class AuthorityServerInfoFactory
    {
        public static AuthorityServerInfo Create(ServerSettings settings, ILogger logger)
        {
            return new AuthorityServerInfo
            {
                ProductName = ApplicationConstants.AUTHORITY_SERVER_NAME,
                ProductVersion = (Assembly.GetEntryAssembly() ?? typeof(AuthorityServerInfoFactory).Assembly).GetName().Version?.ToString() ?? "0.0.0.0",
                ServerNameWithDomain = GetServerNameWithDomain(logger),
                TenantId = settings.TenantId ?? string.Empty,
            };
        }

        private static string GetServerNameWithDomain(ILogger logger)
        {
            try
            {
                return Dns.GetHostEntry(string.Empty).HostName;
            }
            catch (Exception ex)
            {
                logger.LogWarning(ex, "Could not resolve the host name with its domain");
                return System.Environment.MachineName;
            }
        }
    }
}
