/*
 * Runs the ZenviNix connector's client actions against a local ZenviNixServer seeded with three
 * buildings. xUnit builds a new instance for each test, so every test gets its own temp folder,
 * connector and server. InitializeAsync starts and seeds the server, DisposeAsync stops it, and
 * Dispose releases the connector and removes the folder. Connection and Fields build the settings
 * and the mapped field set the upload and lookup actions take. Each test checks both the action's
 * result and what the server recorded, such as stored documents and received requests, so a
 * failure shows which side went wrong.
 */
using Connectors.Tests.ConnectorHost;
using Connectors.Tests.Shared;
using PriraTor.ConnectorHost.Client;
using PriraTor.ConnectorHost.Client.Mappers;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using Stubs.ZenviNixService;
using HostContracts = PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

namespace Connectors.LineOfBusiness.Tests.ZenviNix;

/// <summary>The ZenviNix connector, loaded through its manifest, uploading to and looking up buildings in the stand-in.</summary>
public sealed class ZenviNixTests : IAsyncLifetime, IDisposable
{
    /// <summary>
    /// A uniquely named temp folder for this test instance. It holds the documents the tests write,
    /// and Dispose deletes it recursively.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("zenvinix").FullName;
    /// <summary>
    /// Loads the connector type under the manifest name "ZenviNix"; its Instance supplies the
    /// connection setting definitions and its Action method resolves actions by name.
    /// </summary>
    private readonly ManifestConnector _connector = new(typeof(PriraTor.Connectors.ZenviNix.Client.Connector), "ZenviNix");
    /// <summary>
    /// Assigned in InitializeAsync, which xUnit awaits before every test, so the null-forgiving
    /// default is never read.
    /// </summary>
    private ZenviNixServer _server = null!;

    public async Task InitializeAsync()
    {
        // "zn-key" is the same key Connection sends as ApiKey.
        _server = await ZenviNixServer.StartAsync("zn-key");
        // Two of the three building names contain "Harbour", so the lookup filter matches b-1 and
        // b-2 only. No building has number SP9999, which the failing upload relies on.
        _server.Add(new ZenviNixServer.Building("b-1", "SP1001", "Harbour View", 1));
        _server.Add(new ZenviNixServer.Building("b-2", "SP1002", "Harbour Lights", 1));
        _server.Add(new ZenviNixServer.Building("b-3", "SP2001", "Hillside", 2));
    }

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// The URL is a parameter so that one test can pass a value that is not a URI; the key is
    /// always the one the server was started with.
    /// </summary>
    private ISettings Connection(ApplicationContext context, string service_url) =>
        Settings.Of(_connector.Instance.SettingDefinitions, context, ("ServiceUrl", service_url), ("ApiKey", "zn-key"));

    /// <summary>The upload's field set as the host maps it: the fields given, and the invoice items left out.</summary>
    private static IFieldSet Fields(params (string Name, string Value)[] fields)
    {
        // One definition per field, kept in the same order, so the index in the Select below pairs
        // each field with its own definition.
        var definitions = fields.Select(field => Contracts.FieldDefinition(field.Name)).ToList();
        // An empty "Invoice Items" sub-set, sent below with IsIgnored set, so the mapped set has
        // the same shape whether or not items are used.
        var items = Contracts.FieldSetDefinition("Invoice Items", []);
        var root = Contracts.FieldSetDefinition("Root", definitions, items);
        // FieldSetMapper turns the host contract into the IFieldSet the connector reads, the same
        // way the host does.
        return FieldSetMapper.Map(new HostContracts.FieldSet
        {
            Name = "Root", IsIgnored = false, Definition = root,
            Fields = fields.Select((field, index) => new HostContracts.TargetField { Definition = definitions[index], Name = field.Name, IsIgnored = false, Value = field.Value, SelectedType = "String" }).ToList(),
            FieldSets = [new HostContracts.FieldSet { Name = "Invoice Items", IsIgnored = true, Definition = items, Fields = [], FieldSets = [] }]
        });
    }

