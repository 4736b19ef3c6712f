// Written for the build: the principal (role, user, profile or group) a permission names, as the page
// profiles and admin-permission handlers fill and read it; not shipped. Members are those used.
namespace PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;

/// <summary>
/// A principal: Type is "role", "user", "profile" or "norvetraGroup"; Id is its key.
/// </summary>
public class AuthorizationEntryModel
{
    public string Id { get; set; }

    public string Name { get; set; }

    public string Type { get; set; }

    public string Email { get; set; }
}
