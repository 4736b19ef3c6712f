using Ixlevan.Authority.Purchases.WebApi;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Authentication;

/// <summary>
/// Provides access to the login session data.
/// </summary>
public class LoginSessionData
{
	/// <summary>
	/// Gets or sets the authorisation token.
	/// </summary>
	public AuthorisationToken? Token { get; set; }
}
