using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.SharePoint.Library
{
    /// <summary>
    /// Supplies bearer tokens for OAuth sign-in and can drop a cached token so the next request
    /// fetches a fresh one.
    /// </summary>
    public interface IOAuthAuthenticationHandler
    {
        Task<string> GetAccessTokenAsync(CancellationToken cancellation_token);

        /// <summary>
        /// Gets whether this authentication result can be subjected to InvalidateAsync.
        /// </summary>
        bool CanBeInvalidated { get; }

        /// <summary>
        /// Call only when CanBeInvalidated is true.
        /// </summary>
        Task InvalidateAsync(CancellationToken cancellation_token);
    }
}
