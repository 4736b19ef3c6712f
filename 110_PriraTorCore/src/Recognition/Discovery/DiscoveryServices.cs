/*
 * Builds the discovery profile services that work with the authority server and with local
 * settings. The constructor stores its dependencies and creates one profile set memory cache with
 * a 30 minute lifetime. Every authority server repository factory made by this instance shares
 * that cache. Each factory method builds fresh request builders and JSON serialisers, all given
 * the build version passed to the constructor. A repository factory combines a settings-backed
 * factory with an authority server factory.
 */
using System;
using PriraTor.AuthorityServer;
using PriraTor.AuthorityServer.Discovery;
using PriraTor.AuthorityServer.Discovery.Caching;
using PriraTor.Configuration.Models;
using PriraTor.Core.Settings;
using PriraTor.Discovery.Settings;
using PriraTor.Discovery.Settings.Serialisers.Json;
using PriraTor.Settings.Serialisers.Json;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Recognition.Discovery
{
    public class DiscoveryServices
    {
        #region Constructors

        public DiscoveryServices(ILogger logger, IApplicationSettingsProvider application_settings,
            IStoreSettingsCommand store_settings_command, IAuthorityServerEndpointOptionsAccessor authority_server_endpoint_provider,
            IDiscoveryClientFactory discovery_client_factory, int build_version)
        {
            _logger = logger;
            _applicationSettings = application_settings;
            _storeSettingsCommand = store_settings_command;
            _authorityServerEndpointProvider = authority_server_endpoint_provider;
            _discoveryClientFactory = discovery_client_factory;
            // Created once here, not per call, so profile sets cached through one repository
            // factory are seen by the others from the same services object.
            _profileSetsMemoryCache = new DiscoveryProfileSetsMemoryCache(TimeSpan.FromMinutes(30));
            _settingsBuildVersion = build_version;
        }

        #endregion

        #region Public API

        /// <summary>
        /// Each call creates its own request builder and serialiser. Managers share only the logger
        /// and the client factory.
        /// </summary>
        public DiscoveryProfileSetManager CreateProfileSetManager()
        {
            var discovery_request_builder = CreateRequestBuilder();
            return new DiscoveryProfileSetManager(_logger, _discoveryClientFactory, discovery_request_builder);
        }

        #region Profile Repository Factory Methods

        // Specifically for use by PaperVision Capture service. Will adopt a no retry for offline scenario, as well as no
        // logging for warnings. This will prevent multiple batches containing the same discovery script only logging
        // relevant failures to server once
        public DiscoveryProfileRepositoryFactory CreateProfileRepositoryFactoryForService()
        {
            // Uses shared singleton handlers for going offline and for warnings.
            return CreateProfileRepositoryFactory(ServerOfflineNoRetryHandler.Instance,
                NullWarningHandler.Instance);
        }
        /// <summary>
        /// Callers choose how the authority server side reacts when the server is offline and how
        /// its warnings are handled. The settings side does not get these handlers.
        /// </summary>
        public DiscoveryProfileRepositoryFactory CreateProfileRepositoryFactory(
            IServerOfflineHandler offline_handler, IWarningHandler warning_handler)
        {
            var settings_factory = CreateSettingsProfileRepositoryFactory();
            var authority_server_factory = CreateAuthorityServerProfileRepositoryFactory(offline_handler, warning_handler);

            return new DiscoveryProfileRepositoryFactory(_logger, _authorityServerEndpointProvider,
                settings_factory, authority_server_factory);
        }

        private SettingsDiscoveryProfileRepositoryFactory CreateSettingsProfileRepositoryFactory()
        {
            return new SettingsDiscoveryProfileRepositoryFactory(_logger, _storeSettingsCommand);
        }

        private AuthorityServerDiscoveryProfileRepositoryFactory CreateAuthorityServerProfileRepositoryFactory(
            IServerOfflineHandler offline_handler, IWarningHandler warning_handler)
        {
            // A new request builder is made for each repository factory, but the memory cache
            // passed below is the shared one.
            var request_builder = CreateRequestBuilder();
            var cache_update_interval = GetCacheUpdateInterval();

            return new AuthorityServerDiscoveryProfileRepositoryFactory(_logger, _discoveryClientFactory,
                _profileSetsMemoryCache, request_builder, offline_handler, warning_handler, cache_update_interval);
        }

        /// <summary>
        /// The setting is read in seconds on each call, so a value of 300 gives a five minute
        /// interval. A changed setting applies only to factories created afterwards.
        /// </summary>
        TimeSpan GetCacheUpdateInterval()
            => TimeSpan.FromSeconds(_applicationSettings.AppConfig.AuthorityServerDiscoveryProfileCacheUpdateInterval);

        #endregion

        private DiscoveryRequestBuilder CreateRequestBuilder()
        {
            var json_settings_serialiser = CreateJsonSettingsSerialiser();
            return new DiscoveryRequestBuilder(_logger, _settingsBuildVersion, json_settings_serialiser);
        }

        /// <summary>
        /// The discovery profile model serialiser is registered so that profiles can be read and
        /// written as JSON. The build version goes into the serialiser options.
        /// </summary>
        public JsonSettingsSerialiser CreateJsonSettingsSerialiser()
        {
            var options = new JsonSettingsSerialiserOptions(_settingsBuildVersion);
            options.AddModelSerialiser(new DiscoveryProfileSerialiser());

            return new JsonSettingsSerialiser(_logger, options);
        }

        #endregion

        #region Private Fields

        private readonly ILogger _logger;
        private readonly IApplicationSettingsProvider _applicationSettings;
        private readonly IStoreSettingsCommand _storeSettingsCommand;
        private readonly IAuthorityServerEndpointOptionsAccessor _authorityServerEndpointProvider;
        private readonly IDiscoveryClientFactory _discoveryClientFactory;
        private readonly DiscoveryProfileSetsMemoryCache _profileSetsMemoryCache;
        /// <summary>
        /// The same build version is passed to both the request builder and the serialiser options.
        /// </summary>
        private readonly int _settingsBuildVersion;

        #endregion

        static readonly TimeSpan DEFAULT_TIMEOUT = TimeSpan.FromSeconds(30);
    }
}
