/*
 * Supplies no token: GetAccessTokenAsync yields null, invalidation is a completed no-op, and
 * CanBeInvalidated still reports false.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.SharePointOnline.Client;

namespace PriraTor.Connectors.SharePointOnline.Authentication
{
    internal class NullOAuthAuthenticationHandler : IOAuthAuthenticationHandler
    {
        public bool CanBeInvalidated => false;

        public Task<string> GetAccessTokenAsync(CancellationToken cancellation_token)
        {
            return Task.FromResult<string>(null);
        }

        public Task InvalidateAsync(CancellationToken cancellation_token)
        {
            return Task.CompletedTask;
        }
    }
}
