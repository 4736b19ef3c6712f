/*
 * Permission name strings for reading and modifying line items, held as constants.
 */
namespace PriraTor.AuthorityServer.Authorisation;

public static class LineItemsPermissions
{
    public const string Read = "LineItems.Read";
    public const string Modify = "LineItems.Modify";
}
