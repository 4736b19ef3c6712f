/*
 * Holds the Authority server endpoint the application is bound to, and hands out client factories
 * and clients that read it. One of the SetAuthorityServerUrl overloads has to run first: it
 * records where the endpoint came from in SettingsSource and stores it in ServerEndpoint. The
 * context then exposes that endpoint to each factory it creates through
 * IAuthorityServerEndpointOptionsAccessor. A factory gets the override options when one is set and
 * the constructor's defaults otherwise. The table, lock, line item, discovery and ID counter
 * helpers each build a new factory on every call rather than keeping one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.AuthorityServer;
using PriraTor.AuthorityServer.Client;
using PriraTor.AuthorityServer.Discovery;
using FluentResults;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Common;
using PriraTor.Core.LineItems.Remoting.Caching;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.LineItems;
using PriraTor.IO;

namespace PriraTor.Core.AuthorityServer
{
    public class AuthorityServerContext : ILineItemsClientFactory, IAuthorityServerEndpointOptionsAccessor, IIdCounterClientFactory, IDiscoveryClientFactory
    {
        /// <summary>
        /// Subfolder of ApplicationInstance.TempFolder in which CreateTablesManager places the
        /// server table cache.
        /// </summary>
        private const string TABLES_CACHE_FOLDER_NAME = "AuthorityServerTableCache";

        private readonly ILogger _logger;
        /// <summary>
        /// Options passed to the constructor; CreateClientFactory falls back to these whenever no
        /// override is set.
        /// </summary>
        private AuthorityServerClientFactoryOptions _defaultClientFactoryOptions;
        /// <summary>
        /// Set by OverrideDefaultClientFactoryOptions and cleared by
        /// RestoreDefaultClientFactoryOptions; while it is not null it takes precedence over the
        /// constructor defaults.
        /// </summary>
        private AuthorityServerClientFactoryOptions _defaultClientFactoryOptionsOverride;

        /// <summary>
        /// Records which path configured ServerEndpoint; while it is ConcurrentLicense, the string
        /// overload of SetAuthorityServerUrl changes nothing.
        /// </summary>
        public AuthorityServerSettingsSource SettingsSource { get; set; }
        public AuthorityServerEndpointOptions ServerEndpoint { get; private set; }
        /// <summary>
        /// Built once per context with a 30 minute TimeSpan and shared by everything that reads
        /// this property.
        /// </summary>
        public GridProfilesMemoryCache GridProfilesMemoryCache { get; } = new GridProfilesMemoryCache(TimeSpan.FromMinutes(30));

        /// <summary>
        /// Lets the context itself act as the endpoint accessor that CreateClientFactory uses when
        /// none is passed, exposing ServerEndpoint.
        /// </summary>
        AuthorityServerEndpointOptions IAuthorityServerEndpointOptionsAccessor.EndpointOptions => ServerEndpoint;
        /// <summary>
        /// Both are null until an endpoint is set, and again after a setter clears it.
        /// </summary>
        public Uri WebServiceUrl => ServerEndpoint?.BaseAddress;
        public string TenantId => ServerEndpoint?.TenantId;

        /// <summary>
        /// The passed options are used as the defaults.
        /// </summary>
        public AuthorityServerContext(
            AuthorityServerClientFactoryOptions default_client_factory_options,
            ILogger logger)
        {
            _defaultClientFactoryOptions = default_client_factory_options;
            _logger = logger;
        }

        /// <summary>
        /// Configure the authority server from the provided endpoint options.
        /// This handles the application of settings from the configuration and not the licensing server when binding by site code.
        /// </summary>
        /// <param name="settings_endpoint_options">The endpoint options from application configuration.</param>
        /// <param name="is_concurrent_license">Whether the license restricts to concurrent license features.</param>
        /// <param name="is_throughput_license">Whether the license restricts to throughput license features.</param>
        /// <param name="license_endpoint_options">The endpoint options of the licensing server used to discover the Authority server.</param>
        /// <returns>True if an Authority server endpoint was configured; otherwise false.</returns>
        public bool SetAuthorityServerUrl(
            AuthorityServerEndpointOptions settings_endpoint_options,
            bool is_concurrent_license,
            bool is_throughput_license,
            AuthorityServerEndpointOptions license_endpoint_options)
        {
            // The settings file wins unless the license is a throughput license. A throughput
            // license that is also concurrent falls through to discovery, and a throughput-only
            // license ends with no server.
            if (!is_throughput_license && settings_endpoint_options.IsConfigured())
            {
                SettingsSource = AuthorityServerSettingsSource.SettingsFile;
                ServerEndpoint = settings_endpoint_options;
                _logger.LogInformation($"Authority server URL is set to {WebServiceUrl}, TenantId={TenantId}");
                return true;
            }
            else if (is_concurrent_license)
            {
                SettingsSource = AuthorityServerSettingsSource.ConcurrentLicense;
                // SettingsSource stays ConcurrentLicense even if discovery below fails, so the
                // string overload still refuses to change the endpoint afterwards.
                if (license_endpoint_options.IsConfigured())
                {
                    using (var licenseClient = AuthorityServerUtil.CreateLicenseClient(license_endpoint_options, _logger))
                    {
                        var result = licenseClient.DiscoverWebServerUrl();
                        if (result.Success)
                        {
                            _logger.LogInformation("Authority server was queried for it's URL, result is {WebServiceUrl}", result.Value);
                            // The discovered URL is paired with the license endpoint's tenant and
                            // API key, not with any values from the settings file.
                            ServerEndpoint = new AuthorityServerEndpointOptions(result.Value, license_endpoint_options.TenantId, license_endpoint_options.ApiKey);
                            return true;
                        }
                        else
                        {
                            _logger.LogWarning("Unable to get the web service URL from the licensing server. Error=" + result.ErrorMessage);
                            // A failed discovery leaves ServerEndpoint null and falls through to
                            // return false.
                            ServerEndpoint = null;
                        }
                    }
                }
                else
                {
                    SettingsSource = AuthorityServerSettingsSource.None;
                    ServerEndpoint = null;
                    _logger.LogWarning(
                        "Could not discover the Authority server web service URL because concurrent license settings are unavailable");
                }
            }
            else
            {
                SettingsSource = AuthorityServerSettingsSource.None;
                ServerEndpoint = null;
                _logger.LogDebug("Not using Authority Server");
            }
            return false;
        }

        /// <summary>
        /// Unlike the other overload, this operates without any specific context so is assuming the user has full control of settings
        /// </summary>
        public void SetAuthorityServerUrl(string server_url, string tenant_id, string api_key)
        {
            // A binding made through a concurrent license is never replaced by manually entered
            // values.
            if (SettingsSource != AuthorityServerSettingsSource.ConcurrentLicense)
            {
                // A null or empty URL unbinds the server, and tenant_id and api_key are ignored.
                if (String.IsNullOrEmpty(server_url))
                {
                    SettingsSource = AuthorityServerSettingsSource.None;
                    ServerEndpoint = null;
                }
                else
                {
                    SettingsSource = AuthorityServerSettingsSource.SettingsFile;
                    ServerEndpoint = new AuthorityServerEndpointOptions(server_url, tenant_id, api_key);
                }
            }
        }

        /// <summary>
        /// Checks a candidate endpoint without binding to it: the client is built over a separate
        /// accessor, so ServerEndpoint and SettingsSource stay as they were. Success yields a
        /// readable description of the server, and every failure, including a thrown exception,
        /// comes back as a failed Result.
        /// </summary>
        public async Task<Result<string>> TestAuthorityServerUrl(string server_url, string tenant_id, string api_key)
        {
            if (String.IsNullOrEmpty(server_url))
                return Result.Fail<string>("Server URL is required");

            _logger.LogInformation("Testing connection to Authority server {ServerUrl}", server_url);

            AuthorityServerEndpointOptionsAccessor endpoint_accessor = new AuthorityServerEndpointOptionsAccessor(
                new AuthorityServerEndpointOptions(server_url, tenant_id, api_key));

            var client_factory = CreateClientFactory(endpoint_accessor);
            using var client = client_factory.CreateServerClient(options =>
            {
                // The 30 second request timeout applies only to this test client.
                options.RequestTimeout = TimeSpan.FromSeconds(30);
            });

            try
            {
                ApiResult<ServerInfo> result = await client.GetServerInfoAsync();

                if (result.Success)
                {
                    ServerInfo server_info = result.Value;
                    // The string is implicitly converted to a successful Result<string>.
                    return $"Server {server_info.ServerName} is running {server_info.ProductName} {server_info.ProductVersion}.";
                }

                // A 404 means the server did answer, so it is reported as reachable but without
                // server info.
                if (result.HttpStatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    return Result.Fail<string>("Connection succeeded, but server info is not available for this server version.");
                }

                return Result.Fail<string>(result.ErrorMessage);
            }
            catch (Exception ex)
            {
                _logger.LogWarning("Get server info failed. Ex={ex}", ex);
                return Result.Fail<string>(new ExceptionalError(ex));
            }
        }

        /// <summary>
        /// Both are required: a source other than None, and an endpoint for which IsConfigured is
        /// true.
        /// </summary>
        public bool CanCreateTablesManager => SettingsSource != AuthorityServerSettingsSource.None && ServerEndpoint.IsConfigured();

        /// <summary>
        /// The cache folder is optional: if it cannot be created, the manager is still returned,
        /// just without TableCachePath set.
        /// </summary>
        internal TablesManager CreateTablesManager(TimeSpan cache_expiration_time)
        {
            var tables_manager = new TablesManager(CreateClientFactory().CreateTableClient(), _logger, cache_expiration_time);

            string table_cache_path = Path.Combine(ApplicationInstance.TempFolder, TABLES_CACHE_FOLDER_NAME);
            if (DirectoryUtil.Create(table_cache_path, _logger) == FileSystemResult.OK)
            {
                _logger.LogDebug("Server tables cache path is '" + table_cache_path + "'");
                tables_manager.TableCachePath = table_cache_path;
            }
            return tables_manager;
        }

        /// <summary>
        /// Locks every named table in a single LockAll request and retries up to 30 times; it
        /// returns null when no attempt succeeds, so callers must check. Each entry's User is the
        /// user name plus a fresh GUID, so separate calls from the same user get distinct owner
        /// values.
        /// </summary>
        internal IEnumerable<ResourceLock> LockLookupTables(ResourceLockManager lock_manager, IEnumerable<string> table_names)
        {
            var request = table_names.Select(name => new ResourceLockData
            {
                Resource = "oi_tables",
                ID = name,
                User = $"{System.Environment.UserName}_{Guid.NewGuid():D}",
                Machine = System.Environment.MachineName,
                Length = 60
            }).ToList();

            int max_tries = 30;
            for (int i = 0; i < max_tries; i++)
            {
                IEnumerable<ResourceLock> locks;
                if (lock_manager.LockAll(request, out locks))
                {
                    return locks;
                }
                // Wait blocks the calling thread, and the pause also follows the last failed
                // attempt before null is returned.
                Task.Delay(2000).Wait(); // We will wait for up to 60 seconds for locks to become available
            }

            return null;
        }

        internal ResourceLockManager CreateResourceLockManager()
        {
            return new ResourceLockManager(CreateClientFactory().CreateResourceLockClient(), _logger);
        }

        /// <summary>
        /// Forwards to the public overload, which returns the concrete LineItemsClient.
        /// </summary>
        ILineItemsClient ILineItemsClientFactory.CreateLineItemsClient(Action<AuthorityServerClientFactoryOptions> configure)
        {
            return CreateLineItemsClient(configure);
        }

        public LineItemsClient CreateLineItemsClient(Action<AuthorityServerClientFactoryOptions> configure = null)
        {
            return CreateClientFactory().CreateLineItemsClient(configure);
        }

        public IDiscoveryClient CreateDiscoveryClient(Action<AuthorityServerClientFactoryOptions> configure = null)
        {
            return CreateClientFactory().CreateDiscoveryClient(configure);
        }

        /// <summary>
        /// A null accessor means this context, so clients use ServerEndpoint;
        /// TestAuthorityServerUrl passes its own accessor instead. Clone is called on the chosen
        /// options for each factory.
        /// </summary>
        public AuthorityServerClientFactory CreateClientFactory(IAuthorityServerEndpointOptionsAccessor endpoint_accessor = null)
        {
            endpoint_accessor ??= this;

            var effective_options = (_defaultClientFactoryOptionsOverride ?? _defaultClientFactoryOptions).Clone();

            return new AuthorityServerClientFactory(endpoint_accessor, effective_options, _logger);
        }

        public IDCounterClient CreateIdCounterClient(Action<AuthorityServerClientFactoryOptions> configure = null)
        {
            return CreateClientFactory().CreateIdCounterClient(configure);
        }

        /// <summary>
        /// Takes effect from the next CreateClientFactory call; passing null has the same effect as
        /// RestoreDefaultClientFactoryOptions.
        /// </summary>
        public void OverrideDefaultClientFactoryOptions(AuthorityServerClientFactoryOptions options)
        {
            _defaultClientFactoryOptionsOverride = options;
        }

        public void RestoreDefaultClientFactoryOptions()
        {
            _defaultClientFactoryOptionsOverride = null;
        }
    }
}
