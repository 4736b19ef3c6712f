namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Authentication;

/// <summary>
/// Represents the login authentication options.
/// </summary>
public record LoginAuthenticationOptions : IAuthenticationOptions
{
	/// <summary>
	/// Gets the authentication type.
	/// </summary>
	public AuthenticationTypes AuthenticationType => AuthenticationTypes.Login;

	/// <summary>
	/// Gets the username.
	/// </summary>
	public string Username { get; init; }

	/// <summary>
	/// Gets the password.
	/// </summary>
	public string Password { get; init; }
}
