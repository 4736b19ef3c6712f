/*
 * Token handler with no token: it always yields null, cannot be invalidated, and completes
 * invalidation at once as a no-op.
 */
using PriraTor.Connectors.SharePoint.Library;

namespace PriraTor.Connectors.SharePoint.Authentication
{
    internal class NullOAuthAuthenticationHandler : IOAuthAuthenticationHandler
    {
        public bool CanBeInvalidated => false;

        public Task<string?> GetAccessTokenAsync(CancellationToken cancellation_token)
        {
            return Task.FromResult<string?>(null);
        }

        public Task InvalidateAsync(CancellationToken cancellation_token)
        {
            return Task.CompletedTask;
        }
    }
}
