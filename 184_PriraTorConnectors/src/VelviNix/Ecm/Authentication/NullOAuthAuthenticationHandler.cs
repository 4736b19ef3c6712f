/*
 * Supplies no access token: every request completes with null, and invalidation completes at once
 * without doing anything, although CanBeInvalidated reports false.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.VelviNix.Ecm.Library;

namespace PriraTor.Connectors.VelviNix.Ecm.Authentication;

class NullOAuthAuthenticationHandler : IOAuthAuthenticationHandler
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
