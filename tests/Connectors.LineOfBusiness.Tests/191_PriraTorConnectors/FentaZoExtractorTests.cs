/*
 * Runs the FentaZo extractor's DownloadEmailFiles routing action against a local FentaZoServer
 * that accepts the key "key-17". Email writes a plain-text message whose body carries a response
 * id marker. Output builds the connection settings and the action settings, then runs the
 * synchronous OutputDocument on that email. Tests check the action result, the files written to
 * the output folder, the exact user errors and the requests the server received. Each test
 * instance has its own temp folder and server, both torn down afterwards.
 */
using Connectors.Tests.Shared;
using PriraTor.ConnectorHost.Client;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Stubs.FentaZoService;

namespace Connectors.LineOfBusiness.Tests.FentaZoExtractor;

/// <summary>The FentaZo email extractor, loaded through its manifest, downloading a response's files from the stand-in.</summary>
public sealed class FentaZoExtractorTests : IAsyncLifetime, IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory("fentazo").FullName;
    private readonly ManifestConnector _connector = new(typeof(PriraTor.Connectors.FentaZoExtractor.Client.Connector), "FentaZoExtractor");
    private FentaZoServer _server = null!;

    /// <summary>
    /// The server accepts only "key-17", so passing any other ApiKey exercises the refused-key
    /// path.
    /// </summary>
    public async Task InitializeAsync() => _server = await FentaZoServer.StartAsync("key-17");

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    private string Email(long response_id)
    {
        // Each call writes the same file name and overwrites the previous email; tests use it
        // once.
        var path = Path.Combine(_folder, "notification.eml");
        // Headers are separated by CRLF, and a blank line ends them. The body's [OF-ResponseId:n]
        // marker carries the response id, for example 4711.
        File.WriteAllText(path, $"From: forms@example.org\r\nTo: office@example.org\r\nSubject: New response\r\nContent-Type: text/plain\r\n\r\nA form was submitted [OF-ResponseId:{response_id}]\r\n");
        return path;
    }

    private ActionResult Output(ApplicationContext context, string service_url, string api_key, string document)
    {
        var action = _connector.Action<IRoutingOutputDocument>("DownloadEmailFiles");
        var connection = Settings.Of(_connector.Instance.SettingDefinitions, context, ("ServiceUrl", service_url), ("ApiKey", api_key));
        // Files go to an "out" folder under the temp folder. DownloadSignatures is on, so
        // signature files are saved along with the ordinary ones.
        var output = Settings.Of(action.SettingDefinitions, context, ("OutputFolder", Path.Combine(_folder, "out")), ("DownloadSignatures", "true"));
        return action.OutputDocument(context, connection, output, document, new DocumentReferences(), NullDocumentInfo.Instance);
    }

    [Fact]
    public void Email_with_a_response_id_downloads_the_response_files_and_signature_a_page_at_a_time()
    {
        // Three ordinary files plus one flagged as a signature, all stored under response 4711.
        _server.AddResponse(4711,
            new FentaZoServer.StoredFile("f1", "plan.pdf", "%PDF plan"u8.ToArray()),
            new FentaZoServer.StoredFile("f2", "photo.jpg", [1, 2, 3]),
            new FentaZoServer.StoredFile("f3", "notes.txt", "notes"u8.ToArray()),
            new FentaZoServer.StoredFile("s1", "signature.png", [9, 9], Signature: true));
        // The output folder is created before the action runs.
        Directory.CreateDirectory(Path.Combine(_folder, "out"));
        var context = new ApplicationContext();

        var result = Output(context, _server.BaseUrl + "/", "key-17", Email(4711));

        Assert.True(result == ActionResult.Success, string.Join("; ", context.UserErrors) + context.Log);
        var out_folder = Path.Combine(_folder, "out");
        // Order() sorts the names, so the comparison does not depend on the order files were
        // written. signature.png appears because DownloadSignatures is true.
        Assert.Equal(["notes.txt", "photo.jpg", "plan.pdf", "signature.png"], Directory.GetFiles(out_folder).Select(Path.GetFileName).Order());
        Assert.Equal("%PDF plan", File.ReadAllText(Path.Combine(out_folder, "plan.pdf")));
        // The request log shows the file list was fetched as page 1 of response 4711.
        Assert.Contains("/responses/4711/files?page=1", _server.Requests);
    }

    [Fact]
    public void Wrong_api_key_fails_with_the_services_status_and_message()
    {
        // Response 5 exists, so the only thing that can fail here is the key.
        _server.AddResponse(5, new FentaZoServer.StoredFile("f1", "plan.pdf", [1]));
        var context = new ApplicationContext();

        var result = Output(context, _server.BaseUrl + "/", "wrong", Email(5));

        Assert.Equal(ActionResult.Failed, result);
        // The service's 401 status and its message both appear in the single user error.
        Assert.Equal(["HTTP 401; Message: Invalid API key"], context.UserErrors);
    }

    [Fact]
    public void Service_url_that_is_no_absolute_uri_is_refused_before_any_call()
    {
        var context = new ApplicationContext();

        // "fentazo.local" has no scheme, so the client is not created. The error text is expected
        // exactly, and no request reaches the server.
        var result = Output(context, "fentazo.local", "key-17", Email(5));

        Assert.Equal(ActionResult.Failed, result);
        Assert.Equal(["CreateClient Ex: Redirect URI is not formatted correctly: Value=fentazo.local"], context.UserErrors);
        Assert.Empty(_server.Requests);
    }
}
