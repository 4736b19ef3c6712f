/*
 * Holds the per-client request timeout, 100 seconds unless changed, and an optional retry
 * strategy. Clone returns a shallow copy that shares the strategy object.
 */
using System;
using PriraTor.AuthorityServer.Http.Resilience;

namespace PriraTor.AuthorityServer
{
    public sealed class AuthorityServerClientFactoryOptions
    {
        public TimeSpan RequestTimeout { get; set; } = TimeSpan.FromSeconds(100);
        public IRetryStrategy? RetryStrategy { get; set; }

        public AuthorityServerClientFactoryOptions Clone()
        {
            return (AuthorityServerClientFactoryOptions)MemberwiseClone();
        }
    }
}
