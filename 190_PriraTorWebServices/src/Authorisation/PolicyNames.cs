/*
 * The only policy names GetPolicy accepts. Any other name throws.
 */
namespace PriraTor.WebServices.Authorisation;

public static class PolicyNames
{
	public const string Administrator = "Administrator";
	public const string Manager = "Manager";
}
