/*
 * Holds importer settings: a metadata path and whether metadata is required.
 */
namespace PriraTor.WebApps.FileManagement;

public class DefaultFileImporterConfiguration
{
    public string MetadataPath { get; set; }
    public bool RequireMetadataFile { get; set; }
}
