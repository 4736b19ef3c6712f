using System;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Authentication;

/// <summary>
/// Defines the common settings for the api clients.
/// </summary>
public class ClientConfiguration
{
	/// <summary>
	/// Gets the API's base URL.
	/// </summary>
	public required Uri ApiBaseUrl { get; init; }

	/// <summary>
	/// Gets a value indicating whether SSL certificate errors should be ignored.
	/// </summary>
	public required bool IgnoreSslCertificateErrors { get; init; }

	/// <summary>
	/// Gets or sets the authentication options.
	/// </summary>
	public IAuthenticationOptions? AuthenticationOptions { get; set; }
}
