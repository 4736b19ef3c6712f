/*
 * Settings for the "filesystem" stage, which implements IMetadataExport like the blob storage
 * stage. Unlike that stage, Directory and Outputs are declared nullable here, so a missing value
 * stays null without contradicting the declared type. MetadataExportConfig starts as a new
 * instance.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Administration.Pages.Shared;
using MetadataExportConfig = PriraTor.WebApps.Administration.Pages.Indexing.Processing.MetadataExportConfig;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

public class IndexingCustomActionFilesystemStage : IndexingCustomActionStage, IMetadataExport
{
    public MetadataExportConfig MetadataExportConfig { get; set; } = new();
    public string? Directory { get; set; }
    public bool IncludeMetadata { get; set; }
    public bool UniqueFilename { get; set; }
    public NamingSettingsModel? Naming { get; set; }
    public OutputSelection? Outputs { get; set; }
}
