/*
 * A setting id paired with one string value, as used by the API instance models.
 */
using System.Text.Json.Serialization;

namespace PriraTor.WebApps.Administration.API.Models.Features.ExternalApi;

public class SettingValue
{
    public string Id { get; set; }
    public string Value { get; set; }
}
