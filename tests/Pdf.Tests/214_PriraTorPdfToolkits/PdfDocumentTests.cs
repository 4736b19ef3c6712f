/*
 * Runs the document class end to end on files it makes itself. CreateDocument adds US Letter
 * pages, each with a watermark of the given text plus its page number, and SaveToBytes writes the
 * document to memory. The tests reopen the bytes with FromStream and check page counts and
 * extracted words after saving, after appending pages from another file, and after removing a
 * page. Another test rasterises a page to TIFF and checks its size and strip.
 */
using System.Drawing;
using BitMiracle.LibTiff.Classic;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Pdf;
using PriraTor.Pdf.Text;
using PriraTor.Pdf.Toolkits.Mivoza;
using PdfFont = PriraTor.Pdf.Text.PdfFont;

namespace Pdf.Tests.PdfToolkits;

public class PdfDocumentTests
{
    private sealed class TempPaths : ITempFilePathGenerator
    {
        public string Generate(string extension) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
    }

    /// <summary>
    /// Page i gets the text followed by i + 1, so page 2 of Quarterly reads "Quarterly 2" and the
    /// number comes back as its own word.
    /// </summary>
    private static PdfDocument CreateDocument(int page_count, string watermark)
    {
        var document = PdfDocument.Create(NullLogger.Instance, PdfVersions.Version17, new TempPaths());
        for (int i = 0; i < page_count; i++)
        {
            var page = document.Pages.Add(new CreatePageOptions { Size = new PriraTor.Pdf.PdfSize { Width = 8.5, Height = 11 }, Units = PdfUnits.Inches });
            page.AddWatermark(new PdfWatermark
            {
                Text = watermark + " " + (i + 1),
                Font = new PdfFont { Name = "Helvetica", Size = 24 },
                ForegroundColour = Color.Black,
                HorizontalAlignment = PdfStringHorizontalAlignment.Center,
                VerticalAlignment = PdfStringVerticalAlignment.Middle,
            });
        }
        return document;
    }

    private static byte[] SaveToBytes(PdfDocument document)
    {
        using var stream = new MemoryStream();
        document.Save(stream);
        return stream.ToArray();
    }

    [Fact]
    public void Document_made_here_is_saved_reopened_counted_and_its_text_read()
    {
        byte[] bytes = SaveToBytes(CreateDocument(2, "Quarterly"));

        // The saved bytes must begin with the PDF header before they are parsed.
        Assert.StartsWith("%PDF-", System.Text.Encoding.ASCII.GetString(bytes, 0, 5));
        var reopened = PdfDocument.FromStream(NullLogger.Instance, new MemoryStream(bytes), new TempPaths());

        Assert.Equal(2, reopened.Pages.Count);
        var words = reopened.Pages[1].ExtractText().Select(w => w.Text).ToList();
        Assert.Contains("Quarterly", words);
        Assert.Contains("2", words);
    }

    [Fact]
    public void Pages_appended_from_another_file_keep_their_text_and_the_result_saves()
    {
        byte[] source = SaveToBytes(CreateDocument(3, "Source"));
        var target = CreateDocument(1, "Target");

        // AppendPages takes a zero-based start and a count. From the 3-page source, start 1 and
        // count 2 take Source 2 and Source 3, so the target becomes Target 1, Source 2, Source 3.
        var appended = target.AppendPages(new MemoryStream(source), 1, 2);
        Assert.Equal(2, appended.Count);
        Assert.Equal(3, target.Pages.Count);

        byte[] merged = SaveToBytes(target);
        var reopened = PdfDocument.FromStream(NullLogger.Instance, new MemoryStream(merged), new TempPaths());
        Assert.Equal(3, reopened.Pages.Count);
        // Index 2 is the last appended page, whose watermark ends in 3.
        Assert.Contains("3", reopened.Pages[2].ExtractText().Select(w => w.Text));
    }

    [Fact]
    public void A_page_is_rasterised_to_a_tiff_of_the_page_size_at_the_resolution()
    {
        var document = PdfDocument.FromStream(NullLogger.Instance, new MemoryStream(SaveToBytes(CreateDocument(1, "Raster"))), new TempPaths());
        using var tiff = new MemoryStream();

        // At 50 dpi, an 8.5 by 11 inch page is 8.5 × 50 = 425 by 11 × 50 = 550 pixels.
        var size = document.Pages[0].GetRasterizer().RasteriseToTiff(tiff, new RasteriseOptions { Resolution = new PriraTor.Drawing.Dpi(50, 50), ColourModel = RasteriseColourModels.Grayscale });

        Assert.Equal(new Size(425, 550), size);
        byte[] bytes = tiff.ToArray();
        Assert.True(bytes.Length > 8, "len " + bytes.Length + " head " + BitConverter.ToString(bytes.Take(8).ToArray()));
        // A TIFF begins with II or MM, its byte-order mark. The hex dumps appear only in the
        // failure message.
        Assert.True(bytes[0] == (byte)'I' && bytes[1] == (byte)'I' || bytes[0] == (byte)'M' && bytes[1] == (byte)'M', BitConverter.ToString(bytes.Take(16).ToArray()));
        // The LZW strip is written out whole: its last pixel, in the page's white margin, decodes.
        using var read = Tiff.ClientOpen("page", "r", new MemoryStream(bytes), new TiffStream());
        // LibTiff decodes strip 0 into a buffer of the full strip size. In grayscale, 255 is
        // white, so a strip cut short would fail on its last byte.
        var strip = new byte[read.StripSize()];
        read.ReadEncodedStrip(0, strip, 0, -1);
        Assert.Equal(255, strip[^1]);
    }

    [Fact]
    public void Removing_a_page_shrinks_the_saved_document()
    {
        var document = CreateDocument(3, "Split");
        // Removing index 0 drops Split 1, so the first page of the reopened file is the one
        // numbered 2.
        document.Pages.RemoveAt(0);

        var reopened = PdfDocument.FromStream(NullLogger.Instance, new MemoryStream(SaveToBytes(document)), new TempPaths());
        Assert.Equal(2, reopened.Pages.Count);
        Assert.Contains("2", reopened.Pages[0].ExtractText().Select(w => w.Text));
    }
}
