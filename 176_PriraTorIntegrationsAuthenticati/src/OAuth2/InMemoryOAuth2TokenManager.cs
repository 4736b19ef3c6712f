/*
 * Keeps the current token in a single field, so it is lost on restart and shared by every caller
 * of this instance.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Integrations.Authentication.OAuth2;

/// <summary>
/// An in-memory implementation of the OAuth2 token manager.
/// This implementation does not persist tokens between application restarts.
/// </summary>
public class InMemoryOAuth2TokenManager : IOAuth2TokenManager
{
    private OAuthToken _currentToken;

    /// <inheritdoc />
    public Task ForceUpdateAsync(OAuthToken new_token, CancellationToken cancellation_token)
    {
        _currentToken = new_token;
        return Task.CompletedTask;
    }

    /// <inheritdoc />
    public Task<OAuthToken> GetAsync(CancellationToken cancellation_token)
    {
        // Returns null until a token has been stored.
        return Task.FromResult(_currentToken);
    }

    /// <inheritdoc />
    public async Task<OAuthToken> UpdateAsync(
        OAuthToken current_token,
        IOAuth2TokenAcquirer new_token_acquirer,
        CancellationToken cancellation_token)
    {
        // The acquirer always runs here, with no comparison against the token passed in. Its
        // result, even null, replaces the stored token.
        var new_token = await new_token_acquirer.Acquire(current_token, cancellation_token).ConfigureAwait(false);
        _currentToken = new_token;
        return _currentToken;
    }
}
