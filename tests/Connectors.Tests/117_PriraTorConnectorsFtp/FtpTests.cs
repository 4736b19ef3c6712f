/*
 * Runs the FTP connector against a real FTP server hosted in the test process on a loopback port.
 * It checks that a document sent by the client side lands in the server's folder, and that the
 * service side can then browse it. InitializeAsync picks a free port, builds the server over a
 * temporary folder's root subfolder and starts it. Each test drives the connector with the same
 * Connection settings, and DisposeAsync stops the server and deletes the folder. xUnit makes a new
 * instance per test, so every test has its own folder, port and server.
 */
using System.Net;
using System.Net.Sockets;
using Connectors.Tests.Shared;
using FubarDev.FtpServer;
using FubarDev.FtpServer.FileSystem.DotNet;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.ConnectorHost.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Service;
using IBrowse = PriraTor.Connectors.Sdk.Service.Actions.IBrowse;

namespace Connectors.Tests.Ftp;

/// <summary>
/// The FTP connector, loaded through its manifest, against an FTP server from the FubarDev.FtpServer package on
/// 127.0.0.1 serving a temporary folder (anonymous log-on).
/// </summary>
public sealed class FtpTests : IAsyncLifetime
{
    /// <summary>
    /// The temporary folder holds the files to upload at its top and the server's root subfolder
    /// below it, so a document written for upload never appears in the FTP listing.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("ftp").FullName;
    private ServiceProvider _server = null!;
    private int _port;

    public async Task InitializeAsync()
    {
        // Binding to port 0 lets the operating system choose a free port; the number is read and
        // the listener stopped so the FTP server can bind that same port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        _port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        // The inbox is created up front because both tests send to /inbox, which maps to this
        // folder under the server's root.
        Directory.CreateDirectory(Path.Combine(_folder, "root", "inbox"));
        var services = new ServiceCollection();
        services.Configure<DotNetFileSystemOptions>(options => options.RootPath = Path.Combine(_folder, "root"));
        services.Configure<FtpServerOptions>(options => { options.ServerAddress = "127.0.0.1"; options.Port = _port; });
        services.AddFtpServer(builder => builder.UseDotNetFileSystem().EnableAnonymousAuthentication());
        _server = services.BuildServiceProvider();
        await _server.GetRequiredService<IFtpServerHost>().StartAsync(CancellationToken.None);
    }

    public async Task DisposeAsync()
    {
        await _server.GetRequiredService<IFtpServerHost>().StopAsync(CancellationToken.None);
        await _server.DisposeAsync();
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// Anonymous log-on in passive mode with no encryption, matching the server set up in
    /// InitializeAsync; the port is read at each call, after InitializeAsync has set it.
    /// </summary>
    private (string Id, string Value)[] Connection() =>
        [("Server", "127.0.0.1"), ("Port", _port.ToString()), ("Username", "anonymous"), ("Password", "tests@example.com"),
         ("SecurityType", "None"), ("ConnectionType", "Passive"), ("ConnectTimeout", "10")];

    [Fact]
    public async Task Output_uploads_the_document_and_the_service_browse_lists_it()
    {
        var document = Path.Combine(_folder, "invoice-17.pdf");
        File.WriteAllText(document, "%PDF-1.4 invoice");

        // The output runs in the application's process: it reports its progress, which the connector host does not carry.
        using (var connector = new ManifestConnector(typeof(PriraTor.Connectors.Ftp.Client.Connector), "FTP"))
        {
            var output = connector.Action<IJobOutputDocument>("");
            var context = new ApplicationContext(connector.Services);
            var result = output.OutputDocument(context, Settings.Of(connector.Instance.SettingDefinitions, context, Connection()),
                Settings.Of(output.SettingDefinitions, context, ("TargetFolder", "/inbox")), document, new DocumentReferences(), NullDocumentInfo.Instance);
            Assert.Equal(PriraTor.Connectors.Sdk.Client.ActionResult.Success, result);
        }
        // Reading the file from the server's root on disk shows the upload went through the
        // server, not just that the action reported success.
        Assert.Equal("%PDF-1.4 invoice", File.ReadAllText(Path.Combine(_folder, "root", "inbox", "invoice-17.pdf")));

        using var service = new ServiceConnector(typeof(PriraTor.Connectors.Ftp.Client.Connector), "FTP");
        var browse = service.Action<IBrowse>("FileAndFolderBrowse");
        // No client authorisation is passed, since the connection settings carry the anonymous
        // log-on. Browsing /inbox for files must return exactly one child, because this test's
        // server holds only the uploaded document there.
        var children = await browse.GetChildrenAsync(service.Context, service.ConnectionSettings(Connection()), null!,
            service.ActionSettings(browse, ("BrowseType", "Files")), "/inbox", CancellationToken.None);

        Assert.True(children.Status == StatusCodes.Success, string.Join(';', children.Errors ?? []));
        Assert.Equal("invoice-17.pdf", Assert.Single(children.Children!).Name);
    }

    [Fact]
    public async Task Upload_with_the_default_store_and_no_index_file_sends_the_document()
    {
        var document = Path.Combine(_folder, "invoice-18.pdf");
        File.WriteAllText(document, "%PDF-1.4 invoice");

        using var connector = new ManifestConnector(typeof(PriraTor.Connectors.Ftp.Client.Connector), "FTP");
        var upload = connector.Action<IAsyncUploadDocument>("");
        var context = new ApplicationContext(connector.Services);
        // The upload settings are built with no values, so every setting keeps its default, and
        // the index file argument is null.
        var result = await upload.UploadDocumentAsync(context, Settings.Of(connector.Instance.SettingDefinitions, context, Connection()),
            Settings.Of(upload.SettingDefinitions, context), FieldSets.Of(false, ("Folder", "/inbox")), document, null!, new DocumentReferences(), NullDocumentInfo.Instance, CancellationToken.None);

        // On failure, the message shows the user errors the action added to the context.
        Assert.True(result == PriraTor.Connectors.Sdk.Client.ActionResult.Success, string.Join(';', context.UserErrors));
        Assert.Equal("%PDF-1.4 invoice", File.ReadAllText(Path.Combine(_folder, "root", "inbox", "invoice-18.pdf")));
    }
}
