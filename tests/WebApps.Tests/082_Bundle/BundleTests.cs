/*
 * Writes bundle files to a fresh temporary path, disposes the bundle, reopens the same path and
 * checks that what was written comes back. Each file-based test deletes its file in a finally
 * block. Most tests run the same steps against both indexed and form bundles by way of Open. Two
 * more cover the archive bundle, which is kept in a memory stream instead of a file. The Write and
 * ReadAll helpers dispose the stream they are handed, so each stream opened here is finished with
 * once it has been written or read.
 */
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement.Bundle.Archive;
using PriraTor.WebApps.FileManagement.Bundle.Indexed;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using NodaTime;

namespace WebApps.Tests.Bundle;

public class BundleTests
{
    /// <summary>
    /// Disposing the reader also disposes the stream it reads, so a stream passed here cannot be
    /// used afterwards.
    /// </summary>
    private static string ReadAll(Stream stream)
    {
        using var reader = new StreamReader(stream);
        return reader.ReadToEnd();
    }

    /// <summary>
    /// Disposing the writer flushes the text into the stream and then closes the stream, so the
    /// content is in place by the time the bundle entry is closed.
    /// </summary>
    private static void Write(Stream stream, string text)
    {
        using var writer = new StreamWriter(stream);
        writer.Write(text);
    }

    [Fact]
    public async Task An_indexed_bundle_keeps_subject_attachments_metadata_and_history_in_its_file()
    {
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ewb");
        try
        {
            string id;
            // This using block must end before the same path is reopened, so that disposal has
            // written the bundle to its file.
            using (var bundle = new IndexedBundle(path))
            {
                IBundle b = bundle;
                await b.Subject.Create("invoice.pdf");
                Write(b.Subject.Open(), "subject bytes");
                Write(b.Attachments.Create("note.txt").Open(), "note");
                b.Metadata.Add(new SingleMetadataItem("customer", "ACME"));
                b.History.Add(new HistoryEvent { Timestamp = Instant.FromUtc(2026, 1, 2, 3, 4), Type = "Scanned", User = "ann" });
                // The id is kept so the test can check that the reopened file carries the same
                // bundle identity.
                id = b.Info.Id;
            }

            using (var reopened = new IndexedBundle(path))
            {
                IBundle b = reopened;
                Assert.Equal(id, b.Info.Id);
                Assert.Equal("invoice.pdf", b.Subject.Name);
                Assert.Equal("subject bytes", ReadAll(b.Subject.Open()));
                var note = Assert.Single(b.Attachments, a => a.Info.Name == "note.txt");
                Assert.Equal("note", ReadAll(note.Open()));
                Assert.Equal("ACME", Assert.IsType<SingleMetadataItem>(b.Metadata["customer"]).Value);
                var scanned = Assert.Single(b.History);
                Assert.Equal(("Scanned", "ann"), (scanned.Type, scanned.User));
            }
        }
        finally
        {
            File.Delete(path);
        }
    }

    /// <summary>
    /// Any kind other than "form" opens an indexed bundle. Callers cast the result to IDisposable
    /// for the using block and to IBundle for its parts.
    /// </summary>
    private static IBundle Open(string kind, string path) =>
        kind == "form" ? new PriraTor.WebApps.FileManagement.Bundle.Forms.FormBundle(path) : new IndexedBundle(path);

