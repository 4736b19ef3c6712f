using PriraTor.Connectors.AlraVia.ContentServer.Rest;

namespace AlraVia.ContentServer.Rest.Api.Clients;

#nullable disable

/// <summary>
/// Immutable connection settings. Every property must be set at construction, and with nullable
/// checks off here, nothing rejects a null value.
/// </summary>
public record ConnectionOptions
{
    public required Uri ServerAddress { get; init; }

    /// <summary>
    /// Target AuthPlugin. Note this connector implementation does not support Basic Authentication.
    /// </summary>
    public required AuthenticationMethods AuthenticationMethod { get; init; }

    /// <summary>
    /// Used by AuthenticationMethod.Otds. Has no effect when AuthenticationMethod is AuthenticationMethods.Native.
    /// </summary>
    public required Uri OtdsServerAddress { get; init; }

    public required string UserName { get; init; }
    public required string Password { get; init; }
    public required string Domain { get; init; }
}
