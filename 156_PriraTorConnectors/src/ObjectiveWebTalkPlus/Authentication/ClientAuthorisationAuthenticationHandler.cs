/*
 * Supplies the access token already held in a ClientAuthorisation object without fetching or
 * renewing one; when its OAuth value is unset, the null-conditional read makes GetAccessTokenAsync
 * return null.
 */
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.ObjectiveEcmApi.Authentication;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Authentication
{
    internal class ClientAuthorisationAuthenticationHandler : IOAuthAuthenticationHandler
    {
        private readonly ClientAuthorisation _clientAuthorisation;

        public ClientAuthorisationAuthenticationHandler(ClientAuthorisation client_authorisation)
        {
            _clientAuthorisation = client_authorisation;
        }

        /// <summary>
        /// Reports false, yet InvalidateAsync still clears the stored OAuth value, after which
        /// GetAccessTokenAsync yields null.
        /// </summary>
        public bool CanBeInvalidated => false;

        public Task<string> GetAccessTokenAsync(CancellationToken cancellation_token)
        {
            return Task.FromResult(_clientAuthorisation.OAuth?.AccessToken);
        }

        public Task InvalidateAsync(CancellationToken cancellation_token)
        {
            _clientAuthorisation.OAuth = null;
            return Task.CompletedTask;
        }
    }
}
