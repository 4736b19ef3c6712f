/*
 * Supplies the routing service's start-up options: a fixed application name and cache config file
 * name, licensing taken from the routing license flag, and cached config never forced. Whether the
 * service can start is judged by testing the shared service lock.
 */
using PriraTor.Core.Common;
using PriraTor.Core.StartupAndExit;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing;

public sealed class RouteServiceStartupOptions : IServiceStartupOptions
{
    private const string CACHE_CONFIG_FILE = @"Routing_Cache.cfg";
    private readonly AppContext _appContext;
    private readonly ServiceLock _serviceLock;

    public RouteServiceStartupOptions(AppContext app_context, ServiceLock service_lock)
    {
        _appContext = app_context;
        _serviceLock = service_lock;
    }

    public string ApplicationName => "PriraTor Server";

    public bool IsLicensed => _appContext.License.LicensedForRouting;

    public string CacheConfigName => CACHE_CONFIG_FILE;

    public bool ForceCachedConfig => false;

    public bool IsLockAcquirable()
    {
        // Only tests the lock; this method does not take it.
        return _serviceLock.TestLock();
    }
}
