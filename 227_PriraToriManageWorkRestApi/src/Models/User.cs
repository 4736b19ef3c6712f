using Newtonsoft.Json;

namespace PriraTor.iManageWork.RestApi.Models;

/// <summary>
/// A library user (GET .../users/{alias}, .../users/me, the user search).
/// </summary>
public class User
{
    [JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Id { get; set; }

    [JsonProperty("full_name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? FullName { get; set; }

    [JsonProperty("email", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Email { get; set; }

    /// <summary>
    /// The user's logon id (the desktop connector (224) names Id so).
    /// </summary>
    [JsonIgnore]
    public string? UserId => Id;

    [JsonProperty("user_domain", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? UserDomain { get; set; }
}
