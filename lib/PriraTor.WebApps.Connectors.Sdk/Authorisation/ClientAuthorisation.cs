using PriraTor.WebApps.Connectors.Sdk.Authorisation.OAuth2;

namespace PriraTor.WebApps.Connectors.Sdk.Authorisation
{
	/// <summary>
	/// Credentials passed to a connector once interactive sign-in has completed.
	/// </summary>
	public class ClientAuthorisation
	{
		public InteractiveAuthorisationTypes Type { get; set; }

		/// <summary>
		/// The OAuth token the user signed in with, when Type is an OAuth kind.
		/// </summary>
		public OAuth2ClientAuthorisation? OAuth { get; set; }
	}
}
