using PriraTor.Connectors.Shared.Http.MessageHandlers;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Authentication;

/// <summary>
/// OpenID Connect sign-in: the handler adds the bearer token to every request.
/// </summary>
internal sealed class OidcAuthenticationOptions : IAuthenticationOptions
{
    public AuthenticationTypes Type
    {
        get => AuthenticationTypes.OpenIdConnect;
    }

    public required AuthenticationHandler AuthenticationHandler { get; init; }
}
