/*
 * Describes one setting: its id, name, description, required flag and the setting kind that shapes
 * its value.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.ExternalApi.Settings;

public class SettingTemplate
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public SettingType Type { get; set; }
    public bool Required { get; set; }
}
