/*
 * Builds one discovery profile repository per profile set uid. Logger, request builder and update
 * interval are shared by every repository it creates, while each gets the cache entry and a
 * connection manager obtained for its own set uid.
 */
using PriraTor.AuthorityServer.Discovery.Caching;
using PriraTor.Discovery.Abstractions;
using PriraTor.Discovery.Settings;
using Microsoft.Extensions.Logging;
using System;

namespace PriraTor.AuthorityServer.Discovery
{
    public class AuthorityServerDiscoveryProfileRepositoryFactory
    {
        private readonly ILogger _logger;
        private readonly DiscoveryProfileSetsMemoryCache _cache;
        private readonly ConnectionManagerFactory _connectionManagerFactory;
        private readonly DiscoveryRequestBuilder _requestBuilder;
        private readonly TimeSpan _cacheUpdateInterval;

        public AuthorityServerDiscoveryProfileRepositoryFactory(
            ILogger logger,
            IDiscoveryClientFactory client_factory,
            DiscoveryProfileSetsMemoryCache cache,
            DiscoveryRequestBuilder request_builder,
            IServerOfflineHandler offline_handler,
            IWarningHandler warning_handler,
            TimeSpan cache_update_interval)
        {
            _logger = logger;
            _cache = cache;
            // One connection manager factory, built from the client factory and the offline and
            // warning handlers, serves every profile set.
            _connectionManagerFactory = new ConnectionManagerFactory(logger, client_factory, offline_handler, warning_handler);
            _requestBuilder = request_builder;
            _cacheUpdateInterval = cache_update_interval;
        }

        public AuthorityServerDiscoveryProfileRepository Create(Guid profile_set_uid, SettingsDiscoveryProfileRepository settings_repository)
        {
            // The repository constructor restores from this cache entry whenever it has been
            // filled before.
            var cache = _cache.AddOrGetExisting(profile_set_uid);
            var connection_manager = _connectionManagerFactory.Create(profile_set_uid);
            var repo = new AuthorityServerDiscoveryProfileRepository(_logger, connection_manager, settings_repository, cache, _requestBuilder, _cacheUpdateInterval);
            return repo;
        }
    }
}
