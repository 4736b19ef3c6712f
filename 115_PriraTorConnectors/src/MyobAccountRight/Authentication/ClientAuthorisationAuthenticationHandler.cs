using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Service.Authorisation;

namespace PriraTor.Connectors.MyobAccountRight.Authentication
{
    /// <summary>
    /// The token source of a service-side (web) session: the access token the web application handed in with the
    /// call's client authorisation. It cannot renew it; invalidating leaves the next call to ask for a new sign-in.
    /// </summary>
    internal class ClientAuthorisationAuthenticationHandler : IOAuthAuthenticationHandler
    {
        private readonly ClientAuthorisation _clientAuthorisation;

        public ClientAuthorisationAuthenticationHandler(ClientAuthorisation client_authorisation) =>
            _clientAuthorisation = client_authorisation;

        public Task<string> GetAccessTokenAsync(CancellationToken cancellation_token = default) =>
            Task.FromResult(_clientAuthorisation.OAuth?.AccessToken);

        public Task InvalidateAsync(CancellationToken cancellation_token = default) => Task.CompletedTask;
    }
}
