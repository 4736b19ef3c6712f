/*
 * Settings for the "brilelin-upload" stage. MetadataExportConfig starts as a new instance, while
 * Integration, Outputs and Naming stay null when absent from JSON. Unlike the filesystem and blob
 * storage stages, this class does not implement IMetadataExport.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Administration.Pages.Shared;
using MetadataExportConfig = PriraTor.WebApps.Administration.Pages.Indexing.Processing.MetadataExportConfig;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

public class IndexingCustomActionBrilelinUploadStage : IndexingCustomActionStage
{
    public UploadSettingsModel? Integration { get; set; }
    public MetadataExportConfig MetadataExportConfig { get; set; } = new();
    public OutputSelection? Outputs { get; set; }
    public NamingSettingsModel? Naming { get; set; }
}
