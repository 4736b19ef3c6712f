// Written for the build: the authority server's HTTP client library (namespace
// PriraTor.AuthorityServer.Client) is not among the shipped parts; these files hold what the
// client factory and the discovery repository call.
using System;

namespace PriraTor.AuthorityServer.Client
{
    /// <summary>
    /// Where and as whom a client talks to the authority server.
    /// </summary>
    public sealed class HttpClientOptions
    {
        public HttpClientOptions()
        {
        }

        public HttpClientOptions(Uri? base_address, string? tenant_id, string? api_key, TimeSpan timeout)
        {
            BaseAddress = base_address;
            TenantId = tenant_id;
            ApiKey = api_key;
            Timeout = timeout;
        }

        public Uri? BaseAddress { get; set; }
        public string? TenantId { get; set; }
        public string? ApiKey { get; set; }
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(100);
    }
}
