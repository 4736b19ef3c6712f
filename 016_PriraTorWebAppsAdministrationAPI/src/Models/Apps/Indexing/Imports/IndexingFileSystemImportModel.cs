/*
 * Settings model for importing from a file-system directory, with the same metadata, depth and
 * extension settings as the blob import; TypeId must equal its discriminator key.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Imports;

public class IndexingFileSystemImportModel : IndexingImportModel
{
    public const string TypeId = "FileSystemImport";
        
    public string ImportDirectory { get; set; }
    public string MetadataXPath { get; set; }
    public bool RequireImportMetadata { get; set; }
    public FileSystemDepthModel Depth { get; set; }
    public List<string> FileExtensions { get; set; } = new();
}
