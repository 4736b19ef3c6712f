/*
 * Upload output that sends to a PriraTor server: the constructor copies Id, OutputName and Enabled
 * from the destination model, and the server upload configuration is a settable property assigned
 * after construction.
 */
using System;
using PriraTor.WebApps.Administration.Pages.Upload;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload.Output;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Upload.Outputs
{
    public class PriraTorUploadOutput : IUploadOutput
    {
        public PriraTorUploadOutput(FUAOutputDestination destination)
        {
            Id = destination.Id;
            OutputName = destination.OutputName;
            Enabled = destination.Enabled;
        }

        public Guid Id { get; }
        public string OutputName { get; }
        public bool Enabled { get; }
        public PriraTorServerUploadConfiguration Configuration { get; set; }
    }
}
