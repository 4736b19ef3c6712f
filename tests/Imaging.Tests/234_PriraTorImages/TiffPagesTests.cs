/*
 * Builds a small multi-page bitonal TIFF with LibTiff, then reads it back through ImagXpress. The
 * tests check the page count, the per-page image info, and ImageSplitter, which writes whole pages
 * or regions of a page to new files named by a callback. Each test makes its own ImagXpress
 * instance after the constructor installs the engine, and files go into a temp folder that Dispose
 * deletes. FirstPixelIsBlack reads the written files back with LibTiff to confirm the pixels
 * survived.
 */
using BitMiracle.LibTiff.Classic;
using Drarivan.ImagXpressSdk;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Enhancements.Drarivan;

namespace Imaging.Tests.PriraTorImages;

/// <summary>
/// Opens a TIFF made for the test, counts its pages and writes them back through the image layer
/// (234) over the ImagXpress face (127) and its engine stand-in.
/// </summary>
public class TiffPagesTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory("imaging-tests").FullName;

    public TiffPagesTests()
    {
        Drarivan.ImagXpressEngine.ImagXpressEngine.Install();
    }

    public void Dispose() => Directory.Delete(_folder, true);

    /// <summary>Writes a bitonal TIFF whose page n is 100 + 10n pixels wide: the left half black (0 bits), the right half white.</summary>
    private string MakeTiff(int pages)
    {
        // The file name is always the same, so each test makes only one source.
        var path = Path.Combine(_folder, "source.tif");
        using var tiff = Tiff.Open(path, "w");
        for (int page = 1; page <= pages; page++)
        {
            // The width grows with the page (110, 120, 130), so each written page can be matched
            // to its source page by width.
            int width = 100 + 10 * page, height = 80;
            tiff.SetField(TiffTag.IMAGEWIDTH, width);
            tiff.SetField(TiffTag.IMAGELENGTH, height);
            tiff.SetField(TiffTag.BITSPERSAMPLE, 1);
            tiff.SetField(TiffTag.SAMPLESPERPIXEL, 1);
            tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISBLACK);
            // Group 4 fax compression works on 1-bit data, which the bits-per-sample of 1
            // provides.
            tiff.SetField(TiffTag.COMPRESSION, BitMiracle.LibTiff.Classic.Compression.CCITTFAX4);
            tiff.SetField(TiffTag.XRESOLUTION, 200.0);
            tiff.SetField(TiffTag.YRESOLUTION, 200.0);
            tiff.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
            // One strip holds the whole page, so every row written goes into it.
            tiff.SetField(TiffTag.ROWSPERSTRIP, height);
            // Each row needs one bit per pixel, rounded up to whole bytes: 110 pixels take 14
            // bytes.
            var row = new byte[(width + 7) / 8];
            // Bits are packed most significant first, so pixel x is bit 0x80 >> (x & 7) of byte x
            // >> 3; for x = 60 that is byte 7, mask 0x08. Under MINISBLACK the set right half is
            // white and the clear left half black.
            for (int x = width / 2; x < width; x++) row[x >> 3] |= (byte)(0x80 >> (x & 7));
            for (int y = 0; y < height; y++) tiff.WriteScanline(row, y);
            // WriteDirectory ends the current page so the next loop pass starts a new one.
            tiff.WriteDirectory();
        }
        return path;
    }

    private static ImageSaveOptions TiffSaveOptions()
    {
        // Builds TIFF save options with the given compression: bitonal pages use Group 4, and
        // grayscale and colour use LZW.
        SaveOptions Tiff(Drarivan.ImagXpressSdk.Compression compression)
        {
            var options = new SaveOptions { Format = ImageXFormat.Tiff };
            options.Tiff.Compression = compression;
            return options;
        }
        return new ImageSaveOptions
        {
            BitonalSaveOptions = Tiff(Drarivan.ImagXpressSdk.Compression.Group4),
            GrayscaleSaveOptions = Tiff(Drarivan.ImagXpressSdk.Compression.Lzw),
            ColourSaveOptions = Tiff(Drarivan.ImagXpressSdk.Compression.Lzw),
        };
    }

    [Fact]
    public void Pages_are_counted_read_and_written_back_one_file_a_page()
    {
        var source = MakeTiff(3);
        using var imagxpress = new ImagXpress();

        using (var opened = ImageX.FromFile(imagxpress, source, 1))
            Assert.Equal(3, opened.PageCount);

        // Page 2 is 100 + 20 = 120 pixels wide and keeps the 200 dpi written into the source.
        var info = new ImageInfoFromFile(imagxpress, new FilePageReference(2, source)).Query();
        Assert.Equal((120, 80, 1), (info.ImageWidth, info.ImageHeight, info.ImageBPP));
        Assert.Equal(200, info.Dpi.Horizontal);

        var splitter = new ImageSplitter(imagxpress, NullLogger.Instance);
        var written = new List<IFilePageReference>();
        for (int page = 1; page <= 3; page++)
        {
            // With no region percentages each call writes one whole page, and the name callback
            // uses the page number so the files do not overwrite each other.
            var pages = splitter.SplitImagePages(new FilePageReference(page, source),
                (file, index) => Path.Combine(_folder, $"page{file.PageNumber}.tif"),
                null, null, false, TiffSaveOptions());
            Assert.NotNull(pages);
            written.AddRange(pages);
        }

        Assert.Equal(3, written.Count);
        for (int page = 1; page <= 3; page++)
        {
            using var copy = ImageX.FromFile(imagxpress, written[page - 1].Path, 1);
            // Each written file holds one page with its source page's width, height and 1 bit per
            // pixel.
            Assert.Equal((1, 100 + 10 * page, 80, 1), (copy.PageCount, copy.Width, copy.Height, copy.ImageXData.BitsPerPixel));
        }
    }

    [Fact]
    public void A_split_page_is_cut_into_regions_that_keep_the_pixels()
    {
        var source = MakeTiff(1);
        using var imagxpress = new ImagXpress();
        var splitter = new ImageSplitter(imagxpress, NullLogger.Instance);

        // One column split at 50% of 110 pixels: the left region is all black, the right all white.
        var regions = splitter.SplitImagePages(new FilePageReference(1, source),
            (file, index) => Path.Combine(_folder, $"region{index}.tif"),
            null, new List<decimal> { 50 }, false, TiffSaveOptions());

        // One cut at 50 % yields two regions, each 110 / 2 = 55 pixels wide.
        Assert.Equal(2, regions.Count);
        Assert.Equal(new[] { 55, 55 }, regions.Select(r => ImageX.QueryFile(imagxpress, r.Path, 1).Width));
        // The source's left half is black and its right half white, so only the left region starts
        // with a black pixel.
        Assert.Equal(new[] { true, false }, regions.Select(r => FirstPixelIsBlack(r.Path)));
    }

    [Fact]
    public void A_page_past_the_end_is_not_split()
    {
        var source = MakeTiff(2);
        using var imagxpress = new ImagXpress();
        var splitter = new ImageSplitter(imagxpress, NullLogger.Instance);

        // Asking for page 3 of a two-page file throws from the info query, while the splitter
        // returns null instead of throwing and writes no file.
        Assert.Throws<ImageXException>(() => new ImageInfoFromFile(imagxpress, new FilePageReference(3, source)).Query());
        Assert.Null(splitter.SplitImagePages(new FilePageReference(3, source),
            (file, index) => Path.Combine(_folder, "never.tif"), null, null, false, TiffSaveOptions()));
        Assert.False(File.Exists(Path.Combine(_folder, "never.tif")));
    }

    private static bool FirstPixelIsBlack(string path)
    {
        using var tiff = Tiff.Open(path, "r");
        var row = new byte[tiff.ScanlineSize()];
        tiff.ReadScanline(row, 0);
        // The first pixel of a row is the top bit of its first byte.
        bool set = (row[0] & 0x80) != 0;
        var photometric = (Photometric)tiff.GetField(TiffTag.PHOTOMETRIC)[0].ToInt();
        // A set bit means black only under MINISWHITE; under MINISBLACK a clear bit is black, so
        // the result is flipped.
        return photometric == Photometric.MINISWHITE ? set : !set;
    }
}
