/*
 * Settings model for importing from an Azure Blob container and directory, serialized under the
 * "AzureBlobImport" discriminator, which TypeId must match.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Imports;

public class IndexingAzureBlobImportModel : IndexingImportModel
{
    public const string TypeId = "AzureBlobImport";
        
    public Guid? ExternalConnectionId { get; set; }
    public string Directory { get; set; }
    public string Container { get; set; }
    public string MetadataXPath { get; set; }
    public bool RequireImportMetadata { get; set; }
    public AzureDepthModel Depth {get; set;}
    /// <summary>
    /// Starts as an empty list, so it stays empty when the JSON omits it.
    /// </summary>
    public List<string> FileExtensions { get; set; } = new();
}
