namespace PriraTor.Connectors.QuabeVex.ContentManager.Client;

/// <summary>
/// Google's OAuth 2.0 endpoints: its token endpoint only hands out refresh tokens when offline access is asked for,
/// and it does not rotate them, so they are reused.
/// </summary>
internal static class GoogleOAuth
{
	private static readonly string[] TOKEN_ENDPOINT_HOSTS = ["oauth2.googleapis.com", "accounts.google.com", "www.googleapis.com"];

	public static bool IsKnownTokenEndpoint(Uri? token_endpoint) =>
		token_endpoint != null && TOKEN_ENDPOINT_HOSTS.Contains(token_endpoint.Host, StringComparer.OrdinalIgnoreCase);

	/// <summary>
	/// The authorisation request's additional parameters that ask for offline access (a refresh token).
	/// </summary>
	public static IDictionary<string, string> GenerateAdditionalParameters() =>
		new Dictionary<string, string> { ["access_type"] = "offline", ["prompt"] = "consent" };
}
