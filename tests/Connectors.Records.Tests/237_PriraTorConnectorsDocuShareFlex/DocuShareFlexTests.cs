/*
 * Uploads a document through the connector's client action and through its service action, against
 * a stub server that xUnit starts before each test with a fixed user and password and stops after
 * it. The client path writes a small PDF-like text file into a temp folder for this test. It maps
 * a host-style field tree into the SDK's IFieldSet and uploads. It then checks the server's single
 * stored document, its properties and the returned document reference, and finally lists the
 * folder through the service browse. Dispose unloads the manifest-loaded connector and deletes the
 * temp folder.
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
using Stubs.DocuShareFlexService;
using ActionResult = PriraTor.Connectors.Sdk.Client.ActionResult;
using ISettings = PriraTor.Connectors.Sdk.Client.ISettings;
using HostContracts = PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

namespace Connectors.Records.Tests.DocuShareFlex;

/// <summary>The DocuShare Flex connector, loaded through its manifest: a document uploaded to the stand-in is found again by a browse of its folder.</summary>
public sealed class DocuShareFlexTests : IAsyncLifetime, IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own temp directory, which
    /// Dispose deletes with everything in it.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("docushareflex").FullName;
    private readonly ManifestConnector _connector = new(typeof(PriraTor.Connectors.DocuShare.Flex.Client.Connector), "DocuShare.Flex");
    /// <summary>
    /// Set in InitializeAsync, which xUnit awaits before each test body runs, so the test bodies
    /// never see null.
    /// </summary>
    private DocuShareFlexServer _server = null!;

    public async Task InitializeAsync() => _server = await DocuShareFlexServer.StartAsync("clerk", "s3cret");

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// The default password is the one the server was started with; passing any other value drives
    /// the sign-in failure case.
    /// </summary>
    private ISettings Connection(ApplicationContext context, string service_url, string password = "s3cret") =>
        Settings.Of(_connector.Instance.SettingDefinitions, context, ("ServiceUrl", service_url), ("Username", "clerk"), ("Password", password));

    /// <summary>The upload's field set as the host maps it: the built-in fields and one custom field set (a property group).</summary>
    private static IFieldSet Fields(string name, string invoice_number)
    {
        (string Name, string Value)[] builtin = [("Upload Mode", "CreateNew"), ("Folder", "Collection-7"), ("Parent Document", ""),
            ("Document Type", "com.xerox.xcm.falcon.Document"), ("Name", name), ("Revision Comment", "")];
        // Definitions are built in the same order as builtin, so the index in the Fields
        // projection below pairs each value with its own definition.
        var definitions = builtin.Select(field => Contracts.FieldDefinition(field.Name)).ToList();
        // Flagged as user-custom, unlike the built-in fields.
        var invoice_field = Contracts.FieldDefinition("InvoiceNumber", is_user_custom: true);
        // A nested field-set definition holding only InvoiceNumber; its value "INV-42" comes back
        // from the server as stored.Property("Invoice", "InvoiceNumber").
        var invoice = Contracts.FieldSetDefinition("Invoice", true, [invoice_field]);
        var root = Contracts.FieldSetDefinition("Root", false, definitions, invoice);
        // FieldSetMapper.Map turns the host contract tree into the IFieldSet the upload action
        // receives, so the action sees the same shape the host would hand it.
        return FieldSetMapper.Map(new HostContracts.FieldSet
        {
            Name = "Root", IsIgnored = false, Definition = root,
            Fields = builtin.Select((field, index) => Contracts.Field(definitions[index], field.Value)).ToList(),
            FieldSets = [new HostContracts.FieldSet { Name = "Invoice", IsIgnored = false, Definition = invoice, Fields = [Contracts.Field(invoice_field, invoice_number)], FieldSets = [] }]
        });
    }

    private async Task<ActionResult> Upload(ApplicationContext context, ISettings connection, DocumentReferences references)
    {
        // The file name is fixed, so a second upload in the same test rewrites the same file
        // before sending it.
        var document = Path.Combine(_folder, "scan.pdf");
        File.WriteAllText(document, "%PDF-1.4 invoice 42");
        var upload = _connector.Action<IAsyncUploadDocument>("UploadDocument");
        // The action settings are built from their definitions alone, so every upload setting
        // keeps its default. Any document references the upload reports are added to the
        // collection passed in.
        return await upload.UploadDocumentAsync(context, connection, Settings.Of(upload.SettingDefinitions, context),
            Fields("Invoice 42", "INV-42"), document, string.Empty, references, NullDocumentInfo.Instance, CancellationToken.None);
    }

    [Fact]
    public async Task Uploaded_document_is_stored_with_its_fields_and_found_by_a_browse_of_its_folder()
    {
        var context = new ApplicationContext();
        var references = new DocumentReferences();

        // The connection points at the server's live URL with the right password, so any failure
        // here comes from the upload itself.
        var uploaded = await Upload(context, Connection(context, _server.ServiceUrl), references);

        Assert.True(uploaded == ActionResult.Success, string.Join("; ", context.UserErrors));
        var stored = Assert.Single(_server.Documents);
        // The Name field "Invoice 42" is expected back as "Invoice 42.pdf", with the extension of
        // the uploaded scan.pdf. The content is compared as UTF-8 text.
        Assert.Equal(("Invoice 42.pdf", "%PDF-1.4 invoice 42"), (stored.FileName, System.Text.Encoding.UTF8.GetString(stored.Content)));
        // Name becomes the title, Folder becomes the parent, and the custom field is stored under
        // its property group.
        Assert.Equal(("Invoice 42", "Collection-7", "INV-42"),
            (stored.Property("Displayable", "title"), stored.Property("Containable", "parent"), stored.Property("Invoice", "InvoiceNumber")));
        // The single reference the upload reported must carry the handle the server gave the
        // document.
        Assert.Equal(stored.Handle, references.Single().InternalValue);

        // The routing server's browse of the folder (the service connector of the same assembly) lists it. (The
        // client's object-query lookup reads the browse window's WPF settings, which need the Windows desktop runtime.)
        using var service = new ServiceConnector(typeof(PriraTor.Connectors.DocuShare.Flex.Client.Connector), "DocuShare.Flex");
        // The browse parent "Collection-7" is the same Folder value the upload used.
        // BrowseDocuments is set to "true", because otherwise the new document might not be listed
        // among the folder's children.
        var browse = service.Action<IBrowse>("DocumentAndFolder");
        var children = await browse.GetChildrenAsync(service.Context,
            service.ConnectionSettings(("ServiceUrl", _server.ServiceUrl), ("Username", "clerk"), ("Password", "s3cret")), null!,
            service.ActionSettings(browse, ("BrowseDocuments", "true")), "Collection-7", CancellationToken.None);

        // Errors may be null, so it is replaced with an empty list when building the failure
        // message.
        Assert.True(children.Status == StatusCodes.Success, string.Join(';', children.Errors ?? []));
        var node = Assert.Single(children.Children!);
        Assert.Equal((stored.Handle, "Invoice 42"), (node.Id, node.Name));
    }

    [Fact]
    public async Task A_service_upload_stores_the_document_in_the_folder_it_names()
    {
        // This upload gives only a Folder field, and the assertion below expects the stored name
        // to be the source file's own name, scan-7.pdf.
        var document = Path.Combine(_folder, "scan-7.pdf");
        File.WriteAllText(document, "%PDF-1.4 scan 7");

        using var service = new ServiceConnector(typeof(PriraTor.Connectors.DocuShare.Flex.Client.Connector), "DocuShare.Flex");
        var upload = service.Action<IUpload>("UploadDocument");
        var result = await upload.UploadDocumentAsync(service.Context,
            service.ConnectionSettings(("ServiceUrl", _server.ServiceUrl), ("Username", "clerk"), ("Password", "s3cret")), null!,
            service.ActionSettings(upload), ServiceFieldSets.Of(("Folder", "Collection-7")),
            document, string.Empty, new DocumentReferences(), CancellationToken.None);

        Assert.True(result.Status == StatusCodes.Success, string.Join(';', result.Errors ?? []));
        var stored = Assert.Single(_server.Documents);
        Assert.Equal(("scan-7.pdf", "%PDF-1.4 scan 7", "Collection-7"),
            (stored.FileName, System.Text.Encoding.UTF8.GetString(stored.Content), stored.Property("Containable", "parent")));
    }

    [Fact]
    public async Task Wrong_settings_get_the_connectors_own_errors()
    {
        var context = new ApplicationContext();

        // "docushare.local" has no scheme, so it cannot be parsed as an absolute URI. The
        // connector returns Error and reports the exception text, which begins with its type name,
        // as one user error.
        Assert.Equal(ActionResult.Error, await Upload(context, Connection(context, "docushare.local"), new DocumentReferences()));
        Assert.StartsWith("System.UriFormatException", Assert.Single(context.UserErrors));

        // Cleared so that the next Assert.Single counts only the error from the wrong password.
        context.UserErrors.Clear();
        // Only "not Success" is asserted for the rejected password, with exactly one user error
        // and nothing stored on the server.
        Assert.NotEqual(ActionResult.Success, await Upload(context, Connection(context, _server.ServiceUrl, password: "wrong"), new DocumentReferences()));
        Assert.Single(context.UserErrors);
        Assert.Empty(_server.Documents);
    }
}
