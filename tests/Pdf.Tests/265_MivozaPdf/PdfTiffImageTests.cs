/*
 * Builds small TIFFs in memory with LibTiff and imports them as PDF images. Each image is drawn
 * over a red page, and the document is saved, reopened and rendered at 72 dpi, so one pixel is one
 * point; the test then samples pixels. The last test goes the other way: it extracts an image from
 * a hand-written page, saves it as a Zip-compressed TIFF and reads the rows back with LibTiff.
 * BilevelTiff also supplies the raw Group 4 data used by the image rendering tests.
 */
using BitMiracle.LibTiff.Classic;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering.RenderingSurfaces;
using Pdf.Tests.MivozaPdfRendering;
using static Pdf.Tests.MivozaPdfRendering.PdfImageRenderingTests;

namespace Pdf.Tests.MivozaPdf;

public class PdfTiffImageTests
{
    /// <summary>An 8x2 bilevel WhiteIsZero TIFF whose left four pixels of each row are black.</summary>
    internal static byte[] BilevelTiff(Compression compression)
    {
        var data = new MemoryStream();
        using (var tiff = Tiff.ClientOpen("test", "w", data, new TiffStream()))
        {
            tiff.SetField(TiffTag.IMAGEWIDTH, 8);
            tiff.SetField(TiffTag.IMAGELENGTH, 2);
            tiff.SetField(TiffTag.BITSPERSAMPLE, 1);
            tiff.SetField(TiffTag.SAMPLESPERPIXEL, 1);
            // Both rows go into one strip, so a reader that takes only strip 0 gets the whole
            // image.
            tiff.SetField(TiffTag.ROWSPERSTRIP, 2);
            tiff.SetField(TiffTag.XRESOLUTION, 200.0);
            tiff.SetField(TiffTag.YRESOLUTION, 200.0);
            tiff.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
            // MinIsWhite makes 1 bits black, which is why 0xF0 below gives black on the left.
            tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISWHITE);
            tiff.SetField(TiffTag.COMPRESSION, compression);
            // One byte holds the eight 1-bit pixels of a row, high bit first: 0xF0 is 1111 0000,
            // so four black pixels come before four white ones.
            tiff.WriteScanline(new byte[] { 0xF0 }, 0);
            tiff.WriteScanline(new byte[] { 0xF0 }, 1);
            tiff.WriteDirectory();
        }
        // This runs after the using block, once the directory is written and the Tiff disposed;
        // MemoryStream.ToArray works even on a closed stream.
        return data.ToArray();
    }

    /// <summary>Draws the image at (100, 100) 200x100 over a red page, saves, reopens and renders it at 72 dpi.</summary>
    private static PdfArgbIntRenderingSurface Rendered(PdfImage image)
    {
        var document = new PdfFixedDocument();
        var page = document.Pages.Add();
        // If the image left its white pixels unpainted, the red fill would show through there
        // instead of white.
        page.Graphics.DrawRectangle(new PdfBrush(new PdfRgbColor(255, 0, 0)), 0, 0, 612, 792);
        page.Graphics.DrawImage(image, 100, 100, 200, 100);
        var saved = new MemoryStream();
        // Saving and reopening makes the renderer read the image back from the written PDF rather
        // than from the object built in memory.
        document.Save(saved);
        return PdfImageRenderingTests.Render(new PdfFixedDocument(new MemoryStream(saved.ToArray())));
    }

    [Theory]
    [InlineData(Compression.CCITTFAX4)]
    [InlineData(Compression.LZW)]
    public void A_bilevel_tiff_becomes_a_ccitt_image_that_renders_black_where_the_tiff_is_black(Compression compression)
    {
        var image = new PdfTiffImage(new MemoryStream(BilevelTiff(compression)));

        Assert.Equal(8, image.Width);
        Assert.Equal(2, image.Height);
        Assert.Equal(200, image.SourceXResolution);
        var surface = Rendered(image);
        // The eight columns are stretched over 200 points, 25 each, so columns 0 to 3 cover x
        // 100..200: x 150 falls in the black half and x 250 in the white half.
        Assert.Equal(new byte[] { 0, 0, 0 }, Pixel(surface, 150, 150));
        Assert.Equal(new byte[] { 255, 255, 255 }, Pixel(surface, 250, 150));
    }

    [Fact]
    public void A_deflate_rgb_tiff_renders_its_colours()
    {
        // A 2x1 RGB TIFF, Adobe Deflate: red then blue.
        var data = new MemoryStream();
        using (var tiff = Tiff.ClientOpen("test", "w", data, new TiffStream()))
        {
            tiff.SetField(TiffTag.IMAGEWIDTH, 2);
            tiff.SetField(TiffTag.IMAGELENGTH, 1);
            tiff.SetField(TiffTag.BITSPERSAMPLE, 8);
            tiff.SetField(TiffTag.SAMPLESPERPIXEL, 3);
            tiff.SetField(TiffTag.ROWSPERSTRIP, 1);
            tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.RGB);
            tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
            tiff.SetField(TiffTag.COMPRESSION, Compression.ADOBE_DEFLATE);
            // Two pixels of three samples each, red then blue; over 200 points each is 100 wide,
            // so x 150 is red and x 250 blue.
            tiff.WriteScanline(new byte[] { 255, 0, 0, 0, 0, 255 }, 0);
            tiff.WriteDirectory();
        }
        var image = new PdfTiffImage(new MemoryStream(data.ToArray()));

        var surface = Rendered(image);
        Assert.Equal(new byte[] { 255, 0, 0 }, Pixel(surface, 150, 150));
        Assert.Equal(new byte[] { 0, 0, 255 }, Pixel(surface, 250, 150));
    }

    [Fact]
    public void An_xl_tiff_image_keeps_its_fax_data_and_renders_the_same()
    {
        // The same Group 4 input goes through the other image class and must render exactly as the
        // plain TIFF import does.
        var image = new PdfXLTiffImage(new MemoryStream(BilevelTiff(Compression.CCITTFAX4)));

        var surface = Rendered(image);
        Assert.Equal(new byte[] { 0, 0, 0 }, Pixel(surface, 150, 150));
        Assert.Equal(new byte[] { 255, 255, 255 }, Pixel(surface, 250, 150));
    }

    [Fact]
    public void An_extracted_rgb_image_saved_as_a_zip_tiff_keeps_its_pixels()
    {
        // A 2x2 uncompressed RGB image XObject: red, blue / green, a dark grey.
        var latin1 = System.Text.Encoding.Latin1;
        var pixels = new byte[] { 255, 0, 0, 0, 0, 255, 0, 255, 0, 10, 20, 30 };
        // HandWrittenPage numbers its own four objects 1 to 4, so the extra image object becomes 5
        // 0 R; Latin1 turns each pixel byte into one char and back unchanged.
        var document = PdfImageRenderingTests.HandWrittenPage(latin1.GetBytes("q 100 0 0 100 100 100 cm /Im0 Do Q"), "<< /XObject << /Im0 5 0 R >> >>",
            "<< /Type /XObject /Subtype /Image /Width 2 /Height 2 /ColorSpace /DeviceRGB /BitsPerComponent 8 /Length 12 >>\nstream\n" + latin1.GetString(pixels) + "\nendstream");
        var saved = new MemoryStream();
        new PdfContentExtractor(document.Pages[0]).ExtractImages(true)[0].Save(saved, PdfVisualImageSaveFormat.TiffZipCompressed);

        // Writing left the position at the end of the data, so it is reset for LibTiff to read
        // from the header.
        saved.Position = 0;
        using var tiff = Tiff.ClientOpen("test", "r", saved, new TiffStream());
        // Six bytes is one row: two pixels of three 8-bit samples.
        var row = new byte[6];
        tiff.ReadScanline(row, 0);
        Assert.Equal(new byte[] { 255, 0, 0, 0, 0, 255 }, row);
        tiff.ReadScanline(row, 1);
        Assert.Equal(new byte[] { 0, 255, 0, 10, 20, 30 }, row);
    }
}
