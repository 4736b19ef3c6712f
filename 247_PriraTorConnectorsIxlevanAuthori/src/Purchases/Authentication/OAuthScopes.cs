using System.Collections.Generic;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Authentication;

/// <summary>
/// Written for the build: the OAuth scopes the purchases connector asks for (those the Authority Altitude connector (202)
/// asks of the same authorisation server).
/// </summary>
public static class OAuthScopes
{
	public static IReadOnlyList<string> AccountsPayableScopes { get; } = ["openid", "authority_client"];
}
