/*
 * Tests the connector's client side, loaded through its manifest, against an in-process ECM server
 * that issues OAuth2 tokens. Each test instance gets its own temp folder for the uploaded file and
 * starts the server in InitializeAsync with a client id and secret. Upload writes a small PDF-like
 * file, builds the host-mapped field set with Fields and calls the UploadDocument action with
 * settings from Connection. The first test checks the stored record, then browses its folder
 * through a ServiceConnector built from the same connector type. The second test checks the user
 * errors for an empty service URL and a wrong client secret.
 */
using Connectors.Tests.ConnectorHost;
using Connectors.Tests.Shared;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.ConnectorHost.Client;
using PriraTor.ConnectorHost.Client.Mappers;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using Stubs.FentaRenAltusEcmService;
using ActionResult = PriraTor.Connectors.Sdk.Client.ActionResult;
using ISettings = PriraTor.Connectors.Sdk.Client.ISettings;
using HostContracts = PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

namespace Connectors.Records.Tests.FentaRenAltusEcm;

/// <summary>The FentaRen Altus ECM connector, loaded through its manifest: a document uploaded to the stand-in is found again by a browse of its folder.</summary>
public sealed class FentaRenAltusEcmTests : IAsyncLifetime, IDisposable
{
    /// <summary>
    /// Both ManifestConnector and the browse test's ServiceConnector are given this id, so they
    /// load the same manifest entry.
    /// </summary>
    private const string CONNECTOR_ID = "FentaRen.AltusEcm";

    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets a fresh folder, and Dispose
    /// deletes it.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("altusecm").FullName;
    /// <summary>
    /// OAuth2Services.Add is handed to the host here and again to the ServiceConnector, so both
    /// sides get the same service registrations.
    /// </summary>
    private readonly ManifestConnector _connector = new(typeof(PriraTor.Connectors.FentaRen.AltusEcm.Client.Connector), CONNECTOR_ID, OAuth2Services.Add);
    /// <summary>
    /// Assigned in InitializeAsync, which runs before each test; null! only silences the nullable
    /// warning until then.
    /// </summary>
    private FentaRenAltusEcmServer _server = null!;

    /// <summary>
    /// The client id and secret given here must match those in Connection, or the token request is
    /// refused as in the wrong-secret case.
    /// </summary>
    public async Task InitializeAsync() => _server = await FentaRenAltusEcmServer.StartAsync("PriraTor", "s3cret");

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        _connector.Dispose();
        // The recursive delete also removes scan.pdf, which Upload writes into the folder.
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// Only the URL and the secret vary; an empty URL or a wrong secret drives the two error paths.
    /// The fixed Username is the user the stored document records.
    /// </summary>
    private ISettings Connection(ApplicationContext context, string service_url, string secret = "s3cret") =>
        Settings.Of(_connector.Instance.SettingDefinitions, context, ("ServiceUrl", service_url), ("ClientId", "PriraTor"), ("ClientSecret", secret), ("Username", "clerk"));

    /// <summary>The upload's field set as the host maps it: the built-in fields and the (ignored) Related Apps field set.</summary>
    private static IFieldSet Fields(string folder, string summary)
    {
        (string Name, string Value)[] builtin = [("Upload Mode", "CreateNew"), ("Folders", folder), ("Content Type", "LETTER"), ("Document Type", "INT"),
            ("Managers", ""), ("Owners", "clerk || auditor"), ("Received Date", ""), ("Status", "Open"), ("Summary", summary)];
        // There is one definition per built-in field, in the same order. The index lookup below
        // pairs each value with its definition by position, so the two lists must stay aligned.
        var definitions = builtin.Select(field => Contracts.FieldDefinition(field.Name)).ToList();
        var related = Contracts.FieldSetDefinition("Related Apps", false, []);
        // Root holds the built-in definitions and has Related Apps as its child set definition.
        var root = Contracts.FieldSetDefinition("Root", false, definitions, related);
        // The host contract is built and then mapped by FieldSetMapper, so the connector gets the
        // IFieldSet that mapper produces, including the ignored child set.
        return FieldSetMapper.Map(new HostContracts.FieldSet
        {
            Name = "Root", IsIgnored = false, Definition = root,
            Fields = builtin.Select((field, index) => Contracts.Field(definitions[index], field.Value)).ToList(),
            FieldSets = [new HostContracts.FieldSet { Name = "Related Apps", IsIgnored = true, Definition = related, Fields = [], FieldSets = [] }]
        });
    }

