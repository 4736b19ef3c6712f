namespace PriraTor.Integrations.Authentication.Abstractions;

/// <summary>
/// The ways a connector signs in to a web API (written for the build: no part declares this namespace; the Ixlevan
/// connectors map their "Login" and "OAuth" setting values onto it).
/// </summary>
public enum AuthenticationTypes
{
    Login,
    OAuth,
}
