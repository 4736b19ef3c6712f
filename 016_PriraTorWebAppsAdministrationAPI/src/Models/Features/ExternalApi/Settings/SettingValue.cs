/*
 * A setting id with an array of values, unlike the single-value SettingValue in the parent
 * namespace.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.ExternalApi.Settings;

public class SettingValue
{
    public string Id { get; set; }
    public string[] Value { get; set; }
}
