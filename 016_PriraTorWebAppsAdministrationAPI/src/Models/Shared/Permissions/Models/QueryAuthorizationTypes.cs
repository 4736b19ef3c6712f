/*
 * String constants naming the authorization query types: user, role, profile, and one kind of
 * group. The struct holds no instance data.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;

internal struct QueryAuthorizationTypes
{
    public const string UserType = "user";

    public const string RoleKey = "role";

    public const string NorvetraGroup = "norvetraGroup";

    public const string Profile = "profile";
}
