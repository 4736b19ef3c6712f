/*
 * Custom action stage settings naming an external connection, a container and directory, filename
 * and naming options, an output selection and metadata export settings. It implements
 * IMetadataExport, as FilesystemActionStage does.
 */
using System;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages
{
    public class AzureBlobStorageActionStage : CustomActionStage, IMetadataExport
    {
        public Guid ExternalConnectionId { get; set; }

        public string Directory { get; set; }

        public string Container { get; set; }

        public bool IncludeMetadata { get; set; }

        public bool UniqueFilename { get; set; }

        public UploadNamingSettings Naming { get; set; }

        public OutputSelection Outputs { get; set; }
        /// <summary>
        /// Initialized so a new stage already has an export config object, while Naming and Outputs
        /// start null.
        /// </summary>
        public MetadataExportConfig MetadataExportConfig { get; set; } = new MetadataExportConfig();
    }
}
