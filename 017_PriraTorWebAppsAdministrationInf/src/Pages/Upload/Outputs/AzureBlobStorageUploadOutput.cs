/*
 * Upload output for Azure Blob Storage. Id, OutputName and Enabled are taken from the destination
 * model in the constructor and are read-only. The connection id, container, directory and file
 * name are settable and are filled in by the caller after construction.
 */
using System;
using PriraTor.WebApps.Administration.Pages.Upload;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload.Output;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Upload.Outputs
{
    public class AzureBlobStorageUploadOutput : IUploadOutput
    {
        public AzureBlobStorageUploadOutput(FUAOutputDestination destination)
        {
            Id = destination.Id;
            OutputName = destination.OutputName;
            Enabled = destination.Enabled;
        }

        public Guid Id { get; }
        public string OutputName { get; }
        public bool Enabled { get; }
        public Guid ExternalConnectionId { get; set; }
        public string Directory { get; set; }
        public string Container { get; set; }
        public string OutputFileName { get; set; }
    }
}
