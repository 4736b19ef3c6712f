/*
 * Writes an entry through an archive opened by the proxy factory, then reopens the same memory
 * stream and reads the entry back.
 */
using System.IO.Compression;
using PriraTor.Abstractions.Archive;

namespace WebApps.Tests.Archive;

public class ArchiveProxyTests
{
    [Fact]
    public void Entries_written_through_the_proxy_are_found_again_after_reopening()
    {
        var stream = new MemoryStream();
        using (var archive = new ArchiveProxyFactory().Open(stream))
        {
            // The writer is disposed when this block ends, before the archive, so its content is
            // flushed into the entry.
            using var writer = new StreamWriter(archive.CreateEntry("metadata.xml").Open());
            writer.Write("<Metadata/>");
        }

        using var reopened = new ArchiveProxyFactory().Open(stream);
        var entry = reopened.GetEntry("metadata.xml");
        Assert.NotNull(entry);
        Assert.Same(reopened, entry.Archive);
        using var reader = new StreamReader(entry.Open());
        Assert.Equal("<Metadata/>", reader.ReadToEnd());
        Assert.Null(reopened.GetEntry("missing.xml"));
        Assert.Equal(ZipArchiveMode.Update, reopened.Mode);
    }

    [Fact]
    public void A_null_stream_is_refused()
    {
        // Assert.Throws matches the exact type, so an ArgumentNullException would fail this test.
        Assert.Throws<ArgumentException>(() => new ArchiveProxyFactory().Open(null));
    }
}
