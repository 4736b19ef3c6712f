/*
 * Hands back the OAuth access token already stored on the client authorisation, with no network
 * call or refresh. Invalidation is not supported, so the token is used exactly as the web app
 * supplied it.
 */
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using PriraTor.iManageWork.RestApi.Authentication;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.iManageWork.Authentication
{
    internal sealed class OAuthAuthenticationHandler : IAuthenticationHandler
    {
        private readonly ClientAuthorisation _clientAuthorisation;

        public OAuthAuthenticationHandler(ClientAuthorisation client_authorisation)
        {
            _clientAuthorisation = client_authorisation;
        }

        public Task<string> GetAccessTokenAsync(CancellationToken cancellation_token)
        {
            // A missing OAuth section yields a null token rather than an error.
            return Task.FromResult(_clientAuthorisation.OAuth?.AccessToken);
        }

        // The token is the one the web app obtained for the user: the client cannot renew it.
        public bool CanBeInvalidated => false;

        public Task InvalidateAsync(CancellationToken cancellation_token)
        {
            throw new NotSupportedException();
        }
    }
}
