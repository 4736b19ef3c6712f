/*
 * Runs the Tesseract Engine over a blank Group 4 page built by BitonalTiff. Its data folder is a
 * fresh temporary directory holding an empty eng.traineddata, deleted in Dispose. Each test
 * creates its own engine. DeskewTiffImage returns three values, and only its size is checked here,
 * except for bytes that are not a TIFF, where all three are compared.
 */
using BitMiracle.LibTiff.Classic;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Ocr.Tesseract;

namespace WebApps.Tests.OcrTesseract;

/// <summary>
/// The web app's Tesseract engine over the engine stand-in (stubs/Tesseract, which finds no skew):
/// a deskewed page replaces the caller's page and its size comes back; an unreadable page is
/// reported, not thrown.
/// </summary>
public sealed class EngineTests : IDisposable
{
    private readonly string _dataPath = Directory.CreateTempSubdirectory("tessdata").FullName;

    /// <summary>
    /// The language file is provided only by name; it has no content.
    /// </summary>
    public EngineTests() => File.WriteAllText(Path.Combine(_dataPath, "eng.traineddata"), string.Empty);

    public void Dispose() => Directory.Delete(_dataPath, true);

    private static MemoryStream BitonalTiff(int width, int height)
    {
        var stream = new MemoryStream();
        using (var tiff = Tiff.ClientOpen("page", "w", stream, new KeepOpen()))
        {
            tiff.SetField(TiffTag.IMAGEWIDTH, width);
            tiff.SetField(TiffTag.IMAGELENGTH, height);
            tiff.SetField(TiffTag.BITSPERSAMPLE, 1);
            tiff.SetField(TiffTag.SAMPLESPERPIXEL, 1);
            tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISWHITE);
            tiff.SetField(TiffTag.COMPRESSION, Compression.CCITTFAX4);
            tiff.SetField(TiffTag.ROWSPERSTRIP, height);
            for (int y = 0; y < height; y++)
                tiff.WriteScanline(new byte[(width + 7) / 8], y);
        }
        stream.Position = 0;
        return stream;
    }

    [Fact]
    public void A_deskewed_page_is_written_back_to_the_callers_stream_with_its_size()
    {
        using var engine = new Engine(_dataPath, NullLogger.Instance);
        using var page = BitonalTiff(40, 30);
        // The stream starts at 5 rather than 0, so the later check for 0 shows the engine rewinds
        // the stream after writing the page back.
        page.Position = 5;

        var (_, _, size) = engine.DeskewTiffImage(page);

        Assert.Equal(new System.Drawing.Size(40, 30), size);
        Assert.Equal(0, page.Position);
        using var reread = Tiff.ClientOpen("page", "r", page, new KeepOpen());
        Assert.Equal(40, reread.GetField(TiffTag.IMAGEWIDTH)[0].ToInt());
    }

    [Fact]
    public void An_unreadable_page_is_reported_as_a_failure_not_thrown()
    {
        using var engine = new Engine(_dataPath, NullLogger.Instance);
        using var notATiff = new MemoryStream(new byte[] { 1, 2, 3 });

        // For three bytes that are not a TIFF, rotation is expected as (0, -1) and deskew as (0,
        // -1, empty size), with no exception.
        Assert.Equal((0, -1f), engine.DeterminePageRotation(notATiff));
        Assert.Equal((0f, -1f, System.Drawing.Size.Empty), engine.DeskewTiffImage(notATiff));
    }
}
