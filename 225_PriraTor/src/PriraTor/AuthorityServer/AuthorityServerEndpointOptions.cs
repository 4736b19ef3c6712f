/*
 * Immutable endpoint settings for the Authority Server: base address, tenant and key.
 */
using System;

namespace PriraTor.AuthorityServer
{
    public class AuthorityServerEndpointOptions
    {
        public Uri? BaseAddress { get; }
        public string? TenantId { get; }
        public string? ApiKey { get; }

        public AuthorityServerEndpointOptions(string? server_url, string tenant_id, string? api_key)
        {
            // A null or empty URL yields a null BaseAddress. Any other string must parse as an
            // absolute URI, or the Uri constructor throws UriFormatException.
            BaseAddress = string.IsNullOrEmpty(server_url) ? null : new Uri(server_url);
            TenantId = tenant_id;
            ApiKey = api_key;
        }

        public AuthorityServerEndpointOptions(Uri? server_url, string tenant_id, string? api_key)
        {
            BaseAddress = server_url;
            TenantId = tenant_id;
            ApiKey = api_key;
        }
    }
}
