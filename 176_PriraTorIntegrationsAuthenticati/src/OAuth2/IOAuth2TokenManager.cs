namespace PriraTor.Integrations.Authentication.OAuth2;

/// <summary>
/// Caches a token and refreshes it when it expires or is about to expire.
/// </summary>
public interface IOAuth2TokenManager
{
    /// <summary>
    /// Obtains a previously acquired token from cache.
    /// If there is no previously acquired token then the method blocks while new token is acquired.
    /// If token is expired it blocks while token is updated.
    /// If token expires within cache_newness duration in setings it schedules new token request but returns old token.
    /// </summary>
    Task<OAuthToken> GetAsync(CancellationToken cancellation_token);
    
    /// <summary>
    /// In addition to functionality of ensuring that there is a valid
    /// access token that has not expired this method also allows for
    /// use of new_token_acquirer. E.g. Authorization Code Flow with token refresh
    /// would refresh token using token_refresh flow but if it fails it will acquire
    /// new token via authorization flow.
    /// </summary>
    Task<OAuthToken> UpdateAsync(
        OAuthToken? current_token, 
        IOAuth2TokenAcquirer? new_token_acquirer,
        CancellationToken cancellation_token);

    /// <summary>
    /// Updates cached token with the new token
    /// This method can be called after retrieving valid token using this class but then finding out that
    /// token is, in fact, invalid or expired and trying to fix it by forcing token to be updated.
    /// </summary>
    Task ForceUpdateAsync(OAuthToken new_token, CancellationToken cancellation_token);
}
