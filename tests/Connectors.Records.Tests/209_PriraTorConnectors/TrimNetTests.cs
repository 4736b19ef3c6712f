/*
 * Exercises the connector's service-side upload and record search against a local workgroup test
 * server. The server holds one database, id 45, which InitializeAsync seeds with a Document record
 * type and a location that logs in as clerk. Upload first asks the connector for its built-in
 * upload fields, capturing each AddField call through the FieldDefinitions proxy. It then sends
 * one value per captured field, so the request carries every field the connector defined. The
 * tests read the database's Record entries and stored documents directly. The Collection attribute
 * keeps this class from running in parallel with other classes in the same xUnit collection.
 */
using System.Reflection;
using Connectors.Tests.Shared;
using PriraTor.ConnectorHost.Client;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Stubs.TrimWorkgroupService;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;

namespace Connectors.Records.Tests.TrimNet;

/// <summary>
/// The TRIM .NET connector's service side (209), loaded through its manifest: a document uploaded with its title and
/// record type to the stand-in workgroup server (stubs/TrimWorkgroupService, reached through the stand-in SDK
/// stubs/TRIM.SDK) is stored as a numbered record with its electronic document and found again by the record search.
/// </summary>
[Collection("TrimNet")]
public sealed class TrimNetTests : IAsyncLifetime, IDisposable
{
    private const string CONNECTOR_ID = "TrimNet";
    private readonly string _folder = Directory.CreateTempSubdirectory("trimnet").FullName;
    private readonly ServiceConnector _connector = new(typeof(PriraTor.Connectors.TrimNet.NetClient.RecordsManagerClient), CONNECTOR_ID);
    private TrimWorkgroupServer _server = null!;
    /// <summary>
    /// The only database on the server; any id other than 45 in Connection reaches no database.
    /// </summary>
    private TrimWorkgroupServer.Database _database = null!;

    public async Task InitializeAsync()
    {
        _server = await TrimWorkgroupServer.StartAsync();
        _database = _server.AddDatabase("45", "Records", "clerk", "s3cret");
        // The record type's name matches the "Record Type" value that Upload sends.
        _database.Add("RecordType", ("Name", "Document"), ("UsualBehaviour", "Document"));
        // A location that logs in as clerk, the user the connection signs in with.
        _database.Add("Location", ("Surname", "Clerk"), ("SortName", "Clerk"), ("LogsInAs", "clerk"));
    }

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    private PriraTor.Connectors.Sdk.Service.ISettings Connection(string database_id = "45", string password = "s3cret") =>
        _connector.ConnectionSettings(("WorkgroupServerUrl", _server.Url), ("DatabaseId", database_id),
            ("AuthenticationMethod", "Explicit Windows Authentication"), ("Username", "clerk"), ("Password", password));

    private async Task<PriraTor.Connectors.Sdk.Service.ActionResult> Upload(PriraTor.Connectors.Sdk.Service.ISettings connection, DocumentReferences references,
        params (string Name, string Value)[] more_values)
    {
        var document = Path.Combine(_folder, "minutes-12.pdf");
        File.WriteAllText(document, "%PDF-1.4 minutes 12");
        var upload = _connector.Action<IUpload>("UploadDocument");
        // Every builtin field the connector defines, as the host sends them: the title and record type given, the rest empty.
        var definitions = DispatchProxy.Create<IFieldSetDefinition, FieldDefinitions>();
        await upload.GetBuiltinUploadFieldsAsync(_connector.Context, connection, new ClientAuthorisation(), _connector.ActionSettings(upload), definitions, CancellationToken.None);
        var values = new Dictionary<string, string> { ["Title"] = "Board minutes 12", ["Record Type"] = "Document" };
        // Extra values replace the defaults or add new names. Names the connector did not define
        // are dropped, because the field list below is built from the definitions.
        foreach (var (name, value) in more_values) values[name] = value;
        // The cast through object works because the generated proxy derives from FieldDefinitions.
        var fields = ServiceFieldSets.Of(((FieldDefinitions)(object)definitions).Fields.Select(field =>
            (field.Name, values.GetValueOrDefault(field.Name, ""), field.Definition)));
        return await upload.UploadDocumentAsync(_connector.Context, connection, new ClientAuthorisation(), _connector.ActionSettings(upload),
            fields, document, string.Empty, references, CancellationToken.None);
    }

    /// <summary>Records the fields a connector defines (AddField), each as a definition answering what was given.</summary>
    public class FieldDefinitions : DispatchProxy
    {
        public List<(string Name, IReadOnlyTargetFieldDefinition Definition)> Fields { get; } = [];

        protected override object? Invoke(MethodInfo? method, object?[]? args)
        {
            // Every other member of the interface is ignored and answers its return type's
            // default.
            if (method!.Name == nameof(IFieldSetDefinition.AddField))
            {
                var definition = DispatchProxy.Create<IReadOnlyTargetFieldDefinition, Values>();
                ((Values)(object)definition).Of = method.GetParameters().Select(parameter => parameter.Name!).Zip(args!)
                    .ToDictionary(pair => pair.First, pair => pair.Second);
                Fields.Add(((string)args![0]!, definition));
            }
            return Default(method.ReturnType);
        }

