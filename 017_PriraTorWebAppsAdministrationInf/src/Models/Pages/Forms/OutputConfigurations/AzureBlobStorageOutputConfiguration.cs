/*
 * Output settings for an Azure Blob Storage container and directory, with the storage connection
 * picked by external connection Guid.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItems;
using System;


namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations
{
    public class AzureBlobStorageOutputConfiguration : OutputConfiguration
    {
        public const string Name = "PriraTor.OutputConfiguration.AzureBlobStorage";

        /// <summary>
        /// Returns the Name constant, the value that tells this subclass apart from the other
        /// output kinds.
        /// </summary>
        public override string TypeId => AzureBlobStorageOutputConfiguration.Name;
        public Guid ExternalConnectionId { get; set; }
        public string Container { get; set; }
        public string OutputDirectory { get; set; }

        /// <summary>
        /// Starts as an empty array, so it is non-null on a new instance.
        /// </summary>
        public OutputItem[] Items { get; set; } = new OutputItem[] { };
    }
}
