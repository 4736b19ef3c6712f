using Newtonsoft.Json;

namespace PriraTor.AuthorityServer.Users.Contracts;

/// <summary>
/// A null or empty Permissions list means the role keeps the permissions it already has.
/// </summary>
public class UpdateRoleRequest
{
    /// <summary>
    /// Gets or sets the new name for this role.
    /// </summary>
    [JsonProperty(PropertyName = "name")]
    public string? Name { get; set; }

    /// <summary>
    /// Gets or sets the new set of permissions to apply to this role. If the set of permissions should be unchanged, then you can leave Permissions as NULL or empty.
    /// </summary>
    [JsonProperty(PropertyName = "permissions")]
    public IReadOnlyList<string>? Permissions { get; set; }
}
