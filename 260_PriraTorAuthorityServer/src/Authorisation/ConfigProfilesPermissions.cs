/*
 * Permission name strings for reading and modifying config profiles, held as constants.
 */
namespace PriraTor.AuthorityServer.Authorisation;

public static class ConfigProfilesPermissions
{
    public const string Read = "ConfigProfiles.Read";
    public const string Modify = "ConfigProfiles.Modify";
}
