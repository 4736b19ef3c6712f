using System;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Authentication;

/// <summary>
/// The config key for retrieving the login session data.
/// </summary>
public record LoginSessionKey
{
	/// <summary>
	/// Gets the API base URL.
	/// </summary>
	public Uri ApiBaseUrl { get; init; }

	/// <summary>
	/// Gets the login authentication options.
	/// </summary>
	public LoginAuthenticationOptions Options { get; init; }
}
