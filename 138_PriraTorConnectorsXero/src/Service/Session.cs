using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Xero.Library;

namespace PriraTor.Connectors.Xero.Service;

/// <summary>
/// A service-side session: the access token the call's client authorisation carries, with the tenant caches of
/// the tenant and user's SessionData. A refused token cannot be renewed here: it turns into a sign-in request.
/// </summary>
internal class Session : IXeroSession
{
    private readonly ClientAuthorisation _clientAuthorisation;
    private readonly SessionData _sessionData;

    public Session(ClientAuthorisation client_authorisation, SessionData session_data)
    {
        _clientAuthorisation = client_authorisation;
        _sessionData = session_data;
    }

    public Task<string> GetAccessTokenAsync(CancellationToken cancellation_token) =>
        Task.FromResult(_clientAuthorisation.OAuth?.AccessToken);

    public Task InvalidateTokenAsync(CancellationToken cancellation_token) =>
        throw new UnauthorisedException("OAuth sign-in required after invalidating current token");

    public CacheManager GetTenantCache(Guid tenant_id)
    {
        if (!_sessionData.Cache.ContainsKey(tenant_id))
        {
            _sessionData.Cache.Add(tenant_id, new CacheManager());
        }
        return _sessionData.Cache[tenant_id];
    }
}
