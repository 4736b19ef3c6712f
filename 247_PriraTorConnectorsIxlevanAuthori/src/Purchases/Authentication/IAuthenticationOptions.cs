using PriraTor.Integrations.Authentication.Abstractions;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Authentication;

/// <summary>
/// Written for the build: the authentication options of a connection (LoginAuthenticationOptions or
/// OAuthAuthenticationOptions), told apart by their type.
/// </summary>
public interface IAuthenticationOptions
{
	AuthenticationTypes AuthenticationType { get; }
}
