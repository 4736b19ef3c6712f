/*
 * Writes one blank separator page to a temp TIFF through BlankPageWriter and checks the file with
 * LibTiff. The constructor installs the ImagXpress engine before each test, and Dispose deletes
 * the per-test temp folder. The licensing dependency is replaced by an Unlock that does nothing.
 */
using System.Drawing;
using BitMiracle.LibTiff.Classic;
using Drarivan.ImagXpressSdk;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Drawing;
using PriraTor.Images.Drarivan;

namespace Imaging.Tests.PriraTorImages;

/// <summary>
/// The separator page an import writes (ImportRenderer: an A4 page at 100 dpi, black, TIFF) is
/// made through the image layer and the ImagXpress face over its engine stand-in.
/// </summary>
public class BlankPageWriterTests : IDisposable
{
    private sealed class NoUnlock : IImagXpressLicensing
    {
        public void Unlock(ImagXpress imagxpress)
        {
        }
    }

    private readonly string _folder = Directory.CreateTempSubdirectory("blank-page").FullName;

    public BlankPageWriterTests() => Drarivan.ImagXpressEngine.ImagXpressEngine.Install();

    public void Dispose() => Directory.Delete(_folder, true);

    [Fact]
    public void A_separator_page_is_written_at_the_paper_size_and_resolution_in_one_colour()
    {
        var path = Path.Combine(_folder, "separator.tif");
        new BlankPageWriter(new ImagXpressFactory(new NoUnlock()), NullLogger.Instance)
            .SaveBlankPage(path, PaperSizes.A4, new Dpi(100), Color.Black, ImageXFormat.Tiff);

        var a4 = StandardPaperSizes.GetSupportedPaperDetails(PaperSizes.A4);
        using var tiff = Tiff.Open(path, "r");
        // The expected pixel size is the paper's inches times 100 dpi, truncated to whole pixels.
        // One bit per sample and one directory mean a single bitonal page.
        Assert.Equal(((int)(a4.PaperWidthInches * 100), (int)(a4.PaperLengthInches * 100), 1, 1),
            (tiff.GetField(TiffTag.IMAGEWIDTH)[0].ToInt(), tiff.GetField(TiffTag.IMAGELENGTH)[0].ToInt(),
             tiff.GetField(TiffTag.BITSPERSAMPLE)[0].ToInt(), tiff.NumberOfDirectories()));

        var row = new byte[tiff.ScanlineSize()];
        tiff.ReadScanline(row, 0);
        // In a 1-bit TIFF, black is stored as set bits (0xFF bytes) when the photometric is
        // MINISWHITE, and as clear bits otherwise, so the test accepts either.
        var black = (Photometric)tiff.GetField(TiffTag.PHOTOMETRIC)[0].ToInt() == Photometric.MINISWHITE ? (byte)0xFF : (byte)0;
        // The last byte is skipped because it may hold padding bits past the row's width.
        Assert.All(row.Take(row.Length - 1), b => Assert.Equal(black, b));
    }
}
