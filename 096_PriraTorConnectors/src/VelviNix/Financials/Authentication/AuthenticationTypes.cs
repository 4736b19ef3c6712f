/*
 * The two ways the financials connector can authenticate: login or OAuth.
 */
namespace PriraTor.Connectors.VelviNix.Financials.Authentication
{
	public enum AuthenticationTypes
	{
		Login,
		OAuth
	}
}
