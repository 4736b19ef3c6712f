using PriraTor.WebApps.Connectors.Sdk.Authorisation.OAuth2;

namespace PriraTor.WebApps.Connectors.Sdk.Authorisation
{
	/// <summary>
	/// Tells the host which interactive sign-in a connector needs and how to run it; the connector
	/// fills it in place.
	/// </summary>
	public class InteractiveAuthorisationParameters
	{
		public InteractiveAuthorisationTypes Type { get; set; }

		/// <summary>
		/// Only meaningful when Type is OAuth2; otherwise it may be null.
		/// </summary>
		public OAuth2AuthorisationParameters? OAuth2 { get; set; }
	}
}
