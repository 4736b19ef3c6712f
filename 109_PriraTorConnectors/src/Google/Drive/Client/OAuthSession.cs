/*
 * Adapts the OAuth2 authentication handler to the ISession interface the Drive library uses. It
 * hands out the current or renewed access token and lets the library invalidate it after a
 * rejected request. CanBeInvalidated is always true, so UserCredential retries on a 401 instead of
 * throwing.
 */
using PriraTor.Connectors.Google.Drive.Library;
using PriraTor.Integrations.Authentication.OAuth2;
using System;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Google.Drive.Client
{
    internal class OAuthSession : ISession
    {
        private readonly IOAuth2AuthenticationHandler _authenticationHandler;

        public OAuthSession(IOAuth2AuthenticationHandler authentication_handler)
        {
            _authenticationHandler = authentication_handler;
        }

        public bool CanBeInvalidated => true;

        public async Task<string> GetAccessTokenAsync(CancellationToken cancellation_token)
        {
            var oauth_token = await _authenticationHandler.GetOrRenewTokenAsync(cancellation_token).ConfigureAwait(false);
            // A null token from the handler yields a null access token rather than an exception.
            return oauth_token?.AccessToken;
        }

        public Task InvalidateAsync(CancellationToken cancellation_token)
        {
            return _authenticationHandler.InvalidateTokenAsync(cancellation_token);
        }
    }
}
