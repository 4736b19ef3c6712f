/*
 * Adapts the OAuth2 library's handler to the connector's token interface, renewing tokens on
 * request and passing invalidation straight through.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.VelviNix.Ecm.Authentication;

class OAuthAuthenticationHandler : IOAuthAuthenticationHandler
{
    public OAuthAuthenticationHandler(IOAuth2AuthenticationHandler authentication_handler)
    {
        _authenticationHandler = authentication_handler;
    }

    public bool CanBeInvalidated => true;

    public async Task<string> GetAccessTokenAsync(CancellationToken cancellation_token)
    {
        // ConfigureAwait(false) lets the continuation run off the caller's synchronisation
        // context. A null token object gives a null access token rather than an exception.
        return (await _authenticationHandler.GetOrRenewTokenAsync(cancellation_token)
                                            .ConfigureAwait(false))?.AccessToken;
    }

    public Task InvalidateAsync(CancellationToken cancellation_token)
    {
        return _authenticationHandler.InvalidateTokenAsync(cancellation_token);
    }

    readonly IOAuth2AuthenticationHandler _authenticationHandler;
}
