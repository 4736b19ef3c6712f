/*
 * Maps an access level to a one-element OAuth scope list; any level other than User or Admin
 * throws ArgumentException.
 */
namespace PriraTor.iManageWork.RestApi.Authentication;

public static class OAuthScopes
{
    public const string Admin = "admin";
    public const string User = "user";

    public static IList<string> FromAccessLevel(AccessLevels access_level) => access_level switch
    {
        AccessLevels.User => [User],
        AccessLevels.Admin => [Admin],
        _ => throw new ArgumentException($"No OAuth scope mapping available for access level {access_level}", nameof(access_level)),
    };
}
