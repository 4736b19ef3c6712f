/*
 * Converts endpoint settings into HTTP client options, with the timeout defaulting to 100 seconds,
 * and tests whether an endpoint has a base address.
 */
using System;
using PriraTor.AuthorityServer.Client;

namespace PriraTor.AuthorityServer
{
    public static class AuthorityServerEndpointOptionsExtensions
    {
        private static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(100);

        public static HttpClientOptions ToClientOptions(this AuthorityServerEndpointOptions options)
        {
            return new HttpClientOptions(options.BaseAddress, options.TenantId, options.ApiKey, DefaultTimeout);
        }

        public static HttpClientOptions ToClientOptions(this AuthorityServerEndpointOptions options, TimeSpan timeout)
        {
            return new HttpClientOptions(options.BaseAddress, options.TenantId, options.ApiKey, timeout);
        }

        /// <summary>
        /// Returns false for a null options object and for one built from a null or empty URL;
        /// tenant and key are not checked.
        /// </summary>
        public static bool IsConfigured(this AuthorityServerEndpointOptions? options) => options?.BaseAddress is not null;
    }
}
