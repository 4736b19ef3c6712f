/*
 * Turns the current token into an invalidated copy without calling any endpoint.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Connectors.Authentication.OAuth2
{
    internal class InvalidateTokenAcquirer : IOAuth2TokenAcquirer
    {
        public Task<OAuthToken?> Acquire(OAuthToken? currentToken, CancellationToken cancellationToken)
        {
            return Task.FromResult(InvalidateToken(currentToken));
        }

        /// <summary>
        /// A missing token stays missing: null in gives null out.
        /// </summary>
        private OAuthToken? InvalidateToken(OAuthToken? currentToken)
        {
            if (currentToken == null)
            {
                return null;
            }

            // The with expression produces a new token value with Invalidated set, and leaves the
            // caller's instance unchanged.
            return currentToken with { Invalidated = true };
        }
    }
}
