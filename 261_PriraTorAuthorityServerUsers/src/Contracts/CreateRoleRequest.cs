using PriraTor.AuthorityServer.Contracts.Models;
using Newtonsoft.Json;

namespace PriraTor.AuthorityServer.Users.Contracts;

/// <summary>
/// Permission names are sent as plain strings; this file does not check them.
/// </summary>
public class CreateRoleRequest
{
    /// <summary>
    /// Gets or sets the role name.
    /// </summary>
    [JsonProperty(PropertyName = "name")]
    public string? Name { get; set; }

    /// <summary>
    /// Gets or sets the permissions associated with this role.
    /// </summary>
    [JsonProperty(PropertyName = "permissions")]
    public IReadOnlyList<string>? Permissions { get; set; }
}
