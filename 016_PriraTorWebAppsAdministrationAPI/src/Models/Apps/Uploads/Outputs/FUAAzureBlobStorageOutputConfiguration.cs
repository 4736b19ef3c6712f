/*
 * Upload output destination for Azure Blob Storage: a container, directory and file name, reached
 * through an external connection Id.
 */
using System;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Uploads.Outputs;

public class FUAAzureBlobStorageOutputConfiguration : FUAOutputConfiguration
{
    public new const string Name =
        "PriraTor.FUA.OutputDestination.AzureBlobStorage";

    public override string TypeId => Name;
    public Guid ExternalConnectionId { get; set; }
    public string? Directory { get; set; }
    public string? Container { get; set; }
    public string? OutputFileName { get; set; }
}
