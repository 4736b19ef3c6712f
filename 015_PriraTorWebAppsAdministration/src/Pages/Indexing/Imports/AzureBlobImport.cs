/*
 * Holds the settings of one import: an Azure blob Container with an optional Directory, the
 * ExternalConnectionId, the file extensions, cleanup, schedule and target. It shares its common
 * members with FileSystemImport through IImportConfiguration.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Imports.Cleanups;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Imports;

public class AzureBlobImport : IImportConfiguration
{
    /// <summary>
    /// Sets nothing, so reference properties start null and FrequencyMinutes starts at 0.
    /// </summary>
    public AzureBlobImport()
    {
    }

    public Guid ExternalConnectionId { get; set; }
    public string? Directory { get; set; }
    public string Container { get; set; }
    public Guid Id { get; set; }
    public string Name { get; set; }
    public bool Enabled { get; set; }
    public TargetConfiguration TargetConfiguration { get; set; }
    public List<string> FileExtensions { get; set; }
    public IImportCleanup Cleanup { get; set; }
    public int FrequencyMinutes { get; set; }
    public string MetadataXPath { get; set; }
    public bool RequireImportMetadata { get; set; }
    public AzureDepthMode Depth { get; set; }
}
