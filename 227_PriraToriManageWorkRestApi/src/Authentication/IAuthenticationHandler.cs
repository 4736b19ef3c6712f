using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.iManageWork.RestApi.Authentication
{
    /// <summary>
    /// Represents an authentication handler.
    /// </summary>
    public interface IAuthenticationHandler
    {
        /// <summary>
        /// Gets the access token.
        /// </summary>
        /// <returns>The access token or NULL if unavailable.</returns>
        Task<string> GetAccessTokenAsync(CancellationToken cancellation_token);

        /// <summary>
        /// Gets a value indicating whether the access token
        /// can be dynamically invalidated.
        /// </summary>
        /// <value>True if this instance can be invalidated; otherwise, false.</value>
        bool CanBeInvalidated { get; }

        /// <summary>
        /// Invalidates the access token in order to force
        /// a refresh of it.
        /// </summary>
        Task InvalidateAsync(CancellationToken cancellation_token);
    }
}
