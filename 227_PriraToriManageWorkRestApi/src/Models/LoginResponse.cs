/*
 * Login reply with auth token, max age and user; max_age and user keys must be present when
 * reading, though null is accepted.
 */
using Newtonsoft.Json;

namespace PriraTor.iManageWork.RestApi.Models;

public class LoginResponse
{
    [JsonProperty("X-Auth-Token", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? XAuthToken { get; set; }

    [JsonProperty("max_age", Required = Required.AllowNull)]
    public int? MaxAge { get; set; }

    [JsonProperty("user", Required = Required.AllowNull)]
    public User? User { get; set; }
}
