/*
 * Checks the WebDAV connector against a local WebDAV server that keeps its files in a folder of
 * the test. The connector is driven once through the connector host and once through its service
 * side in-process. InitializeAsync starts the server with a username and password before each
 * test, and DisposeAsync stops it and removes the folder. The first test uploads through the host,
 * reads the file from the server's folder and browses it from the service side. The second uploads
 * from the service side with a date field that cannot be parsed.
 */
using Connectors.Tests.ConnectorHost;
using Connectors.Tests.Shared;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;
using Stubs.WebDavServer;
using IBrowse = PriraTor.Connectors.Sdk.Service.Actions.IBrowse;
using IUpload = PriraTor.Connectors.Sdk.Service.Actions.IUpload;

namespace Connectors.Tests.WebDav;

/// <summary>The WebDAV connector, loaded through its manifest, against the WebDAV stand-in (stubs/WebDavServer) on 127.0.0.1.</summary>
public sealed class WebDavTests : IAsyncLifetime
{
    private readonly string _folder = Directory.CreateTempSubdirectory("webdav").FullName;
    /// <summary>
    /// Set in InitializeAsync, which xUnit runs before each test, so no test reads the
    /// null-forgiving initial value.
    /// </summary>
    private WebDavServer _server = null!;

    public async Task InitializeAsync()
    {
        // The server's root is the server subfolder, so a collection path of reports/x ends up as
        // server/reports/x on disk.
        _server = new WebDavServer(Directory.CreateDirectory(Path.Combine(_folder, "server")).FullName, "scanner", "s3cret");
        await _server.StartAsync();
    }

    public async Task DisposeAsync()
    {
        await _server.DisposeAsync();
        Directory.Delete(_folder, true);
    }

    [Fact]
    public async Task Upload_stores_the_document_with_its_properties_and_the_service_browse_lists_it()
    {
        var document = Path.Combine(_folder, "scan-0042.pdf");
        File.WriteAllText(document, "%PDF-1.4 scan");

        using (var host = new ConnectorHostFixture(typeof(PriraTor.Connectors.WebDav.Client.Connector).Assembly.Location))
        {
            // Collection Path and Name choose where the file goes: the name quarterly plus the
            // document's .pdf extension gives quarterly.pdf in that collection. The DAV: fields
            // other than displayname are given with empty values, and displayname is what the
            // browse later shows.
            var upload = await host.Client<IUploadDocumentService>().UploadDocumentAsync(new UploadDocumentRequest
            {
                ConnectorId = "WebDav",
                ActionId = "UploadDocument",
                Context = Contracts.Context(),
                ConnectionSettings = [Contracts.Setting("Server", _server.BaseAddress), Contracts.Setting("Username", "scanner"), Contracts.Setting("Password", "s3cret")],
                UploadSettings = [],
                FieldSet = Contracts.FieldSet(("Collection Path", "reports/2026"), ("Name", "quarterly"), ("DAV:author", ""), ("DAV:description", ""),
                    ("DAV:displayname", "Quarterly report"), ("DAV:ishidden", "")),
                DocumentPath = document,
                IndexFilePath = string.Empty
            }, CancellationToken.None);

            Assert.True(upload.IsSuccess, upload.ErrorInfo?.Message);
            // Compared with == inside Assert.True so the user error messages become the failure
            // text.
            Assert.True(upload.Value!.ActionResult == ActionResult.UserAccepted, string.Join(';', upload.Value.UserErrorMessages ?? []));
        }
        // Checked after the host is disposed, straight in the server's folder.
        Assert.Equal("%PDF-1.4 scan", File.ReadAllText(Path.Combine(_folder, "server", "reports", "2026", "quarterly.pdf")));

        // The service side runs in the test process, with no connector host in between.
        using var service = new ServiceConnector(typeof(PriraTor.Connectors.WebDav.Client.Connector), "WebDav");
        var browse = service.Action<IBrowse>("DocumentAndFolder");
        // The authorisation argument is null and the connection settings carry username and
        // password; the browse target is the collection's full URL with a trailing slash.
        var children = await browse.GetChildrenAsync(service.Context,
            service.ConnectionSettings(("Server", _server.BaseAddress), ("Username", "scanner"), ("Password", "s3cret")), null!,
            service.ActionSettings(browse), _server.BaseAddress + "/reports/2026/", CancellationToken.None);

        Assert.True(children.Status == StatusCodes.Success, string.Join(';', children.Errors ?? []));
        // The child's Name is the displayname property, not the file name quarterly.pdf.
        Assert.Equal("Quarterly report", Assert.Single(children.Children!).Name);
    }

    [Fact]
    public async Task A_service_upload_leaves_out_a_date_field_whose_value_is_not_a_date()
    {
        var document = Path.Combine(_folder, "scan-0043.pdf");
        File.WriteAllText(document, "%PDF-1.4 scan");

        using var service = new ServiceConnector(typeof(PriraTor.Connectors.WebDav.Client.Connector), "WebDav");
        var upload = service.Action<IUpload>("UploadDocument");
        // The custom field D:received is typed DateTime but holds text that is no date; the upload
        // is still expected to succeed and store the file.
        var result = await upload.UploadDocumentAsync(service.Context,
            service.ConnectionSettings(("Server", _server.BaseAddress), ("Username", "scanner"), ("Password", "s3cret")), null!,
            service.ActionSettings(upload),
            ServiceFieldSets.Of([("Collection Path", "reports"), ("Name", "received"), ("DAV:author", ""), ("DAV:description", ""),
                ("DAV:displayname", "Received"), ("DAV:ishidden", "")], [("D:received", "not a date", "DateTime")]),
            document, string.Empty, new PriraTor.ConnectorHost.Client.DocumentReferences(), CancellationToken.None);

        Assert.True(result.Status == StatusCodes.Success, string.Join(';', result.Errors ?? []));
        // Collection path reports and name received give reports/received.pdf.
        Assert.Equal("%PDF-1.4 scan", File.ReadAllText(Path.Combine(_folder, "server", "reports", "received.pdf")));
    }
}
