/*
 * Custom action stage settings for a target directory, with metadata inclusion, unique filename,
 * naming, output selection and metadata export config. It implements IMetadataExport, as
 * AzureBlobStorageActionStage does.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages
{
    public class FilesystemActionStage : CustomActionStage, IMetadataExport
    {
        public string Directory { get; set; }

        public bool IncludeMetadata { get; set; }

        public bool UniqueFilename { get; set; }

        public UploadNamingSettings Naming { get; set; }

        public OutputSelection Outputs { get; set; }
        /// <summary>
        /// Initialized so a new stage has an export config, while Naming and Outputs start null.
        /// </summary>
        public MetadataExportConfig MetadataExportConfig { get; set; } = new MetadataExportConfig();
    }
}
