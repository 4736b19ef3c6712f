namespace Ixlevan.AuthorityAltitude.WebApi;

/// <summary>
/// Source of the bearer token the API clients send (written for the build, as 243's interface of the same name:
/// AuthenticationHandler asks it for a token and invalidates it on a 401; the connector (202) implements it).
/// </summary>
public interface IAuthenticationHandler
{
    Task<string> GetAccessTokenAsync(CancellationToken cancellation_token);

    /// <summary>
    /// When false, callers should not rely on InvalidateAsync to force a fresh token.
    /// </summary>
    bool CanBeInvalidated { get; }

    Task InvalidateAsync(CancellationToken cancellation_token);
}
