// Written for the build: role summary that RoleMapper.Map(IdentityRole) fills and RolesController lists.
using Newtonsoft.Json;

namespace PriraTor.AuthorityServer.Users.Contracts;

public class RoleDto
{
    [JsonProperty(PropertyName = "id")]
    public string? Id { get; set; }

    [JsonProperty(PropertyName = "name")]
    public string? Name { get; set; }

    [JsonProperty(PropertyName = "isBuiltIn")]
    public bool IsBuiltIn { get; set; }
}

/// <summary>
/// A role with the permissions stored for it (RoleMapper.Map(IdentityRole, permissions)).
/// </summary>
public class RoleDetailsDto : RoleDto
{
    [JsonProperty(PropertyName = "permissions")]
    public IReadOnlyList<string>? Permissions { get; set; }
}
