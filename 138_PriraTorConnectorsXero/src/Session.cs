/*
 * Adapts a ClientAuthorisation and the shared SessionData to the IXeroSession interface used by
 * XeroClient. The token is read from the authorisation on each request, and the tenant caches come
 * from the shared data.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Xero.Library;
using PriraTor.WebApps.Connectors.Common.Cache;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;

namespace PriraTor.Connectors.Xero;

internal class Session : IXeroSession
{
    private readonly ClientAuthorisation _clientAuthorisation;
    private readonly SessionData         _sessionData;

    public Session( ClientAuthorisation client_authorisation, SessionData session_data )
    {
        _clientAuthorisation = client_authorisation;
        _sessionData         = session_data;
    }

    /// <summary>
    /// Yields null instead of throwing when no OAuth data is present.
    /// </summary>
    public Task<string> GetAccessTokenAsync( CancellationToken cancellation_token )
        => Task.FromResult( _clientAuthorisation.OAuth?.AccessToken );

    /// <summary>
    /// Tokens are never refreshed. Invalidation always throws, and CheckUserAuthAsync turns that
    /// into AccessDenied.
    /// </summary>
    public Task InvalidateTokenAsync( CancellationToken cancellation_token )
    {
        throw new UnauthorisedException( "OAuth sign-in required after invalidating current token" );
    }

    /// <summary>
    /// Creates a CacheManager per tenant id on first request, and later calls with the same id get
    /// that same instance.
    /// </summary>
    public CacheManager GetTenantCache( Guid tenant_id )
    {
        if ( !_sessionData.Cache.ContainsKey(tenant_id))
            _sessionData.Cache.Add( tenant_id, new CacheManager() );
        return _sessionData.Cache[tenant_id];
    }
}
