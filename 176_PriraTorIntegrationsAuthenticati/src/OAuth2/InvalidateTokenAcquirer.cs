/*
 * A token acquirer that never contacts a server. It returns a copy of the current token flagged as
 * invalidated, or null when there is no token.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Integrations.Authentication.OAuth2;

internal class InvalidateTokenAcquirer : IOAuth2TokenAcquirer
{
    public Task<OAuthToken> Acquire(OAuthToken current_token, CancellationToken cancellation_token)
    {
        return Task.FromResult(InvalidateToken(current_token));
    }

    [return: NotNullIfNotNull(nameof(current_token))]
    private OAuthToken InvalidateToken(OAuthToken current_token)
    {
        if (current_token == null)
        {
            return null;
        }

        // The with expression copies the record, so the caller's token object is left unchanged.
        return current_token with
        {
            Invalidated = true
        };
    }
}
