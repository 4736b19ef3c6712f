/*
 * Checks the PDF helpers in both directions. A saved one-page PDF is reloaded and rasterised to a
 * TIFF, and its size and two pixels are checked. TIFF scans built in memory with LibTiff are
 * converted to PDF images, and their type and size are checked. The JPEG image is also drawn on a
 * new page, saved, reloaded and rendered, so the pixel read back shows the image survives a PDF
 * round trip. Each scan builder rewinds its stream to 0 before the converter reads it.
 */
using BitMiracle.LibTiff.Classic;
using ImageMagick;
using Microsoft.Extensions.Logging.Abstractions;
using Mivoza.Pdf;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Rendering.RenderingSurfaces;
using PriraTor.WebApps.Imaging;
using PriraTor.WebApps.Pdf;
using PriraTor.WebApps.Pdf.Imaging;

namespace WebApps.Tests.Pdf;

/// <summary>
/// The web app's PDF layer: a page rasterised for the page filters, and a scanned colour page turned into a JPEG image
/// that a PDF page shows.
/// </summary>
public class PdfTests
{
    /// <summary>
    /// Builds an LZW-compressed 8-bit RGB TIFF with every row in one strip. Only the first byte of
    /// each three-byte pixel is set to 255, so every pixel is red. For 48 by 24, each row is 48 * 3
    /// = 144 bytes.
    /// </summary>
    private static MemoryStream RedTiff(int width, int height)
    {
        var stream = new MemoryStream();
        // The stream must stay usable after the Tiff is disposed, because its position is reset
        // and it is returned to the caller.
        using (var tiff = Tiff.ClientOpen("page", "w", stream, new KeepOpen()))
        {
            tiff.SetField(TiffTag.IMAGEWIDTH, width);
            tiff.SetField(TiffTag.IMAGELENGTH, height);
            tiff.SetField(TiffTag.BITSPERSAMPLE, 8);
            tiff.SetField(TiffTag.SAMPLESPERPIXEL, 3);
            tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.RGB);
            tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
            tiff.SetField(TiffTag.COMPRESSION, Compression.LZW);
            tiff.SetField(TiffTag.ROWSPERSTRIP, height);
            tiff.SetField(TiffTag.XRESOLUTION, 200.0);
            tiff.SetField(TiffTag.YRESOLUTION, 200.0);
            for (int y = 0; y < height; y++)
            {
                var row = new byte[width * 3];
                for (int x = 0; x < width; x++) row[x * 3] = 255;
                tiff.WriteScanline(row, y);
            }
        }
        stream.Position = 0;
        return stream;
    }

    [Fact]
    public void A_page_without_colour_images_or_text_is_rasterised_to_a_bitonal_tiff_at_the_given_resolution()
    {
        var document = new PdfFixedDocument();
        var page = document.Pages.Add();
        page.Width = 144;
        page.Height = 72;
        // The page is 144 by 72 points and only its left 72 by 72 square is filled black, so the
        // left half should render black and the right half white.
        page.Graphics.DrawRectangle(new PdfBrush(new PdfRgbColor(0, 0, 0)), 0, 0, 72, 72);
        using var saved = new MemoryStream();
        document.Save(saved);
        var loaded = new PdfFixedDocument(new MemoryStream(saved.ToArray()));

        var renderer = new PdfToTiffPageRenderer(new PdfPageAccessor(loaded.Pages[0]), NullLogger.Instance, new Dpi(100, 100));
        using var tiff = new MemoryStream();
        var size = renderer.RenderPageToStream(tiff);

        // At 100 dpi and 72 points per inch, a 144 by 72 point page is 2 by 1 inch, which gives
        // the 200 by 100 pixels asserted here.
        Assert.Equal(new System.Drawing.Size(200, 100), size);
        tiff.Position = 0;
        using var image = new MagickImage(tiff);
        Assert.Equal((MagickFormat.Tiff, ColorType.Bilevel), (image.Format, image.ColorType));
        using var pixels = image.GetPixels();
        // Pixel (50, 50) lies under the black square and (150, 50) in the unfilled half, so their
        // first channels are expected to be 0 and 255.
        Assert.Equal(0, pixels.GetPixel(50, 50).GetChannel(0));
        Assert.Equal(255, pixels.GetPixel(150, 50).GetChannel(0));
    }

    [Fact]
    public void A_colour_tiff_page_becomes_a_jpeg_image_that_a_pdf_page_shows()
    {
        var converter = new TiffImageToPdfImageConverter(new ColourImageOptions { Format = ColourImageFormats.Jpeg, JpegQuality = 80 }, NullLogger.Instance);

        var pdfImage = converter.Convert(RedTiff(48, 24));

        Assert.IsType<PdfJpegImage>(pdfImage);
        Assert.Equal((48, 24), ((int)pdfImage.Width, (int)pdfImage.Height));
        var document = new PdfFixedDocument();
        var page = document.Pages.Add();
        page.Width = 48;
        page.Height = 24;
        page.Graphics.DrawImage(pdfImage, 0, 0, 48, 24);
        using var saved = new MemoryStream();
        document.Save(saved);
        var renderer = new PdfPageRenderer(new PdfFixedDocument(new MemoryStream(saved.ToArray())).Pages[0]);
        // At 72 dpi one pixel is one point, so the centre of the 48 by 24 page is pixel (24, 12).
        var surface = renderer.CreateRenderingSurface<PdfArgbIntRenderingSurface>(72, 72);
        renderer.ConvertPageToImage(new PdfRendererSettings { DpiX = 72, DpiY = 72, RenderingSurface = surface });
        var rgba = new byte[4];
        surface.GetPixel(24, 12, rgba, 0);
        // JPEG is lossy, so red is checked with margins (above 200, and green and blue below 60)
        // rather than exact values.
        Assert.True(rgba[0] > 200 && rgba[1] < 60 && rgba[2] < 60, $"the page shows the red scan, got {string.Join(",", rgba)}");
    }

    [Fact]
    public void A_bilevel_group4_tiff_page_is_handed_over_as_it_is()
    {
        // At one bit per pixel a 16-pixel row is 16 / 8 = 2 bytes, which is the length of each
        // scanline written below.
        var scan = new MemoryStream();
        using (var tiff = Tiff.ClientOpen("page", "w", scan, new KeepOpen()))
        {
            tiff.SetField(TiffTag.IMAGEWIDTH, 16);
            tiff.SetField(TiffTag.IMAGELENGTH, 2);
            tiff.SetField(TiffTag.BITSPERSAMPLE, 1);
            tiff.SetField(TiffTag.SAMPLESPERPIXEL, 1);
            tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISWHITE);
            tiff.SetField(TiffTag.COMPRESSION, Compression.CCITTFAX4);
            tiff.SetField(TiffTag.ROWSPERSTRIP, 2);
            tiff.WriteScanline(new byte[] { 0xFF, 0x00 }, 0);
            tiff.WriteScanline(new byte[] { 0xFF, 0x00 }, 1);
        }
        scan.Position = 0;

        var pdfImage = new TiffImageToPdfImageConverter(new ColourImageOptions(), NullLogger.Instance).Convert(scan);

        // With default options, this bilevel Group 4 scan is expected back as a TIFF image rather
        // than a JPEG, and its 16 by 2 size is kept.
        Assert.IsType<PdfTiffImage>(pdfImage);
        Assert.Equal((16, 2), ((int)pdfImage.Width, (int)pdfImage.Height));
    }
}
