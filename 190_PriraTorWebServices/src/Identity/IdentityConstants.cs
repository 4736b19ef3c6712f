/*
 * Scheme names. The external one also serves as its cookie's name, "Identity.External".
 */
namespace PriraTor.WebServices.Identity;

public static class IdentityConstants
{
	private const string CookiePrefix = "Identity";
	public const string ApplicationScheme = CookiePrefix + ".Application";
	public const string ExternalScheme    = CookiePrefix + ".External";
}
