/*
 * Helpers for reaching the licensing server and learning which Authority server build it leads to.
 * CreateLicenseClient picks a TCP or HTTP client from the endpoint's URL scheme.
 * DetermineAuthorityServerBuildVersion uses such a client to discover the web service URL, then
 * asks that server for its info and parses the product version.
 * AuthorityServerSupportsHttpLicensing then compares that version against
 * HTTP_LICENSE_MIN_VERSION.
 */
using System;
using System.Threading.Tasks;
using PriraTor.AuthorityServer;
using PriraTor.AuthorityServer.Client;
using PriraTor.AuthorityServer.Contracts.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.AuthorityServer
{
    public static class AuthorityServerUtil
    {
        public const string HTTP_LICENSE_MIN_VERSION = "4.3.138.1092";

        public static ILicenseClient CreateLicenseClient(AuthorityServerEndpointOptions options, ILogger logger)
        {
            if (options == null)
                throw new ArgumentNullException("options");

            if (!options.IsConfigured())
            {
                throw new Exception("Licensing server is not configured.");
            }

            // The scheme is matched in lower case, so "HTTPS" and "https" are treated the same; a
            // null BaseAddress makes the switch value null, which lands in default and throws
            // ArgumentException.
            switch (options.BaseAddress?.Scheme.ToLowerInvariant())
            {
                case "tcp":
                    return new TcpLicenseClient(options, logger);
                case "http":
                case "https":
                    // HTTP license clients get freshly constructed options rather than the
                    // ForDesktop or ForServer presets.
                    var factory_options = new AuthorityServerClientFactoryOptions();
                    return new HttpLicenseClient(new AuthorityServerClientFactory(options, factory_options, logger), options, logger);
                default:
                    throw new ArgumentException("License server protocol '" + options.BaseAddress?.Scheme + "' is not supported");
            }
        } 


        /// <summary>
        /// Used to determine the version of the authority server by querying its server info.
        /// </summary>
        /// <returns>The Authority server build number</returns>
        public static ApiResult<Version> DetermineAuthorityServerBuildVersion(ILicenseClient license_client, ILogger logger)
        {
            try
            {
                var discovery_result = license_client.DiscoverWebServerUrl();
                if (!discovery_result.Success)
                    return ApiResult.Error<Version>(discovery_result.ErrorMessage);

                // The discovered URL is combined with the license client's own tenant and API key.
                var endpoint_options = new AuthorityServerEndpointOptions(discovery_result.Value, license_client.TenantId, license_client.ApiKey);
                var factory_options = new AuthorityServerClientFactoryOptions();
                var client_factory = new AuthorityServerClientFactory(endpoint_options, factory_options, logger);

                using (var server_client = client_factory.CreateServerClient())
                {
                    logger.LogDebug("Checking Authority Server build version");
                    // Task.Run with GetResult runs the async call to completion from this
                    // synchronous method.
                    var result = Task.Run(() => server_client.GetServerInfoAsync()).GetAwaiter().GetResult();
                    if(result.Success)
                    {
                        // new Version throws on an unparsable ProductVersion, and the catch below
                        // turns that into an error result.
                        return ApiResult.Ok<Version>(new Version(result.Value.ProductVersion));
                    }
                    else
                    {
                        return ApiResult.Error<Version>(result.ErrorMessage);
                    }
                }
            }
            catch(Exception ex)
            {
                logger.LogError("{ex}", ex);
                return ApiResult.Error<Version>(ex.Message);
            }
        }

        /// <summary>
        /// Only the fourth (Revision) component is compared. With a minimum of 1092, 4.3.138.1100
        /// passes and 5.0.0.1000 does not, and a version with fewer than four parts has Revision -1
        /// and fails.
        /// </summary>
        public static bool AuthorityServerSupportsHttpLicensing(Version server_version)
        {
            return server_version.Revision >= new Version(HTTP_LICENSE_MIN_VERSION).Revision;
        }
    }
}
