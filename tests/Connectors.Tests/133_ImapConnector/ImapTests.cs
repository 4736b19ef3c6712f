using System.Net;
using System.Net.Sockets;
using Connectors.Tests.Shared;
using PriraTor.ConnectorHost.Client;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;

namespace Connectors.Tests.Imap;

/// <summary>
/// The IMAP connector, loaded through its manifest. Its mail client is Chilkat's Imap, which works only once unlocked
/// with a purchased code; the Chilkat stand-in (stubs/Chilkat) has none and stays locked, so the output stops at the
/// connection with the refusal and never reaches the server.
/// </summary>
public sealed class ImapTests
{
    private static readonly Type ConnectorType = Type.GetType("ImapConnector.Client.Connector, ImapConnector", true)!;

    [Fact]
    public void Append_to_mailbox_stops_at_the_locked_mail_component_without_contacting_the_server()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        var document = Path.Combine(Directory.CreateTempSubdirectory("imap").FullName, "scan.eml");
        File.WriteAllText(document, "From: scanner@example.com\r\nSubject: scan\r\n\r\nbody\r\n");
        try
        {
            using var connector = new ManifestConnector(ConnectorType, "IMAP");
            var context = new ApplicationContext(connector.Services);
            var output = connector.Action<IJobOutputDocument>("AppendEmailFileToMailbox");
            var result = output.OutputDocument(context,
                Settings.Of(connector.Instance.SettingDefinitions, context, ("Server", "127.0.0.1"), ("Port", port.ToString()),
                    ("SecurityType", "None"), ("AuthenticationType", "Login"), ("Username", "scanner"), ("Password", "s3cret")),
                Settings.Of(output.SettingDefinitions, context, ("Mailbox", "INBOX")), document, new DocumentReferences(), NullDocumentInfo.Instance);

            Assert.Equal(ActionResult.Error, result);
            Assert.Contains(context.UserErrors, error => error.StartsWith("Unable to connect to IMAP server") && error.Contains("not unlocked"));
            Assert.False(listener.Pending());
        }
        finally
        {
            listener.Stop();
            Directory.Delete(Path.GetDirectoryName(document)!, true);
        }
    }
}
