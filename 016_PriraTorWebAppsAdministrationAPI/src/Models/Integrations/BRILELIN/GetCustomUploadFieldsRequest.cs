/*
 * Request for custom upload fields. It carries the current field configurations and integration
 * settings, with an optional view path.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.Facade;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

public class GetCustomUploadFieldsRequest
{
    public UploadMetadataConfigurationModel[] Fields { get; set; }

    public IntegrationSettingModel[] Settings { get; set; }

    public string[]? ViewPath { get; set; }
}
