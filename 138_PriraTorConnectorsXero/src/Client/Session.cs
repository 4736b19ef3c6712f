/*
 * Pairs one OAuth2 handler with the shared SessionData of a connection for the Xero client. Token
 * requests and invalidation go to the handler, while tenant caches live in SessionData, so the
 * caches outlive this short-lived wrapper.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Shared.Core.Cache;
using PriraTor.Connectors.Xero.Common;
using PriraTor.Connectors.Xero.Library;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.Xero.Client
{
    /// <summary>
    /// Represents a session with the Xero API
    /// </summary>
    internal class Session : IXeroSession
    {
        private readonly IOAuth2AuthenticationHandler _authenticationHandler;
        private readonly SessionData _sessionData;


        public Session(IOAuth2AuthenticationHandler authentication_handler, SessionData session_data)
        {
            _authenticationHandler = authentication_handler;
            _sessionData = session_data;
        }

        public async Task<string> GetAccessTokenAsync(CancellationToken cancellation_token)
        {
            var token = await _authenticationHandler.GetOrRenewTokenAsync(cancellation_token).ConfigureAwait(false);
            // When the handler returns no token, the caller gets a null access token instead of an
            // exception.
            return token?.AccessToken;
        }

        public CacheManager GetTenantCache(Guid tenant_id)
        {
            // The first request for a tenant id creates its cache; later requests return that same
            // CacheManager.
            if (!_sessionData.Cache.ContainsKey(tenant_id))
            {
                _sessionData.Cache.Add(tenant_id, new CacheManager());
            }

            return _sessionData.Cache[tenant_id];
        }

        public Task InvalidateTokenAsync(CancellationToken cancellation_token)
        {
            return _authenticationHandler.InvalidateTokenAsync(cancellation_token);
        }
    }
}
