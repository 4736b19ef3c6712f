using PriraTor.WebApps.Session;
using PriraTor.WebApps.Integrations.Authentication.OAuth;

namespace PriraTor.WebApps.Integrations.Authentication;

/// <summary>
/// Returned by GetInteractiveAuthorisationParameters. Both members must be assigned at creation,
/// OAuth included whatever Type holds.
/// </summary>
public class InteractiveAuthenticationOptions : ISessionIntegrationAuthenticationOptions
{
    /// <summary>
    /// Gets the type of interactive authentication used by this integration.
    /// </summary>
    public required InteractiveAuthenticationTypes Type { get; init; }

    /// <summary>
    /// Gets the options for performing interactive authorisation using OAuth2.
    /// </summary>
    public required OAuth2AuthenticationOptions OAuth { get; init; }
}
