using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Connectors.Authentication.OAuth2;

/// <summary>
/// Defines a factory that can fetch and potentially refresh an OAuth2 token.
/// </summary>
public interface IOAuth2TokenAcquirer
{
    /// <summary>
    /// Asynchronously fetch an OAuth token from the authentication endpoint
    /// </summary>
    Task<OAuthToken> Acquire(OAuthToken currentToken, CancellationToken cancellationToken);
}
