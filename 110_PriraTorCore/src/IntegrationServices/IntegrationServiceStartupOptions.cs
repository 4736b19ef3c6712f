/*
 * Supplies startup settings for the integration server: its application name, a licence check, the
 * cache config file name, a forced use of cached config, and a lock test handed to the given
 * ServiceLock.
 */
using PriraTor.Core.Common;
using PriraTor.Core.StartupAndExit;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.IntegrationServices
{
    /// <summary>
    /// Contains values for parameterising the behaviour of service startup activities
    /// </summary>
    public sealed class IntegrationServiceStartupOptions : IServiceStartupOptions
    {
        /// <summary>
        /// File name reported through CacheConfigName; ForceCachedConfig is always true for this
        /// service.
        /// </summary>
        private const string CACHE_CONFIG_FILE = "Integration_Cache.cfg";
        private readonly AppContext _appContext;
        private readonly ServiceLock _serviceLock;

        public IntegrationServiceStartupOptions(AppContext app_context, ServiceLock service_lock)
        {
            _appContext = app_context;
            _serviceLock = service_lock;
        }

        /// <inheritdoc/>
        public string ApplicationName => "PriraTor Integration Server";

        /// <inheritdoc/>
        public bool IsLicensed => _appContext.License.LicensedForIntegrationServices;

        /// <inheritdoc/>
        public string CacheConfigName => CACHE_CONFIG_FILE;

        /// <inheritdoc/>
        public bool ForceCachedConfig => true;
    
        /// <inheritdoc/>
        public bool IsLockAcquirable()
        {
            // Reports whether the integration service lock could be taken, by delegating to the
            // ServiceLock passed to the constructor.
            return _serviceLock.TestLock();
        }
    }
}
