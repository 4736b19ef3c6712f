/*
 * Adapts an injected OAuth2 handler to the connector's own authentication contract. The username
 * is kept as given, an access token is fetched or renewed on demand, and invalidation is passed
 * straight through. Callers only ever get the token string, never the OAuth2 token object.
 */
using PriraTor.Connectors.FentaRen.AltusEcm.Library;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Authentication;

internal class OAuthAuthenticationHandler : IAuthenticationHandler
{
    private readonly IOAuth2AuthenticationHandler _authenticationHandler;

    public OAuthAuthenticationHandler(IOAuth2AuthenticationHandler authentication_handler, string username)
    {
        _authenticationHandler = authentication_handler;

        Username = username;
    }

    public string Username { get; }

    public async Task<string> GetAccessTokenAsync(CancellationToken cancellation_token)
    {
        // ConfigureAwait(false) lets the continuation run off the caller's synchronization
        // context, which avoids deadlocks if a UI thread blocks on this task.
        var token = await _authenticationHandler.GetOrRenewTokenAsync(cancellation_token)
                                                .ConfigureAwait(continueOnCapturedContext: false);

        // When the handler returns no token, the result is null rather than an exception, so
        // callers must check for null.
        return token?.AccessToken;
    }

    public Task InvalidateAsync(CancellationToken cancellation_token)
    {
        return _authenticationHandler.InvalidateTokenAsync(cancellation_token);
    }
}
