/*
 * Permission name strings for reading and modifying administration, held as constants.
 */
namespace PriraTor.AuthorityServer.Authorisation;

public static class AdministrationPermissions
{
    public const string Read = "Administration.Read";
    public const string Modify = "Administration.Modify";
}
