/*
 * Adapts an OAuth2 authentication handler to the Dropbox library's ISession. Access tokens are
 * fetched or renewed through the handler on each request, and invalidation is passed straight to
 * it.
 */
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.Connectors.Dropbox.Library;

namespace PriraTor.Connectors.Dropbox.Client;

internal class OAuthSession : ISession
{
    private readonly IOAuth2AuthenticationHandler _authenticationHandler;

    public OAuthSession(IOAuth2AuthenticationHandler authentication_handler)
    {
        _authenticationHandler = authentication_handler;
    }

    public bool CanBeInvalidated => true;

    public async Task<string?> GetAccessTokenAsync(CancellationToken cancellation_token)
    {
        // Yields null when the handler returns no token.
        return (await _authenticationHandler.GetOrRenewTokenAsync(cancellation_token).ConfigureAwait(false))?.AccessToken ?? null!;
    }

    public Task InvalidateAsync(CancellationToken cancellation_token)
    {
        return _authenticationHandler.InvalidateTokenAsync(cancellation_token);
    }
}
