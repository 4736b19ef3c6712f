/*
 * Supplies the access token held in a ClientAuthorisation to the LEAP client as an
 * IAuthenticationHandler. The token is read from OAuth on each GetTokenAsync call and is null when
 * OAuth is unset.
 */
using PriraTor.Connectors.Leap.ApiClients;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Leap.Service
{
    internal class OAuthAuthenticationHandler : IAuthenticationHandler
    {
        private readonly ClientAuthorisation _clientAuthorisation;

        public OAuthAuthenticationHandler(ClientAuthorisation client_authorisation)
        {
            _clientAuthorisation = client_authorisation;
        }

        public bool CanBeInvalidated { get => false; }

        public Task<string> GetTokenAsync(CancellationToken cancellation_token)
        {
            return Task.FromResult(_clientAuthorisation.OAuth?.AccessToken);
        }

        public Task InvalidateAsync(CancellationToken cancellation_token)
        {
            // Once OAuth is null, GetTokenAsync returns null, and CreateClient treats such an
            // object as needing authorisation.
            _clientAuthorisation.OAuth = null;

            return Task.CompletedTask;
        }
    }
}
