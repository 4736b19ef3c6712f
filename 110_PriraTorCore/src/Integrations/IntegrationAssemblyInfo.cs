// An integration assembly on disk as the integrations catalogue records it (namespace PriraTor.Integrations.Models,
// which the shipped files name and do not hold this type in); written from its callers (the catalogue, the
// connector factory and the licence query).

namespace PriraTor.Integrations.Models;

public sealed class IntegrationAssemblyInfo
{
    public required string FilePath { get; init; }

    /// <summary>
    /// Size and time of the file when its manifest was made; a file that differs is scanned again.
    /// </summary>
    public long FileSize { get; init; }
    public DateTime LastWriteTimeUtc { get; init; }

    /// <summary>The connectors the assembly holds, or null for a plug-in assembly.</summary>
    public PriraTor.Connectors.Manifest.ConnectorManifest? ConnectorManifest { get; init; }

    /// <summary>The plug-in the assembly holds, or null for a connector assembly.</summary>
    public PluginManifest? PluginManifest { get; init; }

    public bool IsUnchanged(FileInfo file) => file.Exists && file.Length == FileSize && file.LastWriteTimeUtc == LastWriteTimeUtc;
}
