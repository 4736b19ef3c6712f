/*
 * Uploads a document through the connector's client action to a stub server that xUnit starts
 * before each test with a fixed user and password, then finds it again in two ways. The first is a
 * search from the service connector of the same assembly; the second is the client's object-query
 * lookup inside the collection the upload targeted. Upload writes a small PDF-like text file into
 * this test's temp folder and sends it with a flat field set built by Fields. The assertions read
 * the server's single stored document. Dispose unloads the manifest-loaded connector and deletes
 * the temp folder.
 */
using Connectors.Tests.ConnectorHost;
using Connectors.Tests.Shared;
using PriraTor.ConnectorHost.Client;
using PriraTor.ConnectorHost.Client.Mappers;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using Stubs.DocuShareService;
using ActionResult = PriraTor.Connectors.Sdk.Client.ActionResult;
using ISettings = PriraTor.Connectors.Sdk.Client.ISettings;
using HostContracts = PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

namespace Connectors.Records.Tests.DocuShare;

/// <summary>The DocuShare connector, loaded through its manifest: a document uploaded to the stand-in is found again by a search on its title.</summary>
public sealed class DocuShareTests : IAsyncLifetime, IDisposable
{
    /// <summary>
    /// A new temp directory for each test, because xUnit builds a new instance per test; Dispose
    /// deletes it with everything in it.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("docushare").FullName;
    private readonly ManifestConnector _connector = new(typeof(PriraTor.Connectors.DocuShare.Client.Connector), "DocuShare");
    /// <summary>
    /// Assigned in InitializeAsync, which runs before every test body.
    /// </summary>
    private DocuShareServer _server = null!;

    public async Task InitializeAsync() => _server = await DocuShareServer.StartAsync("clerk", "s3cret");

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// The default password is the one the server was started with; the failure test passes a
    /// different one.
    /// </summary>
    private ISettings Connection(ApplicationContext context, string server, string password = "s3cret") =>
        Settings.Of(_connector.Instance.SettingDefinitions, context, ("Server", server), ("Username", "clerk"), ("Password", password));

    /// <summary>The upload's field set as the host maps it: the built-in fields and one custom property.</summary>
    private static IFieldSet Fields(string title, string invoice_number)
    {
        (string Name, string Value)[] builtin = [("DocuShare Folder/File", "Invoices -cf 12"), ("Object Type", "Document"), ("Title", title),
            ("Author", ""), ("Comment", ""), ("Description", ""), ("Keywords", ""), ("Summary", ""), ("Collection Type", "")];
        // Definitions follow builtin's order and the custom field is appended last. The values
        // list below does the same with "INV-42", so both lists share one index.
        var definitions = builtin.Select(field => Contracts.FieldDefinition(field.Name)).ToList();
        var invoice_field = Contracts.FieldDefinition("InvoiceNumber", is_user_custom: true);
        definitions.Add(invoice_field);
        // The root has no nested sets here, so the custom field sits beside the built-in fields in
        // the same set.
        var root = Contracts.FieldSetDefinition("Root", definitions);
        // Ten values for ten definitions; if either list changes alone, the indexed Select below
        // throws or pairs the wrong values.
        var values = builtin.Select(field => field.Value).Append(invoice_number).ToList();
        return FieldSetMapper.Map(new HostContracts.FieldSet
        {
            Name = "Root", IsIgnored = false, Definition = root, FieldSets = [],
            Fields = definitions.Select((definition, index) => Contracts.Field(definition, values[index])).ToList()
        });
    }

    private async Task<ActionResult> Upload(ApplicationContext context, ISettings connection)
    {
        var document = Path.Combine(_folder, "scan.pdf");
        File.WriteAllText(document, "%PDF-1.4 invoice 42");
        var upload = _connector.Action<IAsyncUploadDocument>("UploadDocument");
        // The upload settings keep their defaults, and the references it returns go into a new
        // collection that is thrown away.
        return await upload.UploadDocumentAsync(context, connection, Settings.Of(upload.SettingDefinitions, context),
            Fields("Invoice 42", "INV-42"), document, string.Empty, new DocumentReferences(), NullDocumentInfo.Instance, CancellationToken.None);
    }

