/*
 * Adapts a ClientAuthorisation to the token handler contract by returning its stored OAuth access
 * token as it is, with no renewal, or null when OAuth is null. CanBeInvalidated is false and
 * InvalidateAsync throws NotSupportedException, so callers need to check the flag before
 * invalidating.
 */
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.SharePoint.Library;

namespace PriraTor.Connectors.SharePoint.Authentication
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
            return Task.FromResult(_clientAuthorisation.OAuth?.AccessToken);
        }

        public Task InvalidateAsync(CancellationToken cancellation_token)
        {
            throw new NotSupportedException();
        }
    }
}
