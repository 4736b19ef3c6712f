// The loaded plug-ins (Core's IPluginsManager); written from its callers (AppContext, the deferred startup loaders,
// IntegrationManager and the plug-in extensions). What the licence allows each plug-in is judged once, when it is
// added from the catalogue.
using System.Collections;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Common;
using PriraTor.Integrations;
using PriraTor.Integrations.Licensing;
using PriraTor.Integrations.Models;
using PriraTor.Integrations.Plugins;

namespace PriraTor.Core.Integrations.Plugins;

/// <summary>
/// Lookup by id, and enumeration over the loaded plug-ins through the inherited
/// IEnumerable&lt;Plugin&gt;.
/// </summary>
public interface IPluginsManager : IEnumerable<Plugin>
{
    /// <summary>The plug-in with this id; an unknown id throws KeyNotFoundException.</summary>
    Plugin this[string plugin_id] { get; }
}

/// <summary>
/// Keeps the plug-ins in one list guarded by _lock, so catalogue loads, lookups and enumeration can
/// run on different threads. Ids are compared with current-culture case-insensitive rules, which
/// makes "Export" and "EXPORT" the same plug-in everywhere in this class. The manager owns every
/// plug-in it holds and disposes them in Dispose.
/// </summary>
public sealed class PluginsManager : IPluginsManager, IDisposable
{
    private readonly ILogger _logger;
    private readonly IApplicationLicenseProvider _license;
    private readonly IDocumentCombinerFactory _documentCombinerFactory;
    /// <summary>
    /// Holds plug-ins in catalogue order, with each id (case ignored) at most once. It is read and
    /// written only under _lock.
    /// </summary>
    private readonly List<Plugin> _plugins = [];
    private readonly object _lock = new();

    public PluginsManager(ILogger logger, IApplicationLicenseProvider license, IDocumentCombinerFactory document_combiner_factory)
    {
        _logger = logger;
        _license = license;
        _documentCombinerFactory = document_combiner_factory;
    }

    /// <summary>
    /// A plug-in whose id is already loaded is skipped with a warning, so the first one wins.
    /// </summary>
    public void LoadFromCatalogue(IEnumerable<IntegrationAssemblyInfo> assemblies)
    {
        // Entries with no manifest, or a manifest without a plug-in section, are skipped without a
        // log entry. The null-conditional handles a null manifest.
        foreach (var assembly_info in assemblies.Where(a => a.PluginManifest?.Plugin != null))
        {
            try
            {
                var path = assembly_info.FilePath;
                var internal_folder = ApplicationInstance.ApplicationFolders?.InternalPluginsFolder;
                // This is true only when the full path lies inside the internal plug-ins folder.
                // Appending the separator before the prefix test keeps a sibling such as
                // "C:\App\PluginsOld\a.dll" from counting as inside "C:\App\Plugins". It is false
                // when ApplicationFolders or the folder is null or empty.
                var created_by_oi = !string.IsNullOrEmpty(internal_folder)
                                    && Path.GetFullPath(path).StartsWith(Path.GetFullPath(internal_folder) + Path.DirectorySeparatorChar, StringComparison.InvariantCultureIgnoreCase);
                var license = _license.License;
                // The plug-in is built outside the lock, so constructor work does not block
                // lookups. The licence is read once here, and the output, KFI and upload checks
                // all use that same licence value and path.
                var plugin = new Plugin(path, assembly_info.PluginManifest!, created_by_oi,
                                        IntegrationLicenseUtil.IsLicensedToRunOutput(license, path),
                                        IntegrationLicenseUtil.IsLicensedToRunKfi(license, path),
                                        IntegrationLicenseUtil.IsLicensedToRunUpload(license, path),
                                        _documentCombinerFactory, _logger);
                lock (_lock)
                {
                    // The duplicate test and the Add share one lock, so two concurrent loads
                    // cannot both add the same id.
                    if (_plugins.Any(p => string.Equals(p.Id, plugin.Id, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        _logger.LogWarning("Plugin '{Id}' is already loaded; the later one is ignored", plugin.Id);
                        // The rejected instance never enters the list, so Dispose of the manager
                        // would not reach it. It is disposed here instead.
                        plugin.Dispose();
                        continue;
                    }

                    _logger.LogInformation("Plugin '{Id}' ({Name}) added", plugin.Id, plugin.DisplayName);
                    _plugins.Add(plugin);
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged and the loop goes on, so one failing assembly (a
                // constructor or licence check that throws) does not stop the rest from loading.
                _logger.LogError("Failed to add plugin from '{FilePath}': {Message}", assembly_info.FilePath, ex.Message);
            }
        }
    }

    /// <summary>True when a plugin of this id (case ignored) is loaded.</summary>
    public bool ContainsId(string plugin_id)
    {
        lock (_lock)
        {
            return _plugins.Any(p => string.Equals(p.Id, plugin_id, StringComparison.CurrentCultureIgnoreCase));
        }
    }

    public Plugin this[string plugin_id]
    {
        get
        {
            lock (_lock)
            {
                // Ids are unique in the list, so the first match is the only match. The throw
                // happens inside the lock but only ends the lookup.
                return _plugins.FirstOrDefault(p => string.Equals(p.Id, plugin_id, StringComparison.CurrentCultureIgnoreCase))
                       ?? throw new KeyNotFoundException($"Plugin '{plugin_id}' is not loaded");
            }
        }
    }

    public IEnumerator<Plugin> GetEnumerator()
    {
        lock (_lock)
        {
            // Returns an enumerator over a copy made under the lock. Callers then iterate without
            // holding the lock and do not see plug-ins added later.
            return _plugins.ToList().GetEnumerator();
        }
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    /// <summary>
    /// Disposes every plug-in and empties the list. After this, lookups throw KeyNotFoundException,
    /// and a second call disposes nothing.
    /// </summary>
    public void Dispose()
    {
        lock (_lock)
        {
            foreach (var plugin in _plugins)
            {
                plugin.Dispose();
            }

            _plugins.Clear();
        }
    }
}