    [Fact]
    public async Task Uploaded_document_is_stored_with_its_fields_and_found_by_a_search_on_its_title()
    {
        var context = new ApplicationContext();

        // The live server URL and the right password, so any failure comes from the upload.
        var uploaded = await Upload(context, Connection(context, _server.ServerUrl));

        Assert.True(uploaded == ActionResult.Success, string.Join("; ", context.UserErrors));
        var stored = Assert.Single(_server.Documents);
        // The connector writes one CRLF more than the multipart delimiter takes, so the stored bytes end in it.
        Assert.Equal(("scan.pdf", "%PDF-1.4 invoice 42\r\n"), (stored.FileName, System.Text.Encoding.UTF8.GetString(stored.Content)));
        // The folder field "Invoices -cf 12" is expected to come out as parent "Collection-12".
        // The Title field becomes title, and the custom field keeps its own name as a property.
        Assert.Equal(("Collection-12", "Invoice 42", "INV-42"), (stored.Property("parent"), stored.Property("title"), stored.Property("InvoiceNumber")));

        // The routing server's search (the service connector of the same assembly) finds it by its title.
        using var service = new ServiceConnector(typeof(PriraTor.Connectors.DocuShare.Client.Connector), "DocuShare");
        // The search takes the object type "Document" and a single "displayname contains" filter.
        // Both null! arguments go in slots the call does not need for this query.
        var search = service.Action<ISearch>("DocumentAndCollection");
        var found = await search.SearchNodesAsync(service.Context,
            service.ConnectionSettings(("Server", _server.ServerUrl), ("Username", "clerk"), ("Password", "s3cret")), null!,
            service.ActionSettings(search), new SearchQuery("Document", LogicalOperators.And, [new SearchFilter("displayname", FilterOperators.Contains, "Invoice 42")]),
            null!, CancellationToken.None);

        Assert.True(found.Status == StatusCodes.Success, string.Join(';', found.Errors ?? []));
        var node = Assert.Single(found.Nodes!);
        // The search must return the server's handle as the node id and the title as its name.
        Assert.Equal((stored.Handle, "Invoice 42"), (node.Id, node.Name));
    }

    [Fact]
    public async Task Object_query_lookup_searches_within_the_collection_picked_by_the_browse_dialog()
    {
        var context = new ApplicationContext();
        var connection = Connection(context, _server.ServerUrl);
        // The same connection serves both the upload and the lookup, and the lookup needs the
        // uploaded document to exist.
        Assert.True(await Upload(context, connection) == ActionResult.Success, string.Join("; ", context.UserErrors));

        // The browse dialog stores the picked collection as "handle || title".
        var lookup = _connector.Action<IAsyncKfiBrowse>("ObjectQuery");
        // display_values gets the formatted results; hidden_values is passed but not checked.
        List<string> display_values = [], hidden_values = [];
        // The RootCollection handle, Collection-12, is the parent the upload produced. LookupQuery
        // asks for Document objects whose Name equals "Invoice 42", and ReturnFormat "{Name}"
        // makes the display value just the name.
        var result = await lookup.ShowBrowseDialogAsync(context, connection, Settings.Of(lookup.SettingDefinitions, context,
            ("RootCollection", "Collection-12 || Invoices"), ("LookupQuery", "Document/Name/Equals/Invoice 42"), ("ReturnFormat", "{Name}")),
            display_values, hidden_values, CancellationToken.None);

        Assert.Equal((ActionResult.Success, "Invoice 42"), (result, Assert.Single(display_values)));
    }

    [Fact]
    public async Task Wrong_settings_get_the_connectors_own_errors()
    {
        var context = new ApplicationContext();

        // A server value with no scheme makes client creation fail. The one user error starts with
        // the connector's "CreateClient Ex: " prefix.
        Assert.NotEqual(ActionResult.Success, await Upload(context, Connection(context, "docushare.local")));
        Assert.StartsWith("CreateClient Ex: ", Assert.Single(context.UserErrors));

        // A new context, so the first case's error does not count here; only "not Success" and an
        // empty store are checked.
        var other = new ApplicationContext();
        Assert.NotEqual(ActionResult.Success, await Upload(other, Connection(other, _server.ServerUrl, password: "wrong")));
        Assert.Empty(_server.Documents);
    }
}
