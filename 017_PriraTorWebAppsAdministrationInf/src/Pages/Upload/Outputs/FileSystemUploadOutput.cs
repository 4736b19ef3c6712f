/*
 * File-system upload output: the constructor copies Id, OutputName and Enabled from the
 * destination model as read-only values, and the caller sets the output directory and file name
 * afterwards.
 */
using System;
using PriraTor.WebApps.Administration.Pages.Upload;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload.Output;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Upload.Outputs
{
    public class FileSystemUploadOutput : IUploadOutput
    {
        public FileSystemUploadOutput(FUAOutputDestination destination)
        {
            Id = destination.Id;
            OutputName = destination.OutputName;
            Enabled = destination.Enabled;
        }

        public Guid Id { get; }
        public string OutputName { get; }
        public bool Enabled { get; }
        public string OutputDirectory { get; set; }
        public string OutputFileName { get; set; }
    }
}
