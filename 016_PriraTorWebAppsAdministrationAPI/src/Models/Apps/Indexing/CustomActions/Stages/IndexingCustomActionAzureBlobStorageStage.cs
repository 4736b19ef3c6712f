/*
 * Settings for the "azure-blob-storage" stage. The class implements IMetadataExport, so its
 * MetadataExportConfig, which starts as a new instance, can be reached through that interface.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Administration.Pages.Shared;
using MetadataExportConfig = PriraTor.WebApps.Administration.Pages.Indexing.Processing.MetadataExportConfig;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

public class IndexingCustomActionAzureBlobStorageStage : IndexingCustomActionStage, IMetadataExport
{
    public MetadataExportConfig MetadataExportConfig { get; set; } = new();
    public Guid ExternalConnectionId { get; set; }
    /// <summary>
    /// Directory, Container and Outputs are declared non-null but start as null!, so they hold null
    /// until JSON or a caller sets them; ExternalConnectionId is a non-nullable Guid.
    /// </summary>
    public string Directory { get; set; } = null!;

    public string Container { get; set; } = null!;

    public bool IncludeMetadata { get; set; }
    public bool UniqueFilename { get; set; }
    public NamingSettingsModel? Naming { get; set; }
    public OutputSelection Outputs { get; set; } = null!;
}
