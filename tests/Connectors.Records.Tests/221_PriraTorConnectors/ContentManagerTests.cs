/*
 * Runs the connector's client-side record upload and records lookup query against a local content
 * manager test server. The server is seeded with a Document record type that has one user field,
 * Client Reference, stored under the key clientReference. Fields builds the field set as a host
 * contract and maps it through FieldSetMapper, the way the host sends it. Upload sends that field
 * set with a small PDF-like file from a per-instance temp folder. Each test makes its own
 * ApplicationContext over a new service scope. Client actions return only a result code, so
 * failures are read from the context's UserErrors.
 */
using Connectors.Tests.ConnectorHost;
using Connectors.Tests.Shared;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.ConnectorHost.Client;
using PriraTor.ConnectorHost.Client.Mappers;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using Stubs.ContentManagerService;
using ActionResult = PriraTor.Connectors.Sdk.Client.ActionResult;
using ISettings = PriraTor.Connectors.Sdk.Client.ISettings;
using HostContracts = PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

namespace Connectors.Records.Tests.QuabeVexContentManager;

/// <summary>The QuabeVex Content Manager connector, loaded through its manifest: a document uploaded as a new record
/// to the stand-in is found again by the records lookup query.</summary>
public sealed class ContentManagerTests : IAsyncLifetime, IDisposable
{
    private const string CONNECTOR_ID = "QuabeVex.ContentManager";

    private readonly string _folder = Directory.CreateTempSubdirectory("contentmanager").FullName;
    // The connector classes are internal: a public type of the assembly names it.
    private readonly ManifestConnector _connector = new(typeof(PriraTor.Connectors.QuabeVex.ContentManager.Service.Actions.Uploads.UploadFieldTypes), CONNECTOR_ID);
    private ContentManagerServer _server = null!;

    public async Task InitializeAsync()
    {
        _server = await ContentManagerServer.StartAsync("clerk", "s3cret");
        // Gives the user field's name, the key it is stored under and its type; the first test
        // reads the value back under that key.
        _server.AddRecordType("Document", ("Client Reference", "clientReference", "String"));
    }

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    private ISettings Connection(ApplicationContext context, string password = "s3cret") =>
        Settings.Of(_connector.Instance.SettingDefinitions, context, ("ServiceBaseUrl", _server.ServiceUrl), ("AuthenticationType", "Basic"),
            ("Username", "clerk"), ("Password", password));

    /// <summary>The upload's field set as the host maps it: the built-in fields and one user field of the record type.</summary>
    private static IFieldSet Fields(string title, string client_reference)
    {
        (string Name, string Value)[] builtin = [("Title", title), ("Title (Structured Part)", ""), ("Record Type", "Document"), ("Container", ""),
            ("Finalise", ""), ("AssigneeLoc", ""), ("Security Caveat", ""), ("Security Level", "")];
        // Definitions and values are parallel lists: the eight built-in fields sit at indices 0 to
        // 7, and the user field at 8, whose value is the client reference appended last.
        var definitions = builtin.Select(field => Contracts.FieldDefinition(field.Name)).ToList();
        definitions.Add(Contracts.FieldDefinition("Client Reference", is_user_custom: true));
        var values = builtin.Select(field => field.Value).Append(client_reference).ToList();
        // The mapper turns the host contract into the client-side IFieldSet the action expects;
        // the root set has no nested field sets.
        return FieldSetMapper.Map(new HostContracts.FieldSet
        {
            Name = "Root", IsIgnored = false, Definition = Contracts.FieldSetDefinition("Root", definitions), FieldSets = [],
            Fields = definitions.Select((definition, index) => Contracts.Field(definition, values[index])).ToList()
        });
    }

    private async Task<ActionResult> Upload(ApplicationContext context, ISettings connection, DocumentReferences references)
    {
        var document = Path.Combine(_folder, "letter.pdf");
        File.WriteAllText(document, "%PDF-1.4 letter 7");
        var upload = _connector.Action<IAsyncUploadDocument>("NewRecord");
        // All of the action's own settings are left at their defaults, and
        // NullDocumentInfo.Instance is passed as the document information.
        return await upload.UploadDocumentAsync(context, connection, Settings.Of(upload.SettingDefinitions, context),
            Fields("Letter to J. Smith", "CR-7"), document, string.Empty, references, NullDocumentInfo.Instance, CancellationToken.None);
    }

    [Fact]
    public async Task Uploaded_document_is_stored_as_a_record_with_its_fields_and_found_by_the_records_lookup()
    {
        // A new context over a new scope for each test, so UserErrors holds only this test's
        // messages.
        var context = new ApplicationContext(_connector.Services.CreateScope().ServiceProvider);
        var references = new DocumentReferences();

        var uploaded = await Upload(context, Connection(context), references);

        Assert.True(uploaded == ActionResult.Success, string.Join("; ", context.UserErrors));
        var stored = Assert.Single(_server.Records);
        Assert.Equal(("Letter to J. Smith", "letter.pdf", "%PDF-1.4 letter 7", "clerk", "CR-7"),
            (stored.Title, stored.FileName, System.Text.Encoding.UTF8.GetString(stored.Content), stored.User, stored.Fields["clientReference"]));
        // Two references, in order: the record number, then the record Uri as text.
        Assert.Equal([stored.Number, stored.Uri.ToString()], references.Select(reference => reference.InternalValue));

        // The records lookup finds it by its user field and answers the lookup's return format.
        var lookup = _connector.Action<IAsyncKfiBrowse>("LookupRecordsQuery");
        var display = new List<string>();
        // The query matches the user field by its key. The return format fills in the record's
        // number and title, so the one match gives one display line: the number, a dash, then the
        // title.
        var found = await lookup.ShowBrowseDialogAsync(context, Connection(context),
            Settings.Of(lookup.SettingDefinitions, context, ("Query", "clientReference:CR-7"), ("ReturnFormat", "{Number} - {Title}")), display, [], CancellationToken.None);

        Assert.True(found == ActionResult.Success, string.Join("; ", context.UserErrors));
        Assert.Equal([$"{stored.Number} - Letter to J. Smith"], display);
    }

    [Fact]
    public async Task A_wrong_password_gets_the_connectors_own_error()
    {
        var context = new ApplicationContext(_connector.Services.CreateScope().ServiceProvider);

        // On failure the action returns Failed and reports the message through the context
        // instead.
        Assert.Equal(ActionResult.Failed, await Upload(context, Connection(context, password: "wrong"), new DocumentReferences()));

        Assert.Equal(["Create record failed, Error=The user name or password is incorrect."], context.UserErrors);
        // Nothing reached the server.
        Assert.Empty(_server.Records);
    }
}
