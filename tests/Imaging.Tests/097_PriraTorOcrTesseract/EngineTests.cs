using BitMiracle.LibTiff.Classic;
using PriraTor.Ocr.Tesseract;

namespace Imaging.Tests.PriraTorOcrTesseract;

/// <summary>
/// The OCR engine's page calls reach the Tesseract engine (here its stand-in, which recognises
/// nothing) and hand back what it finds.
/// </summary>
public class EngineTests : IDisposable
{
    private readonly string _dataPath = Directory.CreateTempSubdirectory("tessdata").FullName;

    public void Dispose() => Directory.Delete(_dataPath, true);

    private static MemoryStream TiffPage(int width, int height)
    {
        var stream = new MemoryStream();
        using (var tiff = Tiff.ClientOpen("page", "w", stream, new TiffStream()))
        {
            tiff.SetField(TiffTag.IMAGEWIDTH, width);
            tiff.SetField(TiffTag.IMAGELENGTH, height);
            tiff.SetField(TiffTag.BITSPERSAMPLE, 8);
            tiff.SetField(TiffTag.SAMPLESPERPIXEL, 1);
            tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISBLACK);
            tiff.SetField(TiffTag.ROWSPERSTRIP, height);
            var row = new byte[width];
            for (int y = 0; y < height; y++) tiff.WriteScanline(row, y);
            tiff.WriteDirectory();
            tiff.Flush();
        }
        return new MemoryStream(stream.ToArray());
    }

    [Fact]
    public void A_page_goes_through_the_engine_and_its_deskewed_image_replaces_the_stream()
    {
        File.WriteAllText(Path.Combine(_dataPath, "eng.traineddata"), string.Empty);
        using var engine = new Engine(_dataPath);
        using var page = TiffPage(64, 32);

        Assert.Empty(engine.OcrTiffPage(page));
        Assert.Equal((0, 0f), engine.DeterminePageRotation(page));

        var original = page.ToArray();
        var (angle, confidence, size) = engine.DeskewTiffImage(page);
        Assert.Equal((0f, 0f, new System.Drawing.Size(64, 32)), (angle, confidence, size));
        Assert.Equal(0, page.Position);
        Assert.Equal(original, page.ToArray());
    }

    [Fact]
    public void An_unreadable_page_is_reported_as_a_failure_not_thrown()
    {
        File.WriteAllText(Path.Combine(_dataPath, "eng.traineddata"), string.Empty);
        using var engine = new Engine(_dataPath);
        using var not_a_tiff = new MemoryStream(new byte[] { 1, 2, 3 });

        Assert.Equal((0, -1f), engine.DeterminePageRotation(not_a_tiff));
        Assert.Equal((0f, -1f, System.Drawing.Size.Empty), engine.DeskewTiffImage(not_a_tiff));
        Assert.Equal(new byte[] { 1, 2, 3 }, not_a_tiff.ToArray());
    }

    [Fact]
    public void The_engine_needs_the_english_trained_data()
    {
        Assert.ThrowsAny<Exception>(() => new Engine(_dataPath));
    }
}
