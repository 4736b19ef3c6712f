using System;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Xero.Library;

/// <summary>
/// A signed-in connection to Xero as XeroClient uses it: the current access token, dropping a token the API refused,
/// and the tenant's cache of looked-up lists. Each flavour of the connector (desktop, web app) has its own session.
/// </summary>
public interface IXeroSession
{
    Task<string> GetAccessTokenAsync(CancellationToken cancellation_token);

    Task InvalidateTokenAsync(CancellationToken cancellation_token);

    CacheManager GetTenantCache(Guid tenant_id);
}
