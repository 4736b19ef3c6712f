/*
 * Free-text setting kind with a default value, tagged with the type "text".
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.ExternalApi.Settings;

public class TextSetting : SettingType
{
    public override string Type => "text";
    public string DefaultValue { get; set; }
}
