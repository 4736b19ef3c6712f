/*
 * Drives the HP Records Manager connector through the client SDK's async upload and lookup
 * adapters against TrimStore, whose static methods keep state shared by every test. The
 * constructor registers database "45" with a record type and a user field, and Dispose clears the
 * store. Each test makes an ApplicationContext from a new service scope and builds every settings
 * object from the relevant action's own definitions. Results are only Success or Error, so the
 * error text is read from context.UserErrors. Fields reproduces the host's field-set mapping so
 * the connector receives builtin fields next to a user-custom field.
 */
using Connectors.Tests.ConnectorHost;
using Connectors.Tests.Shared;
using Interop.TRIMSDK;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.ConnectorHost.Client;
using PriraTor.ConnectorHost.Client.Mappers;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using ActionResult = PriraTor.Connectors.Sdk.Client.ActionResult;
using ISettings = PriraTor.Connectors.Sdk.Client.ISettings;
using HostContracts = PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

namespace Connectors.Records.Tests.HPRecordsManager;

/// <summary>
/// The HP Records Manager connector over the records system's COM SDK (126), loaded through its manifest, against the
/// SDK's in-memory stand-in (stubs/Interop.TRIMSDK): a document uploaded with its title, record type and a user field
/// is stored as a numbered record and found again by the lookup query; an unknown database id gets the connector's
/// own error.
/// </summary>
public sealed class HPRecordsManagerTests : IDisposable
{
    private const string CONNECTOR_ID = "HP.RecordsManager";

    /// <summary>
    /// A temp folder per test instance for the local document file.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("hprm").FullName;
    // The connector classes are internal: a public type of the assembly names it.
    private readonly ManifestConnector _connector = new(typeof(PriraTor.Connectors.HPRecordsManager.Library.RecordsManagerClient), CONNECTOR_ID);

    public HPRecordsManagerTests()
    {
        TrimStore.AddDatabase("45", "Records", "clerk");
        TrimStore.AddRecordType("45", "Document");
        // This name must match the user-custom definition in Fields and the lookup's SearchField.
        TrimStore.AddUserField("45", "Client Reference", ufUserFieldFormats.ufString);
    }

    public void Dispose()
    {
        _connector.Dispose();
        // Clearing is needed because TrimStore is static and would otherwise carry records into
        // the next test.
        TrimStore.Clear();
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// The database id is the only setting a test changes; "99" is used because it was never
    /// registered.
    /// </summary>
    private ISettings Connection(ApplicationContext context, string database_id = "45") =>
        Settings.Of(_connector.Instance.SettingDefinitions, context, ("DatabaseId", database_id), ("ImpersonateLogin", ""));

    /// <summary>The upload's field set as the host maps it: builtin fields and the record type's user field.</summary>
    private static IFieldSet Fields(string title, string client_reference)
    {
        (string Name, string Value)[] builtin = [("Title", title), ("Record Type", "Document"), ("Container", ""), ("Finalise Record", "")];
        // Builtin definitions are made by name only.
        var definitions = builtin.Select(field => Contracts.FieldDefinition(field.Name)).ToList();
        // The user-custom flag is what separates the record type's user field from the builtin
        // ones.
        definitions.Add(Contracts.FieldDefinition("Client Reference", is_user_custom: true));
        // Values stay in the same order as the definitions, because the Select below pairs them by
        // index.
        var values = builtin.Select(field => field.Value).Append(client_reference).ToList();
        // A single root set with no children, converted by FieldSetMapper into the client-side
        // IFieldSet the connector receives.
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
        // The host hands the connector's upload and browse actions in through their async adapters.
        var upload = _connector.Action<IAsyncUploadDocument>("UploadDocument");
        // The upload's settings come from its own definitions with no overrides, and
        // NullDocumentInfo.Instance is passed as the document info.
        return await upload.UploadDocumentAsync(context, connection, Settings.Of(upload.SettingDefinitions, context),
            Fields("Letter to J. Smith", "CR-7"), document, string.Empty, references, NullDocumentInfo.Instance, CancellationToken.None);
    }

    [Fact]
    public async Task Uploaded_document_is_stored_as_a_record_with_its_fields_and_found_by_the_lookup_query()
    {
        // A new scope per test keeps UserErrors and any scoped services separate between tests.
        var context = new ApplicationContext(_connector.Services.CreateScope().ServiceProvider);
        var references = new DocumentReferences();

        var uploaded = await Upload(context, Connection(context), references);

        Assert.True(uploaded == ActionResult.Success, string.Join("; ", context.UserErrors));
        var stored = Assert.Single(TrimStore.RecordsOf("45"));
        Assert.Equal(("Letter to J. Smith", "pdf", "%PDF-1.4 letter 7", "CR-7"),
            (stored.Title, stored.Extension, System.Text.Encoding.UTF8.GetString(stored.Document), stored.UserFields["Client Reference"]));
        // Upload adds two references in order: the record number, then its Uri as a string.
        Assert.Equal([stored.Number, stored.Uri.ToString()], references.Select(reference => reference.InternalValue));

        var lookup = _connector.Action<IAsyncKfiBrowse>("LookupQuery");
        var display = new List<string>();
        // Matching records are formatted with ReturnFormat and added to the display list.
        var found = await lookup.GetFieldValuesAsync(context, Connection(context),
            Settings.Of(lookup.SettingDefinitions, context, ("SearchField", "Client Reference"), ("SearchOperator", "Equals"), ("SearchValue", "CR-7"),
                ("ReturnFormat", "{Number} - {Title}")), display, [], CancellationToken.None);

        Assert.True(found == ActionResult.Success, string.Join("; ", context.UserErrors));
        Assert.Equal([$"{stored.Number} - Letter to J. Smith"], display);
    }

    [Fact]
    public async Task An_unknown_database_gets_the_connectors_own_error()
    {
        var context = new ApplicationContext(_connector.Services.CreateScope().ServiceProvider);

        // The failure shows only as Error; its text is in UserErrors.
        Assert.Equal(ActionResult.Error, await Upload(context, Connection(context, database_id: "99"), new DocumentReferences()));

        Assert.Equal(["Connect failed - Could not find Database Id 99."], context.UserErrors);
        // A failed connect must store no record.
        Assert.Empty(TrimStore.RecordsOf("45"));
    }

    [Fact]
    public void A_record_number_after_the_title_separator_is_kept_as_the_record_number()
    {
        // The value has a title, then " - ", then a number; the part after the separator is
        // expected as the record number, and the uri comes back 0.
        PriraTor.Connectors.HPRecordsManager.Library.CommonFunctions.ExtractRecordIdentifierFromValue("Letter to J. Smith - REC/7", out var number, out var uri);

        Assert.Equal(("REC/7", 0), (number, uri));
    }
}
