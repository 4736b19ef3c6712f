using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Integrations.Authentication;

/// <summary>
/// Defines the contract for authentication features used within the PriraTor system.
/// </summary>
public interface IAuthenticationFeature
{
    /// <summary>
    /// Gets the authentication options for the given context and connection settings.
    /// </summary>
    /// <param name="context">The context of the operation.</param>
    /// <param name="connection_settings">The connection settings.</param>
    /// <returns>The <see cref="OAuth2AuthenticationOptions"/> for the authentication process.</returns>
    OAuth2AuthenticationOptions GetAuthenticationOptions(IContext context,
        ISettings connection_settings);
}
