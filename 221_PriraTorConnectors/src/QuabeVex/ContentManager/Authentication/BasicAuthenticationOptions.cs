/*
 * Holds the user name and password for basic authentication and always reports its type as Basic.
 */
namespace PriraTor.Connectors.QuabeVex.ContentManager.Authentication;

internal sealed class BasicAuthenticationOptions : IAuthenticationOptions
{
    public AuthenticationTypes Type
    {
        get => AuthenticationTypes.Basic;
    }

    public required string Username { get; init; }

    public required string Password { get; init; }
}
