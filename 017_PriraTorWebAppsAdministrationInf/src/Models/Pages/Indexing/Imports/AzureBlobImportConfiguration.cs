/*
 * Import source for an Azure Blob Storage container and directory, with an optional external
 * connection id and a depth setting.
 */
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Imports;

public class AzureBlobImportConfiguration : ImportConfiguration
{
    public Guid? ExternalConnectionId { get; set; }
    public string Directory { get; set; }
    public string Container { get; set; }
    public AzureDepthModeConfig Depth { get; set; }
}
