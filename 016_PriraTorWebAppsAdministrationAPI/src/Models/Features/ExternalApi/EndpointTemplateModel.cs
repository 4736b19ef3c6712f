/*
 * Holds the setting templates that describe what an endpoint needs configured.
 */
using PriraTor.WebApps.Administration.API.Models.Features.ExternalApi.Settings;

namespace PriraTor.WebApps.Administration.API.Models.Features.ExternalApi;

public class EndpointTemplateModel
{
    public IEnumerable<SettingTemplate> Settings { get; set; } 
}
