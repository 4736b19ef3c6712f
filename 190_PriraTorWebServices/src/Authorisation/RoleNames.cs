/*
 * Role claim values that the policies check and RoleNameMapper writes.
 */
namespace PriraTor.WebServices.Authorisation;

public static class RoleNames
{
	public const string Administrator = "Administrator";
	public const string Manager       = "Manager";
	public const string User          = "User";
}
