/*
 * Server, port, user and credential settings for one SFTP connection; as a record, equal values
 * compare equal, which the pool relies on.
 */
namespace PriraTor.Connectors.Sftp.Library;

public sealed record ConnectionOptions
{
    public required string Server { get; init; }
    public required int Port { get; init; }
    public required string Username { get; init; }
    public string? Password { get; init; }
    public string? KeyFile { get; init; }
    public string? Passphrase { get; init; }
    public bool TryPasswordFirst { get; init; } = true;
}
