using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Connectors.Authentication.OAuth2;

/// <summary>
/// Represents an OAuth2 token manager.
/// </summary>
public interface IOAuth2TokenManager
{
    /// <summary>
    /// Fetches the OAuth token asynchronously.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    Task<OAuthToken> GetAsync(CancellationToken cancellationToken);

    /// <summary>
    /// Re-verifies the OAuth token and fetches a new one if needed.
    /// </summary>
    /// <param name="currentToken">The OAuth token to refresh.</param>
    /// <param name="newTokenAcquirer">An instance of IOAuth2TokenAcquirer to use to obtain the new token.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    Task<OAuthToken> UpdateAsync(OAuthToken currentToken, IOAuth2TokenAcquirer newTokenAcquirer, CancellationToken cancellationToken);

    /// <summary>
    /// Set a new token overriding the cached one.
    /// </summary>
    /// <param name="newToken">The OAuth token to put into the cache.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    Task ForceUpdateAsync(OAuthToken newToken, CancellationToken cancellationToken);
}
