/*
 * Adapts a client authorisation to the REST API's authentication handler. It returns the stored
 * OAuth access token and reports that it cannot be invalidated, so invalidation throws.
 */
namespace PriraTor.Connectors.iManageWork.Service
{
    using System.Threading.Tasks;
    using System.Threading;
    using System;
    using PriraTor.Connectors.Sdk.Service.Authorisation;

    internal class OAuthAuthenticationHandler : PriraTor.iManageWork.RestApi.Authentication.IAuthenticationHandler
    {
        private readonly ClientAuthorisation _clientAuthorisation;
        public OAuthAuthenticationHandler(ClientAuthorisation client_authorisation)
        {
            _clientAuthorisation = client_authorisation;
        }

        public bool CanBeInvalidated { get { return false; } }

        public Task<string> GetAccessTokenAsync(CancellationToken cancellation_token)
        {
            // The token is read on every call rather than at construction, and it comes back null
            // when the authorisation has no OAuth data.
            return Task.FromResult(_clientAuthorisation.OAuth?.AccessToken);
        }

        public Task InvalidateAsync(CancellationToken cancellation_token)
        {
            throw new NotSupportedException();
        }
    }
}
