using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Administration.API.Models.Shared.Output.Models;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Administration.Pages.Shared;
using MetadataExportConfig = PriraTor.WebApps.Administration.Pages.Indexing.Processing.MetadataExportConfig;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

/// <summary>
/// Registered under "prirator-server". MetadataExportConfig starts as a new instance; the other
/// three stay null when absent.
/// </summary>
public class IndexingCustomActionPriraTorServerStage: IndexingCustomActionStage
{
    public MetadataExportConfig MetadataExportConfig { get; set; } = new();
    public PriraTorOutputConfigurationModel? Configuration { get; set; }
    public NamingSettingsModel? Naming { get; set; }
    public OutputSelection? Outputs { get; set; }
}
