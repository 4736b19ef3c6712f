/*
 * Runs the Azure Blob Storage connector's output and import actions, loaded through its manifest,
 * against an Azurite blob service created for each test instance. Blobs are checked directly with
 * the Azure SDK's BlobContainerClient. Each test first creates the "scans" container with the same
 * client, and the connector is given only the container's name. The first test chains the two
 * actions: the import fetches the blob the output wrote and then removes it from the container.
 */
using Azure.Storage.Blobs;
using Connectors.Tests.Shared;
using PriraTor.ConnectorHost.Client;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using WebApps.Integrations.Tests;

namespace Connectors.Tests.AzureBlobStorage;

/// <summary>The Azure Blob Storage connector, loaded through its manifest, against Azurite (azurite-blob) on 127.0.0.1.</summary>
public sealed class AzureBlobStorageTests : IDisposable
{
    /// <summary>
    /// Loaded by name with throwOnError true, so a missing connector assembly or type fails the
    /// class's static setup.
    /// </summary>
    private static readonly Type ConnectorType =
        Type.GetType("PriraTor.Connectors.AzureBlobStorage.Connector, PriraTor.Connectors.AzureBlobStorage", true)!;

    private readonly Azurite _azurite = new();
    private readonly string _folder = Directory.CreateTempSubdirectory("azureblob").FullName;

    public void Dispose()
    {
        _azurite.Dispose();
        Directory.Delete(_folder, true);
    }

    [Fact]
    public async Task Output_uploads_the_document_into_the_folder_and_the_import_fetches_it_back()
    {
        // The container must exist before the output runs; the test creates it itself rather than
        // relying on the connector.
        await new BlobContainerClient(_azurite.ConnectionString, "scans").CreateAsync();
        var document = Path.Combine(_folder, "invoice-17.pdf");
        File.WriteAllText(document, "%PDF-1.4 invoice");
        (string, string)[] connection = [("AuthenticationMethod", "Account Connection String"), ("ConnectionString", _azurite.ConnectionString)];

        using var connector = new ManifestConnector(ConnectorType, "AzureBlobStorage");
        var context = new ApplicationContext(connector.Services);
        var output = connector.Action<IJobOutputDocument>("OutputDocument");
        var references = new DocumentReferences();
        // The blob name is OutputFolder joined to the document's file name, giving
        // "inbox/2026/invoice-17.pdf", which is checked below.
        var result = output.OutputDocument(context, Settings.Of(connector.Instance.SettingDefinitions, context, connection),
            Settings.Of(output.SettingDefinitions, context, ("Container", "scans"), ("OutputFolder", "inbox/2026")), document, references, NullDocumentInfo.Instance);

        Assert.True(result == ActionResult.Accept, string.Join(';', context.UserErrors));
        var blob = new BlobContainerClient(_azurite.ConnectionString, "scans").GetBlobClient("inbox/2026/invoice-17.pdf");
        // Content.ToString() reads the downloaded bytes as UTF-8 text for comparison with what was
        // written.
        Assert.Equal("%PDF-1.4 invoice", (await blob.DownloadContentAsync()).Value.Content.ToString());

        var import = connector.Action<IJobImportDocuments>("ImportDocuments");
        var target = Directory.CreateDirectory(Path.Combine(_folder, "imported")).FullName;
        // Imports "*.pdf" from the same folder into a new "imported" sub folder, passing null for
        // the second pattern list.
        var imported = await import.ImportDocumentsAsync(context, Settings.Of(connector.Instance.SettingDefinitions, context, connection),
            Settings.Of(import.SettingDefinitions, context, ("Container", "scans"), ("ImportFolder", "inbox/2026"), ("FileCountLimit", "0")),
            ["*.pdf"], null, target, CancellationToken.None);

        Assert.True(imported.Result == ActionProviderResult.Accepted, imported.ErrorMessage);
        Assert.Equal("%PDF-1.4 invoice", File.ReadAllText(Path.Combine(target, "invoice-17.pdf")));
        // After the import fetches the blob, it no longer exists in the container.
        Assert.False(await blob.ExistsAsync());
    }

    [Fact]
    public async Task Output_into_a_folder_ending_in_a_slash_names_the_blob_with_one_separator()
    {
        var container = new BlobContainerClient(_azurite.ConnectionString, "scans");
        await container.CreateAsync();
        var document = Path.Combine(_folder, "invoice-18.pdf");
        File.WriteAllText(document, "%PDF-1.4 invoice");

        using var connector = new ManifestConnector(ConnectorType, "AzureBlobStorage");
        var context = new ApplicationContext(connector.Services);
        var output = connector.Action<IJobOutputDocument>("OutputDocument");
        var result = output.OutputDocument(context, Settings.Of(connector.Instance.SettingDefinitions, context, ("AuthenticationMethod", "Account Connection String"), ("ConnectionString", _azurite.ConnectionString)),
            Settings.Of(output.SettingDefinitions, context, ("Container", "scans"), ("OutputFolder", "inbox/")), document, new DocumentReferences(), NullDocumentInfo.Instance);

        Assert.True(result == ActionResult.Accept, string.Join(';', context.UserErrors));
        Assert.True(await container.GetBlobClient("inbox/invoice-18.pdf").ExistsAsync());
    }
}
