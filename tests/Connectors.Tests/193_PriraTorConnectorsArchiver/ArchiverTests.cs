/*
 * Exercises the archiver in-process through ManifestConnector instead of the connector host,
 * calling its upload action directly with settings built from the connector's own definitions. The
 * connection setting ArchivePath points into the test's temp folder; the upload copies the
 * document there and records the archive's state in store.xml. The tests check the stored copy and
 * its document id, and the field names offered afterwards. They also check that a second connector
 * instance continues the stored size, and that a failed folder creation is not remembered. The
 * Upload helper repeats one upload with a fresh context and a one-field set.
 */
using Connectors.Tests.Shared;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.ConnectorHost.Client;

namespace Connectors.Tests.Archiver;

/// <summary>The archiver, loaded through its manifest, filing documents into a local archive folder.</summary>
public sealed class ArchiverTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory("archiver").FullName;
    /// <summary>
    /// The second argument is the connector id looked up in the manifest.
    /// </summary>
    private readonly ManifestConnector _connector = new(typeof(PriraTor.Connectors.Archiver.Client.Connector), "PriraTor Archiver");

    public void Dispose()
    {
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    [Fact]
    public async Task Upload_files_the_document_and_the_archive_then_offers_its_field_names()
    {
        var context = new ApplicationContext();
        var upload = _connector.Action<IAsyncUploadDocument>("UploadDocument");
        // Settings.Of fills values from the definitions and overrides only the pairs given, here
        // the archive folder.
        var connection = Settings.Of(_connector.Instance.SettingDefinitions, context, ("ArchivePath", Path.Combine(_folder, "archive")));
        var upload_settings = Settings.Of(upload.SettingDefinitions, context);

        var document = Path.Combine(_folder, "scan.pdf");
        File.WriteAllText(document, "%PDF-1.4 archived");
        var references = new DocumentReferences();

        var result = await upload.UploadDocumentAsync(context, connection, upload_settings, FieldSets.Of(true, ("Invoice", "17"), ("Customer", "Acme")),
                                                      document, string.Empty, references, NullDocumentInfo.Instance, CancellationToken.None);

        // Compared with == inside Assert.True so a failure prints the context's log instead of two
        // enum values.
        Assert.True(result == ActionResult.Success, context.Log.ToString());
        // Searching all subdirectories finds the copy whatever layout the archive uses, and Single
        // proves there is exactly one.
        var stored = Directory.GetFiles(Path.Combine(_folder, "archive"), "*.pdf", SearchOption.AllDirectories);
        Assert.Equal("%PDF-1.4 archived", File.ReadAllText(Assert.Single(stored)));
        // The first document filed into a new archive gets DOCID 0.
        Assert.Equal("0", references["DOCID"].InternalValue);

        var custom_fields = FieldSets.EmptyCustomFields();
        // Asked with an empty field set, the action offers the names used in the earlier upload,
        // in the order they were sent.
        var lookup = await upload.GetCustomUploadFieldsAsync(context, connection, upload_settings, FieldSets.Of(true), custom_fields, CancellationToken.None);

        Assert.Equal(ActionResult.Success, lookup);
        Assert.Equal(["Invoice", "Customer"], custom_fields.Select(field => field.Name));
    }

    [Fact]
    public async Task A_reopened_archive_adds_to_the_size_it_stored()
    {
        var archive = Path.Combine(_folder, "archive");
        Assert.True(await Upload(_connector, archive, "first.pdf") == ActionResult.Success);
        var first_size = StoredSize(archive);

        // A second connector instance on the same folder must read the stored size back; had it
        // started from zero, the size after its upload would not exceed the first.
        using (var reopened = new ManifestConnector(typeof(PriraTor.Connectors.Archiver.Client.Connector), "PriraTor Archiver"))
        {
            Assert.True(await Upload(reopened, archive, "second.pdf") == ActionResult.Success);
        }

        Assert.True(StoredSize(archive) > first_size);
    }

    [Fact]
    public async Task An_archive_folder_that_could_not_be_made_is_tried_again_on_the_next_upload()
    {
        var archive = Path.Combine(_folder, "archive");
        // A file sitting at the archive path makes creating the folder fail, so the upload reports
        // Error.
        File.WriteAllText(archive, "a file where the archive folder goes");
        Assert.Equal(ActionResult.Error, await Upload(_connector, archive, "first.pdf"));

        File.Delete(archive);

        // This is the same connector instance: the upload succeeds once the file is gone, so the
        // earlier failure did not stick.
        Assert.True(await Upload(_connector, archive, "second.pdf") == ActionResult.Success);
    }

    private async Task<ActionResult> Upload(ManifestConnector connector, string archive, string name)
    {
        var context = new ApplicationContext();
        var upload = connector.Action<IAsyncUploadDocument>("UploadDocument");
        var document = Path.Combine(_folder, name);
        // The content includes the name, so every uploaded document has bytes of its own.
        File.WriteAllText(document, "%PDF-1.4 " + name);
        return await upload.UploadDocumentAsync(context, Settings.Of(connector.Instance.SettingDefinitions, context, ("ArchivePath", archive)),
                                                Settings.Of(upload.SettingDefinitions, context), FieldSets.Of(true, ("Invoice", "17")),
                                                document, string.Empty, new DocumentReferences(), NullDocumentInfo.Instance, CancellationToken.None);
    }

    /// <summary>
    /// Reads the size recorded in store.xml; Single throws unless the element occurs exactly once,
    /// and Parse fails on anything but a non-negative number.
    /// </summary>
    private static ulong StoredSize(string archive) =>
        ulong.Parse(System.Xml.Linq.XDocument.Load(Path.Combine(archive, "store.xml")).Descendants("BeltafenArchiveSizeInBytes").Single().Value);
}
