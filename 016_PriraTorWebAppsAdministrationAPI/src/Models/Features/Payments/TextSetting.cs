/*
 * Setting type tagged "text" that holds a string DefaultValue.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.Payments
{
    public class TextSetting : SettingType
    {
        public override string Type => "text";

        public string DefaultValue { get; set; }
    }
}
