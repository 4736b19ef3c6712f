/*
 * Decorator that memoizes another permission service's Authorize answers for ten seconds, keyed by
 * identity name, resource and operation. Each instance owns its own MemoryCache, so cached answers
 * live only as long as that instance. A null resource is refused before the cache or the inner
 * service is touched. Authorized lists are never cached and always come from the inner service.
 */
using PriraTor.WebApps.Logging;
using Microsoft.Extensions.Caching.Memory;
using System;
using System.Collections.Generic;
using System.Security.Principal;
using PriraTor.WebApps.Authorization.PermissionService;

namespace PriraTor.WebApps.Authorization
{
    public class CachedPermissionService : IPermissionsService
    {
        private readonly IPermissionsService _authz;
        private readonly MemoryCache _cache;

        private readonly ILog _logger = LogProvider.For<CachedPermissionService>();

        public CachedPermissionService(IPermissionsService authz)
        {
            _authz = authz;
            _cache = new MemoryCache(new MemoryCacheOptions());
        }

        public bool Authorize(IPrincipal principal, string resource, string operation)
        {
            if (resource == null)
                return false;

            // Example: identity "ann", resource "reports" and operation "read" give the key
            // "ann:reports:read"; a repeat call with the same three within ten seconds returns the
            // stored bool without asking the inner service.
            return _cache.GetOrCreate(getCacheString(principal, resource, operation), entry =>
                {
                    // Absolute, not sliding, expiry: a changed rule takes effect at most ten
                    // seconds after the first cached answer, however often that answer is read.
                    entry.SetAbsoluteExpiration(TimeSpan.FromSeconds(10));
                    return _authz.Authorize(principal, resource, operation);
                });
        }

        private string getCacheString(IPrincipal principal, string resource, string operation)
        {
            // A null identity name yields an empty first segment, so all such principals share one
            // entry per resource and operation.
            return $"{principal.Identity.Name}:{resource}:{operation}";
        }

        public IEnumerable<UserSummary> Authorized(string resource, string operation)
        {
            return _authz.Authorized(resource, operation);
        }
    }
}
