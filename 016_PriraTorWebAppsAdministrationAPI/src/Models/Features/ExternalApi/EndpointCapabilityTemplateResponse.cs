/*
 * Returns the setting templates for the given endpoint id, using the SettingTemplate type from the
 * Settings namespace.
 */
using PriraTor.WebApps.Administration.API.Models.Features.ExternalApi.Settings;

namespace PriraTor.WebApps.Administration.API.Models.Features.ExternalApi;

public class EndpointCapabilityTemplateResponse
{
    public string EndpointId { get; set; }
    public SettingTemplate[] Settings { get; set; }
}
