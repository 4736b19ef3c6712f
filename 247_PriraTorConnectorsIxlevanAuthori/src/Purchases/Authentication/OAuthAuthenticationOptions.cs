using System;
using System.Collections.Generic;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Authentication;

/// <summary>
/// Represents the OAuth authentication options.
/// </summary>
public record OAuthAuthenticationOptions : IAuthenticationOptions
{
	/// <summary>
	/// Gets the authentication type.
	/// </summary>
	public AuthenticationTypes AuthenticationType => AuthenticationTypes.OAuth;

	/// <summary>
	/// Gets the grant type.
	/// </summary>
	public OAuth2GrantTypes GrantType { get; init; }

	/// <summary>
	/// Gets the authorisation endpoint.
	/// </summary>
	public Uri AuthorisationEndpoint { get; init; }

	/// <summary>
	/// Gets the token endpoint.
	/// </summary>
	public Uri TokenEndpoint { get; init; }

	/// <summary>
	/// Gets a value indicating whether SSL certificate errors should be ignored.
	/// </summary>
	public bool IgnoreSslCertificateErrors { get; init; }

	/// <summary>
	/// Gets the client identifier.
	/// </summary>
	public string ClientId { get; init; }

	/// <summary>
	/// Gets the client secret.
	/// </summary>
	public string ClientSecret { get; init; }

	/// <summary>
	/// Gets the username.
	/// </summary>
	public string Username { get; init; }

	/// <summary>
	/// Gets the password.
	/// </summary>
	public string Password { get; init; }

	/// <summary>
	/// Gets the redirect URI.
	/// </summary>
	public string RedirectUri { get; init; }

	/// <summary>
	/// Gets the OAuth scopes.
	/// </summary>
	public IReadOnlyList<string> OAuthScopes { get; init; }
}
