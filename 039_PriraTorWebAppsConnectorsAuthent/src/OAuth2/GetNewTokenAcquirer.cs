/*
 * Gets a brand-new token from the authorisation flow, for use with a token manager's UpdateAsync.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Connectors.Authentication.OAuth2
{
    internal class GetNewTokenAcquirer : IOAuth2TokenAcquirer
    {
        private readonly IOAuth2AuthorisationFlow _authenticationHandler;

        public GetNewTokenAcquirer(IOAuth2AuthorisationFlow authenticationHandler)
        {
            _authenticationHandler = authenticationHandler;
        }

        /// <summary>
        /// The current token is ignored; the flow's result is always converted with
        /// TokenResultConverter, even when a token already exists.
        /// </summary>
        public async Task<OAuthToken?> Acquire(OAuthToken? currentToken, CancellationToken cancellationToken)
        {
            return TokenResultConverter.ToOAuthToken(await _authenticationHandler.AcquireTokenAsync(cancellationToken).ConfigureAwait(false));
        }
    }
}
