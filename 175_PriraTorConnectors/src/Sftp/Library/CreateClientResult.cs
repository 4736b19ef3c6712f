// Missing from the shipped part: written for the build from its callers (the connectors' CreateClient and
// CreateConnection hand back the connected client or the reason it could not connect).
using System.Diagnostics.CodeAnalysis;

namespace PriraTor.Connectors.Sftp.Library;

/// <summary>
/// A connected client on success, or the error message on failure.
/// </summary>
internal sealed class CreateClientResult
{
    private CreateClientResult(IConnectionInstance? client, string? error_message)
    {
        Client = client;
        ErrorMessage = error_message;
    }

    [MemberNotNullWhen(true, nameof(Client))]
    [MemberNotNullWhen(false, nameof(ErrorMessage))]
    public bool IsSuccess => Client is not null;

    [MemberNotNullWhen(false, nameof(Client))]
    [MemberNotNullWhen(true, nameof(ErrorMessage))]
    public bool IsFailed => !IsSuccess;

    public IConnectionInstance? Client { get; }
    public string? ErrorMessage { get; }

    public static CreateClientResult Ok(IConnectionInstance client) => new(client, null);
    public static CreateClientResult Fail(string error_message) => new(null, error_message);
}
