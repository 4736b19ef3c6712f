/*
 * Renders images of several kinds and checks sampled pixels at 72 dpi, where one device pixel is
 * one point counted from the top. The kinds are raw samples, JPEG, a stencil mask, inline images,
 * a soft-masked image, and CCITT and JBIG2 fax data. HandWrittenPage writes a minimal PDF byte by
 * byte with a correct cross-reference table, so tests can use content streams and objects the
 * drawing API does not produce. HandWrittenPage, Render(document) and Pixel are shared with the
 * other rendering test classes.
 */
using BitMiracle.LibTiff.Classic;
using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Pdf.Tests.MivozaPdfRendering;

public class PdfImageRenderingTests
{
    // A 4x2 RGB image: left half red, right half blue.
    private static byte[] RedBlueSamples()
    {
        var samples = new byte[4 * 2 * 3];
        for (int y = 0; y < 2; y++)
            for (int x = 0; x < 4; x++)
            {
                // Pixels are stored row by row, three bytes each; for y 1, x 3 the index is (4 +
                // 3) * 3 = 21.
                int i = (y * 4 + x) * 3;
                // Only one byte per pixel is set, red on the left and blue on the right; the
                // others stay zero from the allocation.
                if (x < 2) samples[i] = 255; else samples[i + 2] = 255;
            }
        return samples;
    }

    private static PdfArgbIntRenderingSurface Render(PdfImage image)
    {
        var document = new PdfFixedDocument();
        var page = document.Pages.Add();
        page.Graphics.DrawImage(image, 100, 100, 200, 100);
        var saved = new MemoryStream();
        document.Save(saved);
        return Render(new PdfFixedDocument(new MemoryStream(saved.ToArray())));
    }

    internal static byte[] Pixel(PdfRenderingSurface surface, int x, int y)
    {
        byte[] rgba = new byte[4];
        surface.GetPixel(x, y, rgba, 0);
        // GetPixel fills red, green, blue and alpha in that order; only the colour is compared.
        return rgba.Take(3).ToArray();
    }

    [Fact]
    public void A_flate_image_is_drawn_into_its_box()
    {
        var image = new PdfRawImage(new MemoryStream(RedBlueSamples()), true) { Width = 4, Height = 2 };
        // The 24 bytes only mean 4x2 RGB pixels once the dictionary names the colour space and 8
        // bits per component.
        image.CosDictionary[PdfNames.ColorSpace] = PdfNames.DeviceRGB;
        image.CosDictionary[PdfNames.BitsPerComponent] = new PdfCosNumber(8);

        var surface = Render(image);

        // Each of the 4x2 samples covers 50x50 points, so the left two columns fill x 100..200.
        // (190, 110) is near the top right corner of the red half, and (290, 190) is near the
        // bottom right of the blue half.
        Assert.Equal(new byte[] { 255, 0, 0 }, Pixel(surface, 120, 150));
        Assert.Equal(new byte[] { 255, 0, 0 }, Pixel(surface, 190, 110));
        Assert.Equal(new byte[] { 0, 0, 255 }, Pixel(surface, 210, 150));
        Assert.Equal(new byte[] { 0, 0, 255 }, Pixel(surface, 290, 190));
        Assert.Equal(new byte[] { 255, 255, 255 }, Pixel(surface, 80, 150));   // left of the box
        Assert.Equal(new byte[] { 255, 255, 255 }, Pixel(surface, 150, 210));  // below the box
    }

