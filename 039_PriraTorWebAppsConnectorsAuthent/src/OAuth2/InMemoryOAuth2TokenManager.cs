using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Connectors.Authentication.OAuth2
{
    /// <summary>
    /// Implements an in-memory approach for managing tokens so that access tokens can be reused between instances of HttpClient or OAuth2Client.
    /// </summary>
    /// <seealso cref="IOAuth2TokenManager" />
    public class InMemoryOAuth2TokenManager : IOAuth2TokenManager
    {
        /// <summary>
        /// Shared by everything holding this manager instance; nothing is persisted across process
        /// restarts.
        /// </summary>
        private OAuthToken? _currentToken;

        /// <inheritdoc />
        public Task ForceUpdateAsync(OAuthToken newToken, CancellationToken cancellationToken)
        {
            _currentToken = newToken;
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        public Task<OAuthToken?> GetAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult(_currentToken);
        }

        /// <inheritdoc />
        public async Task<OAuthToken?> UpdateAsync(OAuthToken? currentToken, IOAuth2TokenAcquirer newTokenAcquirer, CancellationToken cancellationToken)
        {
            // No locking here: concurrent callers may each run the acquirer, and the last one to
            // finish wins. A null result clears the stored token.
            var newToken = await newTokenAcquirer.Acquire(currentToken, cancellationToken).ConfigureAwait(false);
            _currentToken = newToken;
            return _currentToken;
        }
    }
}
