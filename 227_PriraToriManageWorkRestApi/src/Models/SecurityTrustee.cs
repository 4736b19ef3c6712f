/*
 * One trustee entry, an id plus an access level; when written to JSON, either member is dropped if
 * it is null.
 */
using Newtonsoft.Json;

namespace PriraTor.iManageWork.RestApi.Models;

public class SecurityTrustee
{
    [JsonProperty("access_level", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public SecurityAccess? AccessLevel { get; set; }

    [JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Id { get; set; }
}
