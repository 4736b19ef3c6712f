/*
 * Permission names that the controllers' Permission attributes require for reading and changing
 * users.
 */
namespace PriraTor.AuthorityServer.Users;

public static class UsersPermissions
{
    public const string Read = "Users.Read";
    public const string Modify = "Users.Modify";
}