    [Fact]
    public async Task Upload_stores_the_document_with_its_properties_and_lookup_answers_the_matching_buildings()
    {
        var context = new ApplicationContext();
        // The file name becomes the stored document's FileName, and the written text is compared
        // byte for byte after the upload.
        var document = Path.Combine(_folder, "levy-notice.pdf");
        File.WriteAllText(document, "%PDF-1.4 levy notice");
        var references = new DocumentReferences();

        var upload = _connector.Action<IAsyncUploadDocument>("UploadDocument");
        var uploaded = await upload.UploadDocumentAsync(context, Connection(context, _server.BaseUrl + "/"), Settings.Of(upload.SettingDefinitions, context),
            Fields(("Title", "Levy notice Q3"), ("Building Number", "SP1002")), document, string.Empty, references, NullDocumentInfo.Instance, CancellationToken.None);

        // On failure, the message shows the user errors and the context log.
        Assert.True(uploaded == ActionResult.Success, string.Join("; ", context.UserErrors) + context.Log);
        var stored = Assert.Single(_server.Documents);
        Assert.Equal("levy-notice.pdf", stored.FileName);
        Assert.Equal("%PDF-1.4 levy notice", System.Text.Encoding.UTF8.GetString(stored.Content));
        // Properties is XML: the "Building Number" field arrives as a BuildingNumber element.
        // Matching on LocalName ignores any namespace.
        Assert.Equal("SP1002", stored.Properties.Elements().Single(e => e.Name.LocalName == "BuildingNumber").Value);
        Assert.Equal("Levy notice Q3", stored.Properties.Elements().Single(e => e.Name.LocalName == "Title").Value);
        // The upload writes the server's document id into references as its InternalValue.
        Assert.Equal(stored.Id.ToString(), references.Single().InternalValue);

        var lookup = _connector.Action<IAsyncKfiBrowse>("LookupBuildings");
        // The filter keeps the two "Harbour" buildings, and "Number desc" puts SP1002 before
        // SP1001. MaxResults 5 exceeds the two matches, so nothing is cut off. Each display value
        // follows "{Number} {Name}", and each hidden value follows "{Id}".
        var field = Settings.Of(lookup.SettingDefinitions, context, ("Filter", "Name contains 'Harbour'"), ("OrderBy", "Number desc"), ("MaxResults", "5"),
            ("DisplayValueFormat", "{Number} {Name}"), ("HiddenValueFormat", "{Id}"));
        // Empty lists that the action fills: one display value and one hidden value for each
        // match, in the same order.
        List<string> display = [], hidden = [];

        Assert.Equal(ActionResult.Success, await lookup.GetFieldValuesAsync(context, Connection(context, _server.BaseUrl + "/"), field, display, hidden, CancellationToken.None));
        Assert.Equal(["SP1002 Harbour Lights", "SP1001 Harbour View"], display);
        Assert.Equal(["b-2", "b-1"], hidden);
    }

    [Fact]
    public async Task Upload_for_a_building_the_service_does_not_hold_fails_with_its_validation_message()
    {
        var context = new ApplicationContext();
        var document = Path.Combine(_folder, "invoice.pdf");
        File.WriteAllText(document, "%PDF-1.4");
        var upload = _connector.Action<IAsyncUploadDocument>("UploadDocument");

        var result = await upload.UploadDocumentAsync(context, Connection(context, _server.BaseUrl + "/"), Settings.Of(upload.SettingDefinitions, context),
            Fields(("Building Number", "SP9999")), document, string.Empty, new DocumentReferences(), NullDocumentInfo.Instance, CancellationToken.None);

        // The server holds no SP9999 building, so the upload fails, nothing is stored, and exactly
        // one user error is reported.
        Assert.Equal(ActionResult.Error, result);
        Assert.Empty(_server.Documents);
        Assert.Single(context.UserErrors);
    }

    [Fact]
    public async Task Service_url_that_is_no_uri_is_the_connectors_own_error()
    {
        var context = new ApplicationContext();
        var lookup = _connector.Action<IAsyncKfiBrowse>("LookupBuildings");
        // Only MaxResults is set, because the call has to fail before any filter would be used.
        var field = Settings.Of(lookup.SettingDefinitions, context, ("MaxResults", "1"));

        // "zenvinix" is not an absolute URI. The test expects the connector's own exact message,
        // and the empty request log shows the call never reached the server.
        var result = await lookup.GetFieldValuesAsync(context, Connection(context, "zenvinix"), field, [], [], CancellationToken.None);

        Assert.Equal(ActionResult.Error, result);
        Assert.Equal(["Service URL 'zenvinix' is not a valid URI"], context.UserErrors);
        Assert.Empty(_server.Requests);
    }
}
