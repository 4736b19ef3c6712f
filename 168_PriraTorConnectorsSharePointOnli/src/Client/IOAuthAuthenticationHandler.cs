/*
 * Contract for getting an OAuth access token asynchronously, with an optional invalidation step
 * that CanBeInvalidated reports as available.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.SharePointOnline.Client
{
    public interface IOAuthAuthenticationHandler
    {
        Task<string> GetAccessTokenAsync(CancellationToken cancellation_token = default);

        bool CanBeInvalidated { get; }

        Task InvalidateAsync(CancellationToken cancellation_token = default);
    }
}
