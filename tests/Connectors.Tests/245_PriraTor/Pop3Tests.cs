using System.Net;
using System.Net.Sockets;
using Connectors.Tests.Shared;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;

namespace Connectors.Tests.Pop3;

/// <summary>
/// The POP3 connector, loaded through its manifest. Its mail client is Chilkat's MailMan, which works only once
/// unlocked with a purchased code; the Chilkat stand-in (stubs/Chilkat) has none and stays locked, so the import
/// stops at the connection with the refusal and never reaches the server.
/// </summary>
public sealed class Pop3Tests
{
    private static readonly Type ConnectorType = Type.GetType("Pop3Connector.Client.Connector, Pop3Connector", true)!;

    [Fact]
    public async Task Import_stops_at_the_locked_mail_component_without_contacting_the_server()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        var target = Directory.CreateTempSubdirectory("pop3").FullName;
        try
        {
            using var connector = new ManifestConnector(ConnectorType, "POP3");
            var context = new ApplicationContext(connector.Services);
            var import = connector.Action<IRoutingImportDocuments>("");
            var result = await import.ImportDocumentsAsync(context,
                Settings.Of(connector.Instance.SettingDefinitions, context, ("Server", "127.0.0.1"), ("Port", port.ToString()),
                    ("Username", "scanner"), ("Password", "s3cret"), ("SecurityType", "None")),
                Settings.Of(import.SettingDefinitions, context), ["*.pdf"], null, target, CancellationToken.None);

            Assert.Equal(ActionProviderResult.Error, result.Result);
            Assert.Contains("not unlocked", result.ErrorMessage);
            Assert.Contains(context.UserErrors, error => error.StartsWith("Unable to connect to POP3 server"));
            Assert.False(listener.Pending());
            Assert.Empty(Directory.GetFiles(target));
        }
        finally
        {
            listener.Stop();
            Directory.Delete(target, true);
        }
    }
}
