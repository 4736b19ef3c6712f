using Newtonsoft.Json;

namespace PriraTor.iManageWork.RestApi.Models;

/// <summary>
/// Changes to a security policy: entries to add and entries to remove.
/// </summary>
public class SecurityRequest
{
    /// <summary>
    /// Default Security Options
    /// </summary>
    [JsonProperty("default_security", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public DefaultSecurity? DefaultSecurity { get; set; }

    /// <summary>
    /// List of users or groups to include in a folder's security policy
    /// </summary>
    [JsonProperty("include", Required = Required.AllowNull)]
    public SecurityUserSetting[] Include { get; set; } = null!;

    /// <summary>
    /// List of users or groups to remove in a folder's security policy
    /// </summary>
    [JsonProperty("remove", Required = Required.AllowNull)]
    public SecurityUserSetting[] Remove { get; set; } = null!;
}
