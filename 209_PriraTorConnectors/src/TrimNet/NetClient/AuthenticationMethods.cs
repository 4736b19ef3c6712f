/*
 * Five ways to authenticate, including ADFS, Windows and OpenID Connect.
 */
namespace PriraTor.Connectors.TrimNet.NetClient
{
	public enum AuthenticationMethods
	{
		Adfs,
		ExplicitWindows,
		GoogleApps,
		IntegratedWindows,
		OpenIdConnect
	}
}
