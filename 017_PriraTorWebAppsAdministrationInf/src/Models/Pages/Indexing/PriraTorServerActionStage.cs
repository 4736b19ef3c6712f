/*
 * Stage settings with an upload configuration, naming, output selection and a metadata export
 * config.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages
{
    /// <summary>
    /// Like BrilelinCustomActionStage, it has MetadataExportConfig without implementing IMetadataExport.
    /// </summary>
    public class PriraTorServerActionStage : CustomActionStage
    {
        public PriraTorServerUploadConfiguration Configuration { get; set; }

        public UploadNamingSettings Naming { get; set; }

        public OutputSelection Outputs { get; set; }
        /// <summary>
        /// Initialized so a new stage has an export config, while Configuration, Naming and Outputs
        /// start null.
        /// </summary>
        public MetadataExportConfig MetadataExportConfig { get; set; } = new MetadataExportConfig();
    }
}
