/*
 * Holds the settings of one import read from ImportDirectory, with the same shared members as
 * AzureBlobImport, but with FileSystemDepthMode for Depth and no container or connection.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Imports.Cleanups;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Imports;

public class FileSystemImport : IImportConfiguration
{
    /// <summary>
    /// Sets no defaults, so Enabled and RequireImportMetadata start false and FrequencyMinutes
    /// starts at 0.
    /// </summary>
    public FileSystemImport()
    {
    }

    public string ImportDirectory { get; set; }
    public Guid Id { get; set; }
    public string Name { get; set; }
    public bool Enabled { get; set; }
    public TargetConfiguration TargetConfiguration { get; set; }
    public List<string> FileExtensions { get; set; }
    public IImportCleanup Cleanup { get; set; }
    public int FrequencyMinutes { get; set; }
    public string MetadataXPath { get; set; }
    public bool RequireImportMetadata { get; set; }
    public FileSystemDepthMode Depth { get; set; }
   
}
