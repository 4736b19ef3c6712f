/*
 * Settings for watching a blob container and path through an external connection, including
 * whether files may be deleted.
 */
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Monitoring;

public class AzureBlobStorageObservee : Observee
{
    public string Container { get; set; }    
    public Guid ExternalConnectionId { get; set; }
    public bool AllowDeletingFiles { get; set; }
    public string Path { get; set; }
}
