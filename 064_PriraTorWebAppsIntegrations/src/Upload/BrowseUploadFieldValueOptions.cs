/*
 * The request for one page of values for TargetFieldName. It carries the settings, the current
 * fields and the view path. PageDescriptor picks the page, usually the NextPageDescriptor from the
 * previous BrowseUploadFieldValueResult.
 */
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Integrations.Abstractions;
using Setting = PriraTor.IntegrationServices.Client.Setting;

namespace PriraTor.WebApps.Integrations.Upload;

public sealed class BrowseUploadFieldValueOptions
{
    public required IReadOnlyList<Setting> Settings { get; init; }
    public required IReadOnlyList<IUploadMetadataItem> Fields { get; init; }
    public required string[] ViewPath { get; init; }
    public required string TargetFieldName { get; init; }
    public required StaticValueBrowsePageDescriptor PageDescriptor { get; init; }
}
