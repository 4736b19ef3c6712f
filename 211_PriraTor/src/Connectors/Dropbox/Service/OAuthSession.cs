/*
 * Adapts a client authorisation to the session interface by returning its stored OAuth access
 * token, or null when it has no OAuth part. The session cannot be invalidated, so InvalidateAsync
 * throws NotSupportedException.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Dropbox.Library;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Authorisation;

namespace PriraTor.Connectors.Dropbox.Service
{
    internal class OAuthSession(ClientAuthorisation client_authorisation) : ISession
    {
        private readonly ClientAuthorisation _clientAuthorisation = client_authorisation;
        public bool CanBeInvalidated => false;
        
        public Task<string> GetAccessTokenAsync(CancellationToken cancellation_token) => Task.FromResult(_clientAuthorisation.OAuth?.AccessToken);

        public Task InvalidateAsync(CancellationToken cancellation_token) => throw new NotSupportedException();
    }
}
