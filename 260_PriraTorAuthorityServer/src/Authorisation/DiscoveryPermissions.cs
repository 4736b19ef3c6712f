/*
 * Permission name strings for reading and modifying discovery, held as constants.
 */
namespace PriraTor.AuthorityServer.Authorisation;

public static class DiscoveryPermissions
{
    public const string Read = "Discovery.Read";
    public const string Modify = "Discovery.Modify";
}
