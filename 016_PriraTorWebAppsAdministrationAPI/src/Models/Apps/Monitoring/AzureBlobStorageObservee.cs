/*
 * Observee of type "azureBlobStorage": a container and path reached through an external connection
 * Id, plus a flag allowing file deletion.
 */
using System;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Monitoring;

public class AzureBlobStorageObservee : Observee
{
    public override string Type => "azureBlobStorage";
    public string? Container { get; set; }
    public Guid ExternalConnectionId { get; set; }
    public bool AllowDeletingFiles { get; set; }
    public string? Path { get; set; }
}