    [Theory]
    [InlineData("indexed")]
    [InlineData("form")]
    public void An_attachment_keeps_what_is_written_after_a_flush_and_may_be_closed_twice(string kind)
    {
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ewb");
        try
        {
            using (var bundle = (IDisposable)Open(kind, path))
            {
                var stream = ((IBundle)bundle).Attachments.Create("log.txt").Open();
                var writer = new StreamWriter(stream);
                writer.Write("first ");
                // Flushing part-way and then disposing both the writer and the stream closes the
                // stream twice. The bundle's stream must tolerate that without losing the text
                // written after the flush.
                writer.Flush();
                writer.Write("second");
                writer.Dispose();
                stream.Dispose();
            }

            using (var reopened = (IDisposable)Open(kind, path))
                Assert.Equal("first second", ReadAll(Assert.Single(((IBundle)reopened).Attachments).Open()));
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Theory]
    [InlineData("indexed")]
    [InlineData("form")]
    public void An_artefact_keeps_what_is_written_after_a_flush_and_may_be_closed_twice(string kind)
    {
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ewb");
        try
        {
            using (var bundle = (IDisposable)Open(kind, path))
            {
                var stream = ((IBundle)bundle).Artefacts.Create("form.pdf").Open();
                var writer = new StreamWriter(stream);
                writer.Write("first ");
                writer.Flush();
                writer.Write("second");
                writer.Dispose();
                stream.Dispose();
            }

            using (var reopened = (IDisposable)Open(kind, path))
                Assert.Equal("first second", ReadAll(Assert.Single(((IBundle)reopened).Artefacts).Open()));
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Theory]
    [InlineData("indexed", "artefact")]
    [InlineData("form", "artefact")]
    [InlineData("indexed", "attachment")]
    [InlineData("form", "attachment")]
    public void A_stored_artefact_or_attachment_grows_when_more_is_written(string kind, string part)
    {
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ewb");
        // Chooses artefacts or attachments according to part. It creates a new entry when create
        // is true, and otherwise takes the single entry the reopened bundle holds.
        Stream open(IBundle bundle, bool create) => part == "artefact"
            ? (create ? bundle.Artefacts.Create("form.pdf") : Assert.Single(bundle.Artefacts)).Open()
            : (create ? bundle.Attachments.Create("note.txt") : Assert.Single(bundle.Attachments)).Open();
        try
        {
            using (var bundle = (IDisposable)Open(kind, path))
                Write(open((IBundle)bundle, true), "stored");

            using (var reopened = (IDisposable)Open(kind, path))
            {
                var stream = open((IBundle)reopened, false);
                // Seeking to the end before writing makes the new text append. Writing from
                // position 0 would overwrite the stored text instead.
                stream.Seek(0, SeekOrigin.End);
                Write(stream, " and more");
            }

            using (var reopened = (IDisposable)Open(kind, path))
                Assert.Equal("stored and more", ReadAll(open((IBundle)reopened, false)));
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Theory]
    [InlineData("indexed")]
    [InlineData("form")]
    public void Setting_metadata_by_an_existing_id_replaces_the_item(string kind)
    {
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ewb");
        try
        {
            using (var bundle = (IDisposable)Open(kind, path))
            {
                var metadata = ((IBundle)bundle).Metadata;
                metadata.Add(new SingleMetadataItem("customer", "ACME"));
                // Setting an id that is already present replaces that item, so the reopened bundle
                // holds a single item carrying the second value.
                metadata["customer"] = new SingleMetadataItem("customer", "Globex");
            }

            using (var reopened = (IDisposable)Open(kind, path))
                Assert.Equal("Globex", Assert.IsType<SingleMetadataItem>(Assert.Single(((IBundle)reopened).Metadata)).Value);
        }
        finally
        {
            File.Delete(path);
        }
    }

#pragma warning disable CS0618 // the archive bundle is kept for reading older bundles
    [Fact]
    public void An_archive_bundle_writes_its_parts_into_the_zip_and_reads_them_back()
    {
        var zip = new MemoryStream();
        string id;
        // The memory stream stays usable after the bundle is disposed, because it is rewound and
        // opened again below.
        using (var bundle = ArchiveBundle.Create(zip))
        {
            Write(bundle.Attachments.Create("page1.tif").Open(), "tiff");
            bundle.Metadata.Add(new SingleMetadataItem("batch", "42"));
            bundle.History.Add(new HistoryEvent { Timestamp = Instant.FromUtc(2026, 5, 6, 7, 8), Type = "Exported", User = "bob" });
            id = bundle.Info.Id;
        }

        zip.Position = 0;
        // Reopens the zip from its start in read-only mode. The timestamp check also confirms that
        // history times survive the round trip through the zip.
        using var reopened = ArchiveBundle.Open(zip, @readonly: true);
        Assert.Equal(id, reopened.Info.Id);
        var page = Assert.Single(reopened.Attachments);
        Assert.Equal("page1.tif", page.Info.Name);
        Assert.Equal("tiff", ReadAll(page.Open()));
        Assert.Equal("42", Assert.IsType<SingleMetadataItem>(reopened.Metadata["batch"]).Value);
        var exported = Assert.Single(reopened.History);
        Assert.Equal(("Exported", "bob", Instant.FromUtc(2026, 5, 6, 7, 8)), (exported.Type, exported.User, exported.Timestamp));
    }

    [Fact]
    public void A_read_only_archive_bundle_refuses_new_attachments()
    {
        var zip = new MemoryStream();
        // Creating a bundle and disposing it at once leaves a zip that Open can read, with no
        // parts in it.
        using (ArchiveBundle.Create(zip))
        {
        }

        zip.Position = 0;
        using var reopened = ArchiveBundle.Open(zip, @readonly: true);
        // A bundle opened read-only refuses to create an attachment, throwing
        // InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => reopened.Attachments.Create("late.txt"));
    }
#pragma warning restore CS0618
}
