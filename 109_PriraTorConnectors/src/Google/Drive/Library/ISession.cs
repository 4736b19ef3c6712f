using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Google.Drive.Library
{
    public interface ISession
    {
        /// <summary>
        /// Returns a token for authenticating calls; may be awaited with cancellation.
        /// </summary>
        Task<string> GetAccessTokenAsync(CancellationToken cancellation_token);

        /// <summary>
        /// When false, callers should not rely on InvalidateAsync to get a fresh token.
        /// </summary>
        bool CanBeInvalidated { get; }

        Task InvalidateAsync(CancellationToken cancellation_token);

        /// <summary>
        /// InvalidateAsync with no cancellation, the form the client and its credential call.
        /// </summary>
        Task InvalidateAsync() => InvalidateAsync(CancellationToken.None);
    }
}
