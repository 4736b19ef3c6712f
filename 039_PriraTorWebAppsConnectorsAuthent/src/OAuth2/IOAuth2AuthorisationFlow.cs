using PriraTor.WebApps.Connectors.Authentication;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Connectors.Authentication.OAuth2;

/// <summary>
/// Defines a factory that can fetch and potentially refresh an OAuth2 token.
/// </summary>
public interface IOAuth2AuthorisationFlow
{
    /// <summary>
    /// Asynchronously fetch an OAuth token from the authentication endpoint
    /// </summary>
    Task<TokenResult> AcquireTokenAsync(CancellationToken cancellationToken);

    /// <summary>
    /// Indicates if this flow supports refresh
    /// </summary>
    bool SupportsRefresh { get; }

    /// <summary>
    /// Asynchronously refresh an OAuth token from the authentication endpoint
    /// </summary>
    Task<TokenResult> RefreshTokenAsync(OAuthToken token, CancellationToken cancellationToken);
}
