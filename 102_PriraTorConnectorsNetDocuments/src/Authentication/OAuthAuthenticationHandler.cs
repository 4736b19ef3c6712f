/*
 * Adapts a general OAuth2 handler to the connector's authentication interface, fetching or
 * renewing tokens on demand and passing invalidation straight through.
 */
using PriraTor.Connectors.NetDocuments.ApiClients;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.NetDocuments.Authentication;

internal class OAuthAuthenticationHandler : IAuthenticationHandler
{
  private readonly IOAuth2AuthenticationHandler _authenticationHandler;

  public OAuthAuthenticationHandler(IOAuth2AuthenticationHandler authentication_handler)
  {
    _authenticationHandler = authentication_handler;
  }

  public bool CanBeInvalidated => true;

  public async Task<string> GetAccessTokenAsync(CancellationToken cancellation_token)
  {
    // ConfigureAwait(false) avoids resuming on the caller's synchronisation context. A null token
    // gives a null access token rather than an exception.
    var token = await _authenticationHandler.GetOrRenewTokenAsync(cancellation_token).ConfigureAwait(false);
    return token?.AccessToken;
  }

  public Task InvalidateAsync(CancellationToken cancellation_token)
  {
    return _authenticationHandler.InvalidateTokenAsync(cancellation_token);
  }
}
