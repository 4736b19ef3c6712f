using PriraTor.Ocr.Tesseract;

namespace Imaging.Tests.PriraTorOcrTesseract;

/// <summary>
/// The OCR engine's failure path: an unreadable page is reported, not thrown, and leaves the
/// caller's stream alone.
/// </summary>
public class EngineTests : IDisposable
{
    private readonly string _dataPath = Directory.CreateTempSubdirectory("tessdata").FullName;

    public void Dispose() => Directory.Delete(_dataPath, true);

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
}
