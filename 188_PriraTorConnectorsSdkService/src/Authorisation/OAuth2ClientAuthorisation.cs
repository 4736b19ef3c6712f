using System;

namespace PriraTor.Connectors.Sdk.Service.Authorisation
{
	/// <summary>
	/// Access token handed to a connector, together with the time it stops being valid.
	/// </summary>
	public class OAuth2ClientAuthorisation
	{
		/// <summary>
		/// Access token to use.
		/// </summary>
		public string? AccessToken { get; set; }

		/// <summary>
		/// Expiry date and time of access token.
		/// </summary>
		public DateTime ExpiresAt { get; set; }
	}
}
