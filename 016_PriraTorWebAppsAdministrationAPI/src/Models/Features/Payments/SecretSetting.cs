/*
 * Setting type tagged "secret" that adds no fields beyond the tag.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.Payments
{
    public class SecretSetting : SettingType
    {
        public override string Type => "secret";
    }
}
