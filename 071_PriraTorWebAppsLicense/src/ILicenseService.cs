using System.Collections.Generic;

namespace PriraTor.WebApps.License;

/// <summary>
/// What the licence allows for each installed module, and how many of its pages are in use.
/// </summary>
public interface ILicenseService
{
    IModuleLicense GetModuleLicense(IModule module);

    int GetUsedInstances(IModule module, bool enabledOnly = false);

    bool EnabledPagesOverModuleLimit(string moduleType);

    (IModuleLicense license, int used) GetModuleLicenceAndEnabledUsedInstanceCount(string moduleType);
}

/// <summary>
/// The modules installed in this web app.
/// </summary>
public interface IModuleService
{
    IModule GetInstalledModule(string moduleId);

    IEnumerable<IModule> GetInstalledModules();
}

/// <summary>
/// A module's identity; Id is matched against the licensed module names.
/// </summary>
public interface IModule
{
    string ShortName { get; }

    string FullName { get; }

    string Description { get; }

    string Id { get; }
}

/// <summary>
/// One module's licence: whether it is licensed and enabled, and its page and concurrent-user limits
/// (0 means no limit).
/// </summary>
public interface IModuleLicense
{
    IModule Module { get; }

    int MaxPages { get; }

    int ConcurrentUsers { get; }

    bool Enabled { get; }

    bool Licensed { get; }
}