    private async Task<ActionResult> Upload(ApplicationContext context, ISettings connection, DocumentReferences references, string folder)
    {
        // The file name is fixed, so every upload in a test overwrites the same file.
        var document = Path.Combine(_folder, "scan.pdf");
        File.WriteAllText(document, "%PDF-1.4 letter 7");
        var upload = _connector.Action<IAsyncUploadDocument>("UploadDocument");
        // The action settings come from the action's own definitions with no overrides. The empty
        // string and NullDocumentInfo fill the remaining arguments.
        return await upload.UploadDocumentAsync(context, connection, Settings.Of(upload.SettingDefinitions, context),
            Fields(folder, "Letter 7.docx"), document, string.Empty, references, NullDocumentInfo.Instance, CancellationToken.None);
    }

    [Fact]
    public async Task Uploaded_document_is_stored_with_its_fields_and_found_by_a_browse_of_its_folder()
    {
        // FolderNumber goes into the Folders field for the upload; RecId is the parent the browse
        // lists.
        var folder = _server.AddFolder("2026/0042", "Correspondence");
        // A new scope is created so services resolved for this context belong to this test only.
        var context = new ApplicationContext(_connector.Services.CreateScope().ServiceProvider);
        var references = new DocumentReferences();

        var uploaded = await Upload(context, Connection(context, _server.ServiceUrl), references, folder.FolderNumber);

        // On failure, the assertion message joins the connector's user errors.
        Assert.True(uploaded == ActionResult.Success, string.Join("; ", context.UserErrors));
        var stored = Assert.Single(_server.Documents);
        // The expected name combines the base name of the Summary value with the extension of the
        // uploaded scan.pdf, giving "Letter 7.pdf". The user is the Username setting.
        Assert.Equal(("Letter 7.pdf", "%PDF-1.4 letter 7", "clerk"), (stored.FileName, System.Text.Encoding.UTF8.GetString(stored.Content), stored.User));
        // The record keys are the server's field names. Folders is an array whose first entry's
        // folder value is the folder number the upload was given.
        Assert.Equal(("LETTER", "INT", "Open", "Letter 7.docx", "2026/0042"),
            (stored.Record["contentType"]?.ToString(), stored.Record["docType"]?.ToString(), stored.Record["status"]?.ToString(),
             stored.Record["summary"]?.ToString(), stored.Record["folders"]?[0]?["folder"]?.ToString()));
        // The single document reference the upload adds carries the server's record id.
        Assert.Equal(stored.RecId, references.Single().InternalValue);

        // The routing server's browse of the folder (the service connector of the same assembly) lists it with the folder's sub-folders.
        var sub_folder = _server.AddFolder("2026/0042/1", "Replies", folder.RecId);
        // The using declaration disposes this second connector when the test ends.
        using var service = new ServiceConnector(typeof(PriraTor.Connectors.FentaRen.AltusEcm.Client.Connector), CONNECTOR_ID, OAuth2Services.Add);
        var browse = service.Action<IBrowse>("DocumentAndFolder");
        // The authorisation argument is passed as null!. The action settings ask for both
        // documents and folders under the folder's RecId.
        var children = await browse.GetChildrenAsync(service.Context,
            service.ConnectionSettings(("ServiceUrl", _server.ServiceUrl), ("ClientId", "PriraTor"), ("ClientSecret", "s3cret"), ("Username", "clerk")), null!,
            service.ActionSettings(browse, ("BrowseDocuments", "true"), ("BrowseFolders", "true")), folder.RecId, CancellationToken.None);

        Assert.True(children.Status == StatusCodes.Success, string.Join(';', children.Errors ?? []));
        // The order is part of the assertion: the sub-folder is listed before the uploaded
        // document.
        Assert.Equal([sub_folder.RecId, stored.RecId], children.Children!.Select(node => node.Id));
    }

    [Fact]
    public async Task Wrong_settings_get_the_connectors_own_errors()
    {
        var folder = _server.AddFolder("2026/0042", "Correspondence");
        var context = new ApplicationContext(_connector.Services.CreateScope().ServiceProvider);

        // No Service URL: the client is not made.
        Assert.Equal(ActionResult.Failed, await Upload(context, Connection(context, ""), new DocumentReferences(), folder.FolderNumber));
        // The single user error begins with the exception type name raised when the service URL is
        // empty.
        Assert.StartsWith("System.ArgumentNullException", Assert.Single(context.UserErrors));

        // A wrong client secret: the token endpoint refuses it and the upload is not sent.
        context.UserErrors.Clear();
        // The named argument replaces only the secret; all other settings stay valid.
        Assert.Equal(ActionResult.Failed, await Upload(context, Connection(context, _server.ServiceUrl, secret: "wrong"), new DocumentReferences(), folder.FolderNumber));
        // Exactly one message is reported, and the empty document list shows nothing reached the
        // server.
        Assert.Equal(["Not authorised."], context.UserErrors);
        Assert.Empty(_server.Documents);
    }
}
