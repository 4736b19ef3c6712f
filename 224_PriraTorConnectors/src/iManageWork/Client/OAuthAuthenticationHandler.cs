/*
 * Adapts an OAuth2 token handler to the REST API's authentication interface, fetching or renewing
 * a token on each request and forwarding invalidation.
 */
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.iManageWork.RestApi.Authentication;

namespace PriraTor.Connectors.iManageWork.Client
{
  internal class OAuthAuthenticationHandler : IAuthenticationHandler
  {
    private readonly IOAuth2AuthenticationHandler _authenticationHandler;

    public OAuthAuthenticationHandler(IOAuth2AuthenticationHandler authentication_handler)
    {
      this._authenticationHandler = authentication_handler;
    }

    /// <summary>
    /// Reports that the token can be invalidated; InvalidateAsync forwards that to the OAuth2
    /// handler.
    /// </summary>
    public bool CanBeInvalidated => true;

    public async Task<string> GetAccessTokenAsync(CancellationToken cancellation_token)
    {
      var token = await this._authenticationHandler.GetOrRenewTokenAsync(cancellation_token)
        .ConfigureAwait(false);

      // Yields null when the handler returns no token.
      return token?.AccessToken;
    }

    public Task InvalidateAsync(CancellationToken cancellation_token)
    {
      return this._authenticationHandler.InvalidateTokenAsync(cancellation_token);
    }
  }
}
