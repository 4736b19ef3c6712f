/*
 * Hands out an access token already held in a ClientAuthorisation instead of requesting one. It
 * offers no invalidation: CanBeInvalidated is false and InvalidateAsync throws
 * NotSupportedException.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.SharePointOnline.Client;
using PriraTor.Connectors.Sdk.Service.Authorisation;

namespace PriraTor.Connectors.SharePointOnline.Authentication
{
    internal class ClientAuthorisationAuthenticationHandler : IOAuthAuthenticationHandler
    {
        private readonly ClientAuthorisation _clientAuthorisation;

        public ClientAuthorisationAuthenticationHandler(ClientAuthorisation client_authorisation)
        {
            _clientAuthorisation = client_authorisation;
        }

        public bool CanBeInvalidated => false;

        public Task<string> GetAccessTokenAsync(CancellationToken cancellation_token)
        {
            // Completes synchronously and yields null when no OAuth data is present.
            return Task.FromResult(_clientAuthorisation.OAuth?.AccessToken);
        }

        public Task InvalidateAsync(CancellationToken cancellation_token)
        {
            throw new NotSupportedException();
        }
    }
}
