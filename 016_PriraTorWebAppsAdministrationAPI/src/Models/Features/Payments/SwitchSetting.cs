/*
 * Setting type tagged "switch" whose DefaultValue is a boolean.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.Payments
{
    public class SwitchSetting : SettingType
    {
        public override string Type => "switch";
        
        public bool DefaultValue { get; set; }
    }
}
