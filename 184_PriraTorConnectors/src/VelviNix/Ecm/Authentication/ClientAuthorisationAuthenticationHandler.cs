/*
 * Serves an access token already held in a ClientAuthorisation instead of fetching one, so it can
 * neither renew nor invalidate the token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.VelviNix.Ecm.Library;

namespace PriraTor.Connectors.VelviNix.Ecm.Authentication;

class ClientAuthorisationAuthenticationHandler : IOAuthAuthenticationHandler
{
    public ClientAuthorisationAuthenticationHandler(ClientAuthorisation client_authorisation)
    {
        _clientAuthorisation = client_authorisation;
    }

    public bool CanBeInvalidated => false;

    public Task<string> GetAccessTokenAsync(CancellationToken cancellation_token)
    {
        // Reads OAuth at each call rather than caching it; if OAuth is null, the task completes
        // with a null token.
        return Task.FromResult(_clientAuthorisation.OAuth?.AccessToken);
    }

    public Task InvalidateAsync(CancellationToken cancellation_token)
    {
        // Throws rather than doing nothing, so callers must respect CanBeInvalidated being false.
        throw new NotSupportedException();
    }

    readonly ClientAuthorisation _clientAuthorisation;
}
