/*
 * On/off setting kind with a default value, tagged with the type "switch".
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.ExternalApi.Settings;

public class SwitchSetting : SettingType
{
    public override string Type => "switch";
    public bool DefaultValue { get; set; }
}
