namespace PriraTor.WebApps.Connectors.Sdk.Authorisation.OAuth2
{
	/// <summary>
	/// Settings the host uses to run an OAuth2 flow on a connector's behalf.
	/// </summary>
	public class OAuth2AuthorisationParameters
	{
		public OAuth2GrantTypes GrantType { get; set; }
		public Uri? AuthorizationEndpointUri { get; set; }
		public Dictionary<string, string>? AuthorizationEndpointAdditionalParameters { get; set; }
		public Uri? TokenEndpointUri { get; set; }
		public Dictionary<string, string>? TokenEndpointAdditionalParameters { get; set; }
		public Uri? RedirectUri { get; set; }

		/// <summary>
		/// The redirect URI sent with the access-token request, where it differs from RedirectUri.
		/// </summary>
		public Uri? AccessTokenRequestRedirectUri { get; set; }
		public ClientAuthenticationMethods ClientAuthenticationMethod { get; set; }
		public string? ClientId { get; set; }
		public string? ClientSecret { get; set; }
		public IList<string>? Scope { get; set; }

		/// <summary>
		/// When true, the host accepts invalid TLS certificates from these endpoints.
		/// </summary>
		public bool IgnoreSslCertificateErrors { get; set; }
	}
}
