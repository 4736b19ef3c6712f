/*
 * Setting type tagged "html" that holds a string DefaultValue.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.Payments
{
    public class HtmlSetting : SettingType
    {
        public override string Type => "html";

        public string DefaultValue { get; set; }
    }
}
