/*
 * Setting kind for a secret value, tagged with the type "secret".
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.ExternalApi.Settings;

public class SecretSetting : SettingType
{
    public override string Type => "secret";
}
