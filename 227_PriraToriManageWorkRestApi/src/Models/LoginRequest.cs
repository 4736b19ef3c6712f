using Newtonsoft.Json;

namespace PriraTor.iManageWork.RestApi.Models;

/// <summary>
/// Request body for sign-in. UserId and Password are left out of the JSON when null, while
/// ApplicationName and Persona are always written and default to "Web Mobile" and "user".
/// </summary>
public class LoginRequest
{
    /// <summary>
    /// User id
    /// </summary>
    [JsonProperty("user_id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? UserId { get; set; }

    /// <summary>
    /// User password
    /// </summary>
    [JsonProperty("password", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Password { get; set; }

    /// <summary>
    /// Application identification. Administrators can check the login port number from the Application column on the Log Events page of the Administration Console. (e.g. "Web Mobile" => Web Mobile Apps)
    /// </summary>
    [JsonProperty("application_name", Required = Required.AllowNull)]
    public string ApplicationName { get; set; } = "Web Mobile";

    /// <summary>
    /// Singular name of the entity type. (e.g. "user" => a user logging in)
    /// </summary>
    [JsonProperty("persona", Required = Required.AllowNull)]
    public string Persona { get; set; } = "user";
}
