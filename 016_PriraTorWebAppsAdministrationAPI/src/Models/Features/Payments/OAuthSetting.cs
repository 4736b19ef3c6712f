/*
 * Setting type tagged "oauth" that carries an OAuthType string alongside the tag.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.Payments
{
    public class OAuthSetting : SettingType
    {
        public override string Type => "oauth";

        public string OAuthType { get; set; }
    }
}
