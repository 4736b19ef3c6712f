/*
 * Immutable settings for opening a session: server and port, credentials, security and connection
 * type, and a connect timeout.
 */
using PriraTor.Connectors.Ftp.Types;

namespace PriraTor.Connectors.Ftp.Library;

internal record ConnectionOptions
{
    public string Server { get; init; }
    public int Port { get; init; }

    public string Username { get; init; }
    public string Password { get; init; }

    public SecurityTypes SecurityType { get; init; }
    public ConnectionTypes ConnectionType { get; init; }
    public int ConnectTimeout { get; init; }
}
