/*
 * Adapts the OAuth2 authentication handler to the library's ISession. Getting a token asks the
 * handler to return or renew it, and invalidation is delegated to the handler.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Box.Library;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.Box.Client
{
    class OAuthSession : ISession
    {
        private readonly IOAuth2AuthenticationHandler _authenticationHandler;

        public OAuthSession(IOAuth2AuthenticationHandler authentication_handler)
        {
            _authenticationHandler = authentication_handler;
        }

        /// <summary>
        /// Always true, so the session reports that its token may be invalidated.
        /// </summary>
        public bool CanBeInvalidated => true;

        /// <summary>
        /// Yields null when the handler returns no token.
        /// </summary>
        public async Task<string?> GetAccessTokenAsync(CancellationToken cancellation_token) => (await _authenticationHandler.GetOrRenewTokenAsync(cancellation_token).ConfigureAwait(false))?.AccessToken;

        public Task InvalidateAsync(CancellationToken cancellation_token) => _authenticationHandler.InvalidateTokenAsync(cancellation_token);
    }
}
