/*
 * Settings for reaching a mail server: host, port, security mode and the handler used for
 * authentication.
 */
using ImapConnector.Imap.Authentication;
using ImapConnector.Types;

namespace ImapConnector.Imap;

internal class EmailConnectionOptions
{
    public string Server { get; set; }

    public int Port { get; set; }

    public SecurityTypes SecurityType { get; set; }

    public IAuthenticationHandler AuthenticationHandler { get; set; }
}
