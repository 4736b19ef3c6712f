/*
 * Runs the file-system connector two ways: through the connector host fixture's job-output service
 * contract, and in one test in-process through ManifestConnector's routing action. Each test
 * instance gets its own temporary folder and host. A test writes a source document into that
 * folder, then Output builds the request that targets a nested out/2026 folder beneath it. The
 * tests then check the written path, its content and the results the conflict option gives.
 */
using Connectors.Tests.ConnectorHost;
using Connectors.Tests.Shared;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

namespace Connectors.Tests.FileSystem;

/// <summary>The file-system connector in the connector host, loaded through its manifest, writing to a local folder.</summary>
public sealed class FileSystemTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory("filesystem").FullName;
    /// <summary>
    /// The host loads the connector from its assembly's file location and finds it by the
    /// ConnectorId "FileSystem" carried in each request.
    /// </summary>
    private readonly ConnectorHostFixture _host = new(typeof(PriraTor.Connectors.FileSystem.Client.Connector).Assembly.Location);

    public void Dispose()
    {
        // The host is stopped first, then the recursive delete removes the source document and
        // every written output together.
        _host.Dispose();
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// The connection settings are empty strings, because a local target folder needs no server or
    /// logon. The conflict option is passed by its name, one of the values the settings test
    /// expects.
    /// </summary>
    private JobOutputDocumentRequest Output(string document, string conflict_option) => new()
    {
        ConnectorId = "FileSystem",
        ActionId = "OutputDocument",
        Context = Contracts.Context(),
        ConnectionSettings = [Contracts.Setting("Server", ""), Contracts.Setting("Username", ""), Contracts.Setting("Password", "")],
        OutputSettings = [Contracts.Setting("TargetFolder", Path.Combine(_folder, "out", "2026")), Contracts.Setting("FileConflictOption", conflict_option)],
        DocumentPath = document
    };

    [Fact]
    public void Output_writes_the_document_to_the_folder_and_handles_a_name_conflict_by_its_option()
    {
        var document = Path.Combine(_folder, "letter.pdf");
        File.WriteAllText(document, "%PDF-1.4 letter");
        var service = _host.Client<IJobOutputDocumentService>();

        // The order of these three calls matters. The first writes out/2026/letter.pdf, the second
        // finds that name taken and fails under Abort, and the third under SubVersion writes
        // beside it under another name.
        var first = service.OutputDocument(Output(document, "Abort"));
        var aborted = service.OutputDocument(Output(document, "Abort"));
        var versioned = service.OutputDocument(Output(document, "SubVersion"));

        Assert.True(first.IsSuccess, first.ErrorInfo?.Message);
        Assert.Equal(ActionResult.UserAccepted, first.Value!.ActionResult);
        var written = Path.Combine(_folder, "out", "2026", "letter.pdf");
        Assert.Equal(written, first.Value.DocumentReferences.Single().InternalValue);
        Assert.Equal("%PDF-1.4 letter", File.ReadAllText(written));

        Assert.Equal(ActionResult.Error, aborted.Value!.ActionResult);
        Assert.Contains(aborted.Value.UserErrorMessages!, message => message.Contains("already exists"));

        Assert.Equal(ActionResult.UserAccepted, versioned.Value!.ActionResult);
        var version = versioned.Value.DocumentReferences.Single().InternalValue;
        // A different path with the same content shows that SubVersion kept the first file and
        // wrote a second copy.
        Assert.NotEqual(written, version);
        Assert.Equal("%PDF-1.4 letter", File.ReadAllText(version));
    }

    [Fact]
    public void Output_and_routed_output_reference_the_written_file_by_its_path()
    {
        var document = Path.Combine(_folder, "letter.pdf");
        File.WriteAllText(document, "%PDF-1.4 letter");
        var output = _host.Client<IJobOutputDocumentService>().OutputDocument(Output(document, "SubVersion"));

        // The routing action runs in-process with an unattended ApplicationContext instead of
        // going through the host.
        using var connector = new ManifestConnector(typeof(PriraTor.Connectors.FileSystem.Client.Connector), "FileSystem");
        var route = connector.Action<PriraTor.Connectors.Sdk.Client.Actions.IRoutingOutputDocument>("RouteOutputDocument");
        var context = new ApplicationContext();
        var references = new PriraTor.ConnectorHost.Client.DocumentReferences();
        // Routing into its own "routed" folder avoids a clash with the file written above, so the
        // name stays letter.pdf.
        var routed = route.OutputDocument(context, Settings.Of(connector.Instance.SettingDefinitions, context),
            Settings.Of(route.SettingDefinitions, context, ("TargetFolder", Path.Combine(_folder, "routed")), ("FileConflictOption", "SubVersion")),
            document, references, PriraTor.ConnectorHost.Client.NullDocumentInfo.Instance);

        Assert.True(output.IsSuccess, output.ErrorInfo?.Message);
        // The host contract and the in-process SDK each report the reference as a DocumentUri,
        // each in its own enum type.
        Assert.Equal(DocumentReferenceTypes.DocumentUri, output.Value!.DocumentReferences.Single().ReferenceType);
        Assert.Equal(PriraTor.Connectors.Sdk.Client.ActionResult.Success, routed);
        Assert.Equal(Path.Combine(_folder, "routed", "letter.pdf"), references[0].InternalValue);
        Assert.Equal(PriraTor.Connectors.Sdk.Core.DocumentReferenceTypes.DocumentUri, references[0].ReferenceType);
    }

    [Fact]
    public void Output_settings_offer_the_conflict_options()
    {
        var result = _host.Client<IJobOutputDocumentService>().GetSettingDefinitions(new GetActionSettingDefinitionsRequest
        {
            ConnectorId = "FileSystem",
            ActionId = "OutputDocument",
            Context = Contracts.Context()
        });

        Assert.True(result.IsSuccess, result.ErrorInfo?.Message);
        var conflict = result.Value!.Single(setting => setting.Id == "FileConflictOption");
        // The order of the lookup values is compared as well as their names.
        Assert.Equal(["Abort", "Overwrite", "SubVersion"], conflict.LookupValues);
        Assert.Equal("Abort", conflict.DefaultValue);
    }
}
