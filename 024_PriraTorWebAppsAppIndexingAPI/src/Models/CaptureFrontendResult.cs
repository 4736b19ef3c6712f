/*
 * Frontend result carrying metadata items; FrontendResult maps it to the capture discriminator.
 */
using PriraTor.WebApps.API.Contracts.Shared.Metadata;

namespace PriraTor.WebApps.App.Indexing.API.Models;

public class CaptureFrontendResult : FrontendResult
{
    public MetadataItemModel[] Metadata { get; set; }
}
