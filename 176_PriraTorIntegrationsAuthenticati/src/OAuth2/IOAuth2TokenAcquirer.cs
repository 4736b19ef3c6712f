namespace PriraTor.Integrations.Authentication.OAuth2;

/// <summary>
/// Returns a new token; a current token may be passed so it can be refreshed.
/// </summary>
public interface IOAuth2TokenAcquirer
{
    // Obtain new access token
    Task<OAuthToken> Acquire(
        OAuthToken? current_token, // supports providing current token (e.g. if handling expires_in use token refresh is possible)
        CancellationToken cancellation_token);
}
