using System;

namespace PriraTor.WebApps.Administration.Pages.Monitoring
{
    public class AzureBlobStorageObservee : IObservee
    {
        public Guid Id { get; set; }
        
        public string Name { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Type is fixed for this class and has no setter.
        /// </summary>
        public string Type => "azureBlobStorage";

        public bool AllowDownloadingFiles { get; set; }

        public bool AllowDeletingFiles { get; set; }

        /// <summary>
        /// The extension lists start empty, not null, so callers can enumerate them without a null
        /// check.
        /// </summary>
        public string[] ExcludedFileExtensions { get; set; } = Array.Empty<string>();
        public string[] IncludedFileExtensions { get; set; } = Array.Empty<string>();
        public bool Enabled { get; set; }

        /// <summary>
        /// Container name in the storage account
        /// </summary>
        public string Container { get; set; }
        public string Path { get; set; }

        /// <summary>
        /// External connection details for storage account access. Create under Settings menu | External Connections
        /// </summary>
        public Guid ExternalConnectionId { get; set; }
    }
}
