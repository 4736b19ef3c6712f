/*
 * Hands out an access token asynchronously and reports whether the session can be invalidated,
 * with cancellation on both async calls.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Dropbox.Library {
	public interface ISession {
		Task<string> GetAccessTokenAsync (CancellationToken cancellation_token = default);

		bool CanBeInvalidated { get; }

		Task InvalidateAsync (CancellationToken cancellation_token = default);
	}
}
