/*
 * Update request for an API instance: the new name, an optional description and single-value
 * settings. It carries no endpoint id.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.ExternalApi;

public class UpdateApiInstanceModel
{
    public string Name { get; set; }
    public string? Description { get; set; }
    public SettingValue[] Settings { get; set; }
}
