/*
 * Maps the three display names of authentication types to the AuthenticationTypes enum; ALL builds
 * a fresh array of those names on each read, and ToEnum throws ArgumentException for any other
 * string, including case variants.
 */
using PriraTor.Connectors.QuabeVex.ContentManager.Authentication;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Client;

internal static class AuthenticationTypeNames
{
	public const string BASIC = "Basic";
	public const string OPENID_CONNECT = "OpenID Connect";
	public const string WINDOWS = "Windows";

	public static string[] ALL =>
		[BASIC, OPENID_CONNECT, WINDOWS];

	public static AuthenticationTypes ToEnum(string input) =>
		input switch
		{
			BASIC => AuthenticationTypes.Basic,
			OPENID_CONNECT => AuthenticationTypes.OpenIdConnect,
			WINDOWS => AuthenticationTypes.Windows,
			_ => throw new ArgumentException($"Unexpected authentication type: '{input}'")
		};
}
