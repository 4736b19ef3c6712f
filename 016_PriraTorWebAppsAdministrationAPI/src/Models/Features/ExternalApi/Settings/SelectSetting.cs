/*
 * Setting kind chosen from key/value options and shown in a select display style, tagged with the
 * type "select".
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.ExternalApi.Settings;

public class SelectSetting : SettingType
{
    public override string Type => "select";
    public IEnumerable<KeyValuePair<string, string>> Options { get; set; }
    public SelectDisplayType Display { get; set; }
}
