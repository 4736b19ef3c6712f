namespace PriraTor.WebApps.Connectors.Authentication.OAuth2;

/// <summary>
/// An interface for implementations of an OAuth2 authentication handler capable of obtaining,
/// caching, renewing, and invalidating OAuth2 tokens.
/// </summary>
public interface IOAuth2AuthenticationHandler
{
    /// <summary>
    /// Get any current token that may be available.
    /// </summary>
    Task<IOAuth2Token?> GetCurrentTokenAsync(CancellationToken cancellationToken);

    /// <summary>
    /// Attempts to retrieve a suitable OAuth2 token from storage, or renew it as necessary.
    /// </summary>
    Task<IOAuth2Token?> GetOrRenewTokenAsync(CancellationToken cancellationToken);

    /// <summary>
    /// Invalidate any currently known token by clearing it from any intermediate caches.
    /// </summary>
    Task InvalidateTokenAsync(CancellationToken cancellationToken);
}
