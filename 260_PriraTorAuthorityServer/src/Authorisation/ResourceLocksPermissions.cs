/*
 * Permission name strings for reading and modifying resource locks, held as constants.
 */
namespace PriraTor.AuthorityServer.Authorisation;

public static class ResourceLocksPermissions
{
    public const string Read = "ResourceLocks.Read";
    public const string Modify = "ResourceLocks.Modify";
}