        /// <summary>
        /// Void and reference types get null, and value types a zeroed instance, for example false
        /// for a bool or 0 for an int.
        /// </summary>
        private static object? Default(Type type) => type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;

        public class Values : DispatchProxy
        {
            public Dictionary<string, object?> Of { get; set; } = [];

            /// <summary>
            /// Each property getter maps to one AddField parameter by name, and both required-value
            /// getters read the same argument. A getter whose parameter name is missing from Of
            /// throws from the dictionary indexer.
            /// </summary>
            protected override object? Invoke(MethodInfo? method, object?[]? args) => method!.Name switch
            {
                "get_Name" => Of["name"],
                "get_StaticValueDefault" => Of["static_value_default"],
                "get_DefaultToStaticValue" => Of["default_to_static_value"],
                "get_FieldTypes" => Of["field_types"],
                "get_DefaultFieldType" => Of["selected_type"],
                "get_SystemMaxLength" => Of["system_max_length"],
                "get_UserMaxLengthDefault" => Of["user_max_length_default"],
                "get_ValueRequired" or "get_ValueRequiredDefault" => Of["value_required_default"],
                _ => Default(method.ReturnType)
            };
        }
    }

    [Fact]
    public async Task Uploaded_document_is_stored_as_a_record_and_found_by_the_record_search()
    {
        var references = new DocumentReferences();

        var result = await Upload(Connection(), references);

        Assert.True(result.Status == StatusCodes.Success, string.Join(';', result.Errors ?? []));
        // Exactly one record: the upload created no other record.
        var record = Assert.Single(_database.Of("Record"));
        Assert.Equal("Board minutes 12", record.Values["Title"]);
        // The electronic document is kept apart from the record values, keyed by the record's Uri.
        Assert.Equal("%PDF-1.4 minutes 12", System.Text.Encoding.UTF8.GetString(_database.Documents[record.Uri].Content));
        // Contains rather than Single, since the references may hold more than one entry; one of
        // them must be the record number.
        Assert.Contains(references, reference => reference.InternalValue == record.Values["Number"]);

        var search = _connector.Action<ISearch>("Record");
        // The filter matches a word of the title: "minutes" is one word of "Board minutes 12".
        var query = new SearchQuery("Record", LogicalOperators.And, [new SearchFilter("TitleWord", FilterOperators.Contains, "minutes")]);
        var found = await search.SearchNodesAsync(_connector.Context, Connection(), new ClientAuthorisation(),
            _connector.ActionSettings(search), query, "", CancellationToken.None);

        Assert.True(found.Status == StatusCodes.Success, string.Join(';', found.Errors ?? []));
        var node = Assert.Single(found.Nodes!);
        // The search node's id is the record number, and its name is the title.
        Assert.Equal((record.Values["Number"], "Board minutes 12"), (node.Id, node.Name));
    }

    [Fact]
    public async Task A_chosen_record_number_that_is_not_in_use_is_given_to_the_new_record()
    {
        // "Record Number Pattern" is one of the built-in fields, so Upload passes it through. No
        // record uses BM/12 yet, so it becomes the new record's number.
        var result = await Upload(Connection(), new DocumentReferences(), ("Record Number Pattern", "BM/12"));

        Assert.True(result.Status == StatusCodes.Success, string.Join(';', result.Errors ?? []));
        Assert.Equal("BM/12", Assert.Single(_database.Of("Record")).Values["Number"]);
    }

    [Fact]
    public async Task A_related_record_without_fields_leaves_the_filed_upload_a_success()
    {
        // A related record is given only a name and a type, with its other parts empty; the filed
        // record still counts as a success.
        var result = await Upload(Connection(), new DocumentReferences(), ("Create Related Records", "Annex||Document||||"));

        Assert.True(result.Status == StatusCodes.Success, string.Join(';', result.Errors ?? []));
        Assert.Equal("Board minutes 12", Assert.Single(_database.Of("Record")).Values["Title"]);
    }

    [Fact]
    public async Task Wrong_settings_get_the_connectors_connect_failed_status()
    {
        // Database 99 was never added to the server.
        var unknown_database = await Upload(Connection(database_id: "99"), new DocumentReferences());
        Assert.Equal(StatusCodes.ConnectFailed, unknown_database.Status);
        Assert.Contains("Database 99 not found", Assert.Single(unknown_database.Errors!));

        var wrong_password = await Upload(Connection(password: "wrong"), new DocumentReferences());
        Assert.Equal(StatusCodes.ConnectFailed, wrong_password.Status);
        Assert.Contains("Authentication failed", Assert.Single(wrong_password.Errors!));

        // Neither failed attempt created a record.
        Assert.Empty(_database.Of("Record"));
    }
}
