using System;
using PriraTor.Integrations.Authentication.Abstractions;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Authentication;

/// <summary>
/// Holds the connector name for the various authentication types.
/// </summary>
public static class AuthenticationTypeNames
{
	/// <summary>
	/// Gets name for the login authentication type.
	/// </summary>
	public const string Login = "Login";

	/// <summary>
	/// Gets name for the oauth authentication type.
	/// </summary>
	public const string OAuth = "OAuth";

	/// <summary>
	/// Converts the connector setting name to the equivalent <see cref="AuthenticationTypes"/> value.
	/// </summary>
	/// <param name="input">The input value.</param>
	/// <returns>The equivalent <see cref="AuthenticationTypes"/> value.</returns>
	/// <exception cref="ArgumentException">The input value was not recognised.</exception>
	public static AuthenticationTypes Parse(string input) =>
		input switch
		{
			Login => AuthenticationTypes.Login,
			OAuth => AuthenticationTypes.OAuth,
			_ => throw new ArgumentException($"Unexpected authentication type: '{input}'")
		};

	/// <summary>
	/// Gets an array containing all available authentication types.
	/// </summary>
	public static string[] All => [Login, OAuth];
}
