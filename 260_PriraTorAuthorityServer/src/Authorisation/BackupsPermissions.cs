/*
 * Permission name strings for reading and modifying backups, held as constants.
 */
namespace PriraTor.AuthorityServer.Authorisation;

public static class BackupsPermissions
{
    public const string Read = "Backups.Read";
    public const string Modify = "Backups.Modify";
}
