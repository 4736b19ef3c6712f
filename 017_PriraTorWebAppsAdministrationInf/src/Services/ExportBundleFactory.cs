using System.IO.Abstractions;
using PriraTor.WebApps.Administration.Infrastructure.Models;

namespace PriraTor.WebApps.Administration.Infrastructure.Services;

/// <summary>
/// Starts an export bundle over the current settings; each call gives a new, empty context.
/// </summary>
public class ExportBundleFactory
{
    private readonly SettingsManager _settingsManager;
    private readonly IFileSystem _fileSystem;

    public ExportBundleFactory(SettingsManager settingsManager, IFileSystem fileSystem)
    {
        _settingsManager = settingsManager;
        _fileSystem = fileSystem;
    }

    public ExportBundleContext CreateBundleContext() => new ExportBundleContext(_settingsManager.Cached, _fileSystem);
}
