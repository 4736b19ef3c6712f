using System;

namespace PriraTor.Connectors.Sdk.Service.Authorisation
{
	/// <summary>
	/// Credentials passed to a connector once interactive sign-in has completed.
	/// </summary>
	public class ClientAuthorisation
	{
		/// <summary>
		/// Type of interactive authorisation connector setup.
		/// </summary>
		public InteractiveAuthorisationTypes Type { get; set; }

		/// <summary>
		/// Access token to use.
		/// </summary>
		public OAuth2ClientAuthorisation? OAuth { get; set; }		
	}
}
