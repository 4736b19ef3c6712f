/*
 * Runs the CSV creator inside a real connector host over gRPC and checks what it writes to disk.
 * Each test gets its own temp folder and a host fixture built from the connector's assembly.
 * UploadRequest builds the request both uploads share, so only the document and the field pairs
 * vary. The first test walks through the manifest, the actions and two appends into one CSV. The
 * second asks for the built-in field definition with no settings at all.
 */
using Connectors.Tests.ConnectorHost;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

namespace Connectors.Tests.CsvCreator;

/// <summary>The CSV creator, loaded by the connector host through its manifest.</summary>
public sealed class CsvCreatorTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance per test, so each test writes into a fresh folder.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("csvcreator").FullName;
    private readonly ConnectorHostFixture _host = new(typeof(PriraTor.Connectors.CsvCreator.Client.Connector).Assembly.Location);

    public void Dispose()
    {
        // The host is stopped first; the folder is then removed with everything the connector
        // wrote into it.
        _host.Dispose();
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// The out subfolder is never created here, and the first test finding the CSV there shows the
    /// connector creates it. With CreateHeader true and Append, a second upload to the same CSV
    /// adds its row below the existing ones.
    /// </summary>
    private UploadDocumentRequest UploadRequest(string document, params (string, string)[] fields) => new()
    {
        ConnectorId = "CSV Creator",
        ActionId = "UploadDocument",
        Context = Contracts.Context(),
        ConnectionSettings = [],
        UploadSettings =
        [
            Contracts.Setting("OutputFolder", Path.Combine(_folder, "out")),
            Contracts.Setting("CreateHeader", "true"),
            Contracts.Setting("ExistingBehaviour", "Append"),
        ],
        FieldSet = Contracts.FieldSet(fields),
        DocumentPath = document,
        IndexFilePath = string.Empty
    };

    [Fact]
    public async Task Host_lists_the_connector_from_its_manifest_and_the_upload_writes_the_csv()
    {
        var manifest = _host.Client<IConnectorHostService>().GenerateManifest();
        Assert.True(manifest.IsSuccess, manifest.ErrorInfo?.Message);
        Assert.Contains(manifest.Value!.ClientConnectors, connector => connector.Id == "CSV Creator");

        var actions = _host.Client<IConnectorService>().GetActions(new GetConnectorActionsRequest { ConnectorId = "CSV Creator", Context = Contracts.Context() });
        Assert.Equal(ClientActionTypes.UploadDocument, Assert.Single(actions.Value!).ActionType);

        var document = Path.Combine(_folder, "invoice-17.pdf");
        File.WriteAllText(document, "%PDF-1.4 test");

        var upload = _host.Client<IUploadDocumentService>();
        // Field names carry the row and column index before the header text, so
        // Line[1]:Column[2]:Customer puts its value in the second column under the header
        // Customer.
        var first = await upload.UploadDocumentAsync(UploadRequest(document, ("Line[1]:Column[1]:Number", "17"), ("Line[1]:Column[2]:Customer", "Acme, Ltd")), CancellationToken.None);
        var second = await upload.UploadDocumentAsync(UploadRequest(document, ("Line[1]:Column[1]:Number", "18"), ("Line[1]:Column[2]:Customer", "Bolt")), CancellationToken.None);

        Assert.True(first.IsSuccess, first.ErrorInfo?.Message);
        Assert.Equal(ActionResult.UserAccepted, first.Value!.ActionResult);
        Assert.Equal(ActionResult.UserAccepted, second.Value!.ActionResult);

        // The CSV takes the document's name with a .csv extension: invoice-17.pdf becomes
        // invoice-17.csv in the out folder, shared by both uploads.
        var csv = Path.Combine(_folder, "out", "invoice-17.csv");
        Assert.Equal(Path.ChangeExtension(csv, null) + ".csv", first.Value.DocumentReferences.Single().InternalValue);
        // There is only one header line although both requests ask for a header. Every value is
        // quoted, so the comma inside the first customer value stays in its column.
        Assert.Equal(["\"Number\",\"Customer\"", "\"17\",\"Acme, Ltd\"", "\"18\",\"Bolt\""], File.ReadAllLines(csv), StringComparer.Ordinal);
    }

    [Fact]
    public void Builtin_fields_answer_from_the_connector()
    {
        // Empty connection and upload settings are enough; the answer says any field name may be
        // typed and String is the only type.
        var result = _host.Client<IUploadDocumentService>().GetBuiltinUploadFields(new GetBuiltInUploadFieldsRequest
        {
            ConnectorId = "CSV Creator",
            ActionId = "UploadDocument",
            Context = Contracts.Context(),
            ConnectionSettings = [],
            UploadSettings = []
        });

        Assert.True(result.IsSuccess, result.ErrorInfo?.Message);
        Assert.True(result.Value!.FieldSetDefinition.AllowArbitraryFieldNameEntry);
        Assert.Equal(["String"], result.Value.FieldSetDefinition.AvailableFieldTypes);
    }
}
