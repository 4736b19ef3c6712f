/*
 * Configures an upload stage for Azure Blob Storage. The constructor takes the connection, target
 * location, naming and metadata choices in one call. Unlike the fixed-id stages, Id and Index are
 * settable here. Only Name is fixed.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class AzureBlobStorageProcessorStage : IProcessorStage
    {
        /// <summary>
        /// The constructor is the only place that assigns MetadataExportConfig, Selected and
        /// Naming. Null arguments are stored as given.
        /// </summary>
        public AzureBlobStorageProcessorStage(Guid externalConnectionId, string directory, string container,
            bool includeMetadata, bool uniqueFilename, MetadataExportConfig metadataExportConfig,
            OutputSelection selected, UploadNamingSettings naming)
        {
            ExternalConnectionId = externalConnectionId;
            Directory = directory;
            Container = container;
            IncludeMetadata = includeMetadata;
            UniqueFilename = uniqueFilename;
            MetadataExportConfig = metadataExportConfig;
            Selected = selected;
            Naming = naming;
        }
        
        public Guid ExternalConnectionId { get; set; }
        public string Directory { get; set; }
        
        public string Container { get; set; }
        
        public bool IncludeMetadata { get; set; }
        
        public bool UniqueFilename { get; set; }
        
        /// <summary>
        /// These three properties have no setter, so after construction they keep the objects
        /// passed in. The other settings can still be changed.
        /// </summary>
        public MetadataExportConfig MetadataExportConfig { get; }
        public OutputSelection Selected { get; }
        public UploadNamingSettings Naming { get; }

        // IProcessorStage imps
        public Guid Id { get; set; }
        public string Name { get => "Azure Blob Storage"; }
        public string Alias { get; set; }
        public bool Cascade { get; set; }
        public Guid? NextStage { get; set; }
        /// <summary>
        /// Index has a setter here, while the event stages return false and the dequeue stage
        /// returns true.
        /// </summary>
        public bool Index { get; set; }
        public bool Disabled { get; set; }
    }
}