    // A 16x8 baseline JPEG (quality 95): left half red, right half blue.
    private const string RedBlueJpeg =
        "/9j/4AAQSkZJRgABAQAAAQABAAD/2wBDAAIBAQEBAQIBAQECAgICAgQDAgICAgUEBAMEBgUGBgYFBgYGBwkIBgcJBwYGCAsICQoK" +
        "CgoKBggLDAsKDAkKCgr/2wBDAQICAgICAgUDAwUKBwYHCgoKCgoKCgoKCgoKCgoKCgoKCgoKCgoKCgoKCgoKCgoKCgoKCgoKCgoK" +
        "CgoKCgoKCgr/wAARCAAIABADASIAAhEBAxEB/8QAHwAAAQUBAQEBAQEAAAAAAAAAAAECAwQFBgcICQoL/8QAtRAAAgEDAwIEAwUF" +
        "BAQAAAF9AQIDAAQRBRIhMUEGE1FhByJxFDKBkaEII0KxwRVS0fAkM2JyggkKFhcYGRolJicoKSo0NTY3ODk6Q0RFRkdISUpTVFVW" +
        "V1hZWmNkZWZnaGlqc3R1dnd4eXqDhIWGh4iJipKTlJWWl5iZmqKjpKWmp6ipqrKztLW2t7i5usLDxMXGx8jJytLT1NXW19jZ2uHi" +
        "4+Tl5ufo6erx8vP09fb3+Pn6/8QAHwEAAwEBAQEBAQEBAQAAAAAAAAECAwQFBgcICQoL/8QAtREAAgECBAQDBAcFBAQAAQJ3AAEC" +
        "AxEEBSExBhJBUQdhcRMiMoEIFEKRobHBCSMzUvAVYnLRChYkNOEl8RcYGRomJygpKjU2Nzg5OkNERUZHSElKU1RVVldYWVpjZGVm" +
        "Z2hpanN0dXZ3eHl6goOEhYaHiImKkpOUlZaXmJmaoqOkpaanqKmqsrO0tba3uLm6wsPExcbHyMnK0tPU1dbX2Nna4uPk5ebn6Onq" +
        "8vP09fb3+Pn6/9oADAMBAAIRAxEAPwD4vr5Door+qP2Zn/NU/wDcl/7sn9qftC/+ab/7m/8A3XP/2Q==";

    private static void AssertNear(byte[] expected, byte[] actual)
    {
        for (int i = 0; i < 3; i++)
            Assert.True(Math.Abs(expected[i] - actual[i]) <= 12, $"expected {string.Join(",", expected)}, got {string.Join(",", actual)}");
    }

    [Fact]
    public void A_jpeg_image_is_decoded_and_drawn_into_its_box()
    {
        var image = new PdfJpegImage(new MemoryStream(Convert.FromBase64String(RedBlueJpeg)));

        var surface = Render(image);

        AssertNear(new byte[] { 255, 0, 0 }, Pixel(surface, 120, 150));
        AssertNear(new byte[] { 0, 0, 255 }, Pixel(surface, 280, 150));
        // Nothing outside the box is JPEG-coded, so the white there must be exact.
        Assert.Equal(new byte[] { 255, 255, 255 }, Pixel(surface, 310, 150));  // right of the box
    }

    [Fact]
    public void A_stencil_mask_paints_the_fill_colour_where_its_samples_are_zero()
    {
        // 8x1 one-bit mask 0x0F: the left four samples are 0 (painted), the right four 1 (left alone).
        var image = new PdfRawImage(new MemoryStream(new byte[] { 0x0F }), false) { Width = 8, Height = 1 };
        image.CosDictionary[PdfNames.ImageMask] = new PdfCosBoolean(true);
        // No fill colour is set, so the default black shows where the mask paints, and the rest of
        // the box stays page white.
        image.CosDictionary[PdfNames.BitsPerComponent] = new PdfCosNumber(1);

        var surface = Render(image);

        Assert.Equal(new byte[] { 0, 0, 0 }, Pixel(surface, 150, 150));
        Assert.Equal(new byte[] { 255, 255, 255 }, Pixel(surface, 250, 150));
    }

