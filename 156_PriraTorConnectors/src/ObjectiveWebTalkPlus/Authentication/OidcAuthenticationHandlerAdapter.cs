/*
 * Adapts an IOAuth2AuthenticationHandler to the IOAuthAuthenticationHandler interface. Each token
 * request asks the wrapped handler to return or renew a token and reduces the result to a plain
 * access-token string. Invalidation is passed straight through to the wrapped handler.
 */
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.ObjectiveEcmApi.Authentication;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Authentication
{
    internal class OidcAuthenticationHandlerAdapter : IOAuthAuthenticationHandler
    {
        private readonly IOAuth2AuthenticationHandler _authentication_handler;

        public OidcAuthenticationHandlerAdapter(IOAuth2AuthenticationHandler authentication_handler)
        {
            _authentication_handler = authentication_handler;
        }

        /// <summary>
        /// True because the wrapped handler can discard its token through InvalidateTokenAsync.
        /// </summary>
        public bool CanBeInvalidated => true;

        public async Task<string> GetAccessTokenAsync(CancellationToken cancellation_token)
        {
            IOAuth2Token token = await _authentication_handler.GetOrRenewTokenAsync(cancellation_token).ConfigureAwait(false);

            // A missing token yields null rather than an exception.
            if (token == null)
            {
                return null;
            }

            // A token that carries an error code counts as a failure: a general Exception is
            // thrown with a message of the form "[code] description" instead of returning its
            // access token.
            if (!string.IsNullOrEmpty(token.ErrorCode))
            {
                throw new Exception($"[{token.ErrorCode}] {token.ErrorDescription}");
            }

            return token.AccessToken;
        }

        public Task InvalidateAsync(CancellationToken cancellation_token)
        {
            return _authentication_handler.InvalidateTokenAsync(cancellation_token);
        }
    }
}
