/*
 * Custom action stage settings with integration, naming, output selection and metadata export
 * config. It carries the same export config as FilesystemActionStage but does not implement
 * IMetadataExport, so a type check against that interface fails for it.
 */
using PriraTor.WebApps.Administration.Integrations;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages
{
    public class BrilelinCustomActionStage : CustomActionStage
    {
        public UploadFunctionSettings Integration { get; set; }

        public UploadNamingSettings Naming { get; set; }

        public OutputSelection Outputs { get; set; }
        public MetadataExportConfig MetadataExportConfig { get; set; } = new MetadataExportConfig();
    }
}
