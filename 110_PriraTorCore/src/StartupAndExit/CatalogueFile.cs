// The integrations catalogue (a JSON file in the common data folder) that the startup code loads, refreshes from the
// connector and plug-in folders and saves; written from its callers (IntegrationsCatalogueFactory and the deferred
// startup loaders). An assembly is recognised by the manifest file that stands beside it (<name>.manifest.json, the
// path ConnectorAssembly and PluginAssembly name); its manifest is made again only when the file has changed.
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using PriraTor.Connectors.Manifest;
using PriraTor.Integrations.Models;
using PriraTor.Integrations.Plugins;

#nullable enable

namespace PriraTor.Core.StartupAndExit;

public sealed class CatalogueFile
{
    private const string MANIFEST_SUFFIX = ".manifest.json";

    private readonly string _filePath;
    private readonly bool _loadAllConnectors;
    private readonly ILogger _logger;
    private readonly Dictionary<string, IntegrationAssemblyInfo> _assemblies = new(StringComparer.CurrentCultureIgnoreCase);

    public CatalogueFile(string file_path, bool load_all_connectors, ILogger logger)
    {
        _filePath = file_path;
        _loadAllConnectors = load_all_connectors;
        _logger = logger;
    }

    /// <summary>
    /// Connector assemblies with at least one enabled connector (any connector with -LoadAllConnectors).
    /// </summary>
    public IEnumerable<IntegrationAssemblyInfo> ConnectorAssemblies =>
        _assemblies.Values.Where(a => a.ConnectorManifest != null
                                      && a.ConnectorManifest.ClientConnectors.Any(c => _loadAllConnectors || c.Enabled));

    public IEnumerable<IntegrationAssemblyInfo> PluginAssemblies =>
        _assemblies.Values.Where(a => a.PluginManifest != null);

    /// <summary>
    /// A missing or unreadable file leaves the catalogue empty, so every assembly is scanned anew.
    /// </summary>
    public bool Load()
    {
        _assemblies.Clear();
        if (!File.Exists(_filePath))
        {
            _logger.LogInformation("Integrations catalogue file '{FilePath}' not found", _filePath);
            return false;
        }

        try
        {
            var items = JsonConvert.DeserializeObject<List<IntegrationAssemblyInfo>>(File.ReadAllText(_filePath)) ?? [];
            foreach (var item in items)
            {
                _assemblies[item.FilePath] = item;
            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogWarning("Failed to read integrations catalogue file '{FilePath}': {Message}", _filePath, ex.Message);
            _assemblies.Clear();
            return false;
        }
    }

    public bool Save()
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_filePath)!);
            File.WriteAllText(_filePath, JsonConvert.SerializeObject(_assemblies.Values.ToList(), Formatting.Indented));
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogWarning("Failed to save integrations catalogue file '{FilePath}': {Message}", _filePath, ex.Message);
            return false;
        }
    }

    public void RefreshConnectorAssemblies(string connectors_folder)
    {
        Refresh([connectors_folder], a => a.ConnectorManifest != null, path =>
        {
            var manifest = new ConnectorAssembly(path, _logger).GenerateManifest();
            return new IntegrationAssemblyInfo { FilePath = path, FileSize = new FileInfo(path).Length, LastWriteTimeUtc = File.GetLastWriteTimeUtc(path), ConnectorManifest = manifest };
        });
    }

    public void RefreshPluginAssemblies(params string[] plugin_folders)
    {
        Refresh(plugin_folders, a => a.PluginManifest != null, path =>
        {
            var manifest = PluginAssembly.LoadFromFile(path, _logger).GenerateManifest();
            return new IntegrationAssemblyInfo { FilePath = path, FileSize = new FileInfo(path).Length, LastWriteTimeUtc = File.GetLastWriteTimeUtc(path), PluginManifest = manifest };
        });
    }

    /// <summary>
    /// Entries of this kind whose file is gone are dropped; an unchanged file keeps its entry; a new or
    /// changed one is scanned, and one that fails to scan is logged and left out.
    /// </summary>
    private void Refresh(IEnumerable<string> folders, Func<IntegrationAssemblyInfo, bool> is_kind, Func<string, IntegrationAssemblyInfo> scan)
    {
        var found = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
        foreach (var folder in folders.Where(f => !string.IsNullOrEmpty(f) && Directory.Exists(f)))
        {
            foreach (var manifest_path in Directory.EnumerateFiles(folder, "*" + MANIFEST_SUFFIX, SearchOption.AllDirectories))
            {
                var assembly_path = manifest_path[..^MANIFEST_SUFFIX.Length] + ".dll";
                var file = new FileInfo(assembly_path);
                if (!file.Exists)
                {
                    continue;
                }

                found.Add(file.FullName);
                if (_assemblies.TryGetValue(file.FullName, out var known) && is_kind(known) && known.IsUnchanged(file))
                {
                    continue;
                }

                try
                {
                    _assemblies[file.FullName] = scan(file.FullName);
                }
                catch (Exception ex)
                {
                    _assemblies.Remove(file.FullName);
                    _logger.LogError("Failed to scan integration assembly '{FilePath}': {Message}", file.FullName, ex.Message);
                }
            }
        }

        foreach (var stale in _assemblies.Values.Where(a => is_kind(a) && !found.Contains(a.FilePath)).ToList())
        {
            _assemblies.Remove(stale.FilePath);
        }
    }
}
