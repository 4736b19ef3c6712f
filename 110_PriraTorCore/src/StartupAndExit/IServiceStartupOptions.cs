/*
 * Startup settings a service reads: its name, its licensing state, which cached configuration to
 * use and whether to force it, plus a check that the lock can be acquired.
 */
namespace PriraTor.Core.StartupAndExit;

using PriraTor.Configuration.Models;
using PriraTor.Settings;

public interface IServiceStartupOptions
{
    string      ApplicationName { get; }
    bool        IsLicensed { get; }
    string      CacheConfigName { get; }
    bool        ForceCachedConfig { get; }
    bool        IsLockAcquirable();
}
