namespace PriraTor.WebApps.Connectors.Sdk.Authorisation.OAuth2
{
	/// <summary>
	/// Access token handed to a connector, the time it stops being valid, and what else the token
	/// response carried.
	/// </summary>
	public class OAuth2ClientAuthorisation
	{
		public string? AccessToken { get; set; }

		public DateTime ExpiresAt { get; set; }

		public Dictionary<string, object?>? AdditionalProperties { get; set; }
	}
}
