/*
 * Request body for browsing one upload field's values. It carries the current field
 * configurations, integration settings, view path, target field name and the page descriptor being
 * asked for.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.Facade;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

public sealed class BrowseUploadFieldValueRequest
{
    public required UploadMetadataConfigurationModel[] Fields { get; init; }
    public required IntegrationSettingModel[] Settings { get; init; }
    public required string[] ViewPath { get; init; }
    public required string TargetFieldName { get; init; }
    public required StaticValueBrowsePageDescriptorModel PageDescriptor { get; init; }
}
