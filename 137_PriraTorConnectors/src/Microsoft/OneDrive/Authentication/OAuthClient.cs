/*
 * Holds the client settings that GetAdminConsentUrl reads; an empty or null Scope leaves out the
 * scope parameter.
 */
namespace PriraTor.Connectors.Microsoft.OneDrive.Authentication;

internal record OAuthClient
{
	public string ClientId { get; init; }
	public string ClientSecret { get; init; }
	public string DesktopRedirectUri { get; init; }
	public IList<string> Scope { get; init; }
}
