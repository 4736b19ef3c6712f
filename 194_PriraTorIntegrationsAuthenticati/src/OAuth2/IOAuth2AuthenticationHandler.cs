namespace PriraTor.Integrations.Authentication.OAuth2;

/// <summary>
/// Fetches, renews or drops tokens for one set of options; renewal may use the refresh token when
/// one exists and reuse is enabled.
/// </summary>
public interface IOAuth2AuthenticationHandler
{
    Task<IOAuth2Token> GetCurrentTokenAsync(CancellationToken cancellation_token);

    /// <summary>
    /// Gets an existing token is still valid or obtains refresh if it exists&amp;enabled, otherwise requests
    /// a new token from IDP.  
    /// </summary>
    Task<IOAuth2Token> GetOrRenewTokenAsync(CancellationToken cancellation_token);

    Task InvalidateTokenAsync(CancellationToken cancellation_token);
}
