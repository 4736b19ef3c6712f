using System.Net;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Authentication;

/// <summary>
/// Windows (negotiate) sign-in with the given credentials, or the process's own when they are null.
/// </summary>
internal sealed class WindowsAuthenticationOptions : IAuthenticationOptions
{
    public AuthenticationTypes Type
    {
        get => AuthenticationTypes.Windows;
    }

    public ICredentials Credentials { get; init; }
}
