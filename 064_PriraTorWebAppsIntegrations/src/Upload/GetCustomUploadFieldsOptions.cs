/*
 * The input to PopulateCustomFields: the settings, the current fields and the view path, the same
 * as a browse request minus target and page.
 */
using PriraTor.IntegrationServices.Client;
using Setting = PriraTor.IntegrationServices.Client.Setting;

namespace PriraTor.WebApps.Integrations.Upload;

public sealed class GetCustomUploadFieldsOptions
{
    public required IReadOnlyList<Setting> Settings { get; init; }
    public required IReadOnlyList<IUploadMetadataItem> Fields { get; init; }
    public required string[] ViewPath { get; init; }
}