    /// <summary>A one-page PDF (612x792) written by hand around the content stream and the page's resources.</summary>
    internal static PdfFixedDocument HandWrittenPage(byte[] content, string resources = "<<>>", params string[] extraObjects)
    {
        var latin1 = System.Text.Encoding.Latin1;
        // Objects are numbered from 1 in list order: catalog 1, pages 2, page 3, content 4. The
        // extraObjects become 5, 6 and so on, which is why callers refer to 5 0 R and 6 0 R.
        var objects = new List<byte[]>
        {
            latin1.GetBytes("<< /Type /Catalog /Pages 2 0 R >>"),
            latin1.GetBytes("<< /Type /Pages /Kids [3 0 R] /Count 1 >>"),
            latin1.GetBytes($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources {resources} /Contents 4 0 R >>"),
            latin1.GetBytes($"<< /Length {content.Length} >>\nstream\n").Concat(content).Concat(latin1.GetBytes("\nendstream")).ToArray(),
        };
        // Latin1 maps each char 0 to 255 to the same byte, so binary sample data passed inside a
        // string is written unchanged.
        objects.AddRange(extraObjects.Select(latin1.GetBytes));
        var pdf = new MemoryStream();
        void Write(string text) { var b = latin1.GetBytes(text); pdf.Write(b, 0, b.Length); }
        Write("%PDF-1.7\n");
        var offsets = new List<long>();
        for (int i = 0; i < objects.Count; i++)
        {
            // The cross-reference entry must hold the byte offset where "n 0 obj" starts; for
            // object 1 that is 9, the length of the header line.
            offsets.Add(pdf.Position);
            Write($"{i + 1} 0 obj\n");
            pdf.Write(objects[i], 0, objects[i].Length);
            Write("\nendobj\n");
        }
        long xref = pdf.Position;
        // The table starts at object 0, the head of the free list with generation 65535, so it has
        // one more entry than there are objects.
        Write($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
        foreach (long offset in offsets)
            Write($"{offset:D10} 00000 n \n");
        // Size matches the entry count, and startxref gives the byte offset of the xref keyword
        // recorded above.
        Write($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return new PdfFixedDocument(new MemoryStream(pdf.ToArray()));
    }

    internal static PdfArgbIntRenderingSurface Render(PdfFixedDocument document)
    {
        var renderer = new PdfPageRenderer(document.Pages[0]);
        // At 72 dpi there is one pixel per point, the scale all the coordinates in these tests
        // assume.
        var surface = renderer.CreateRenderingSurface<PdfArgbIntRenderingSurface>(72, 72);
        // Any rendering error is thrown, so failures in parsing or decoding surface as exceptions
        // in the test.
        renderer.ConvertPageToImage(new PdfRendererSettings { DpiX = 72, DpiY = 72, RenderingSurface = surface, ErrorHandling = PdfRenderingErrorHandling.ThrowExceptionForAnyErrors });
        return surface;
    }

    [Fact]
    public void Inline_images_are_drawn_and_the_content_after_them_goes_on()
    {
        // BI/ID/EI: a 2x1 Indexed image (index 0 green, 1 red) over 200x100 points at (100, 100) from the top,
        // an ASCIIHex-filtered 1x1 RGB blue image at (100, 300), then a filled rectangle at (100, 500).
        var latin1 = System.Text.Encoding.Latin1;
        // The spaces after ID and before EI delimit the raw bytes. Samples 0 and 1 index the
        // lookup's first and second colours, green then red, each 100 points wide.
        byte[] content = latin1.GetBytes("q 200 0 0 100 100 592 cm BI /W 2 /H 1 /BPC 8 /CS [/I /RGB 1 <00FF00FF0000>] ID ")
            .Concat(new byte[] { 0, 1 })
            .Concat(latin1.GetBytes(" EI Q\nq 100 0 0 100 100 392 cm BI /W 1 /H 1 /BPC 8 /CS /RGB /F /AHx ID 0000FF> EI Q\n"))
            .Concat(latin1.GetBytes("1 1 0 rg 100 242 100 50 re f")).ToArray();

        var surface = Render(HandWrittenPage(content));

        Assert.Equal(new byte[] { 0, 255, 0 }, Pixel(surface, 150, 150));
        Assert.Equal(new byte[] { 255, 0, 0 }, Pixel(surface, 250, 150));
        Assert.Equal(new byte[] { 255, 255, 255 }, Pixel(surface, 150, 250));
        Assert.Equal(new byte[] { 0, 0, 255 }, Pixel(surface, 150, 350));
        Assert.Equal(new byte[] { 255, 255, 0 }, Pixel(surface, 150, 525));
    }

    /// <summary>
    /// Length counts the hex text including the closing &gt;, which ends ASCIIHex data.
    /// </summary>
    private static string HexStream(string dictionary, string hex) => $"<< {dictionary} /Filter /ASCIIHexDecode /Length {hex.Length} >>\nstream\n{hex}\nendstream";

    [Fact]
    public void An_image_with_a_soft_mask_is_drawn_only_where_the_mask_is_opaque()
    {
        // A 2x1 RGB image (red, blue) whose /SMask is 2x1 gray (255, 0): only the left half shows.
        string image = HexStream("/Type /XObject /Subtype /Image /Width 2 /Height 1 /ColorSpace /DeviceRGB /BitsPerComponent 8 /SMask 6 0 R", "FF00000000FF>");
        string softMask = HexStream("/Type /XObject /Subtype /Image /Width 2 /Height 1 /ColorSpace /DeviceGray /BitsPerComponent 8", "FF00>");
        byte[] content = System.Text.Encoding.Latin1.GetBytes("q 200 0 0 100 100 592 cm /Im1 Do Q");

        var surface = Render(HandWrittenPage(content, "<< /XObject << /Im1 5 0 R >> >>", image, softMask));

        Assert.Equal(new byte[] { 255, 0, 0 }, Pixel(surface, 150, 150));
        // The mask's 0 makes the blue pixel fully transparent, so the white page shows through
        // there.
        Assert.Equal(new byte[] { 255, 255, 255 }, Pixel(surface, 250, 150));
    }

    /// <summary>8x2 Group 4 fax data (the TIFF import test's bilevel TIFF, WhiteIsZero: 1 bits black): the left four pixels of each row black.</summary>
    private static byte[] Group4LeftHalfBlack()
    {
        byte[] tiffData = global::Pdf.Tests.MivozaPdf.PdfTiffImageTests.BilevelTiff(Compression.CCITTFAX4);
        using (var tiff = Tiff.ClientOpen("test", "r", new MemoryStream(tiffData), new TiffStream()))
        {
            // ROWSPERSTRIP 2 put both rows in strip 0. ReadRawStrip returns its bytes still
            // compressed, which is the bare Group 4 data the PDF filters take.
            var fax = new byte[tiff.RawStripSize(0)];
            tiff.ReadRawStrip(0, fax, 0, fax.Length);
            return fax;
        }
    }

    /// <summary>Draws the 8x2 image XObject (hex-encoded data behind the given filter) over a red page and checks black left, white right.</summary>
    private static void AssertLeftHalfBlack(byte[] data, string filter, string decodeParms)
    {
        // The first filter needs no parameters, hence the null; Length is two hex digits per byte
        // plus one for the closing >.
        string image = $"<< /Type /XObject /Subtype /Image /Width 8 /Height 2 /ColorSpace /DeviceGray /BitsPerComponent 1 " +
                       $"/Filter [/ASCIIHexDecode {filter}] /DecodeParms [null {decodeParms}] /Length {data.Length * 2 + 1} >>\n" +
                       $"stream\n{Convert.ToHexString(data)}>\nendstream";
        // Against the red page, white image pixels show that they are painted, not skipped, while
        // (50, 150) outside the image stays red.
        byte[] content = System.Text.Encoding.Latin1.GetBytes("1 0 0 rg 0 0 612 792 re f q 200 0 0 100 100 592 cm /Im1 Do Q");

        var surface = Render(HandWrittenPage(content, "<< /XObject << /Im1 5 0 R >> >>", image));

        Assert.Equal(new byte[] { 0, 0, 0 }, Pixel(surface, 150, 150));
        Assert.Equal(new byte[] { 255, 255, 255 }, Pixel(surface, 250, 150));
        Assert.Equal(new byte[] { 255, 0, 0 }, Pixel(surface, 50, 150));
    }

    [Fact]
    public void A_ccitt_group4_image_is_decoded_with_black_where_the_fax_data_is_black()
    {
        // K -1 selects pure two-dimensional Group 4 coding; Columns and Rows match the 8x2 image.
        AssertLeftHalfBlack(Group4LeftHalfBlack(), "/CCITTFaxDecode", "<< /K -1 /Columns 8 /Rows 2 >>");
    }

    [Fact]
    public void A_jbig2_image_is_decoded_with_black_where_its_page_is_black()
    {
        // An embedded JBIG2 stream: page information (8x2), an immediate generic region coded with
        // MMR (the Group 4 data above, 1 bits black), end of page.
        var jbig2 = new MemoryStream();
        // Writes v big-endian, most significant byte first, as JBIG2 stores its numbers.
        void UInt32(MemoryStream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
        void Segment(uint number, byte type, byte[] segmentData)
        {
            // Header: segment number, type byte, a zero count of referred-to segments, page
            // association 1, then the data length.
            UInt32(jbig2, number); jbig2.WriteByte(type); jbig2.WriteByte(0); jbig2.WriteByte(1);
            UInt32(jbig2, (uint)segmentData.Length); jbig2.Write(segmentData);
        }
        var page = new MemoryStream();
        // Page information: width 8, height 2, two zero resolutions, a zero flags byte and two
        // zero bytes of striping information.
        UInt32(page, 8); UInt32(page, 2); UInt32(page, 0); UInt32(page, 0); page.Write(new byte[] { 0, 0, 0 });
        Segment(0, 48, page.ToArray());
        var region = new MemoryStream();
        // Region information: width 8, height 2, position 0, 0 and a zero combination operator
        // byte. Then come generic region flags 1, which select MMR coding for the data that
        // follows.
        UInt32(region, 8); UInt32(region, 2); UInt32(region, 0); UInt32(region, 0); region.WriteByte(0); region.WriteByte(1);
        region.Write(Group4LeftHalfBlack());
        Segment(1, 38, region.ToArray());
        Segment(2, 49, Array.Empty<byte>());

        // DecodeParms is null because the stream carries no separate global segments.
        AssertLeftHalfBlack(jbig2.ToArray(), "/JBIG2Decode", "null");
    }
}
