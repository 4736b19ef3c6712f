/*
 * Checks image handling on pages. One test builds by hand a page whose content holds an inline
 * image followed by red text. It asks the page for its images, text styles and words, so parsing
 * must step past the raw image bytes. The other test adds a CCITT Group 4 TIFF to a new page,
 * saves, and opens the result both with PDFsharp's importer and with PdfPig.
 */
using System.Text;
using BitMiracle.LibTiff.Classic;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Pdf;
using PriraTor.Pdf.Text;
using PriraTor.Pdf.Toolkits.Mivoza;

namespace Pdf.Tests.PdfToolkits;

public class PdfPageImageTests
{
    private sealed class TempPaths : ITempFilePathGenerator
    {
        public string Generate(string extension) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
    }

    // A one-page PDF whose content draws a 4x2 RGB inline image (BI ... ID ... EI), then red text.
    private static byte[] PageWithInlineImage()
    {
        var content = new MemoryStream();
        void Write(string text) => content.Write(Encoding.Latin1.GetBytes(text));
        // The cm operator scales the image into a 200 by 100 point box at (72, 600). With /W 4 /H
        // 2 in RGB at 8 bits, the image needs 4 × 2 × 3 = 24 data bytes, which the loop writes.
        Write("q 200 0 0 100 72 600 cm\nBI /W 4 /H 2 /CS /RGB /BPC 8 ID\n");
        // The bytes are 0, 10, and so on up to 230, written as raw binary straight into the
        // content stream.
        for (int i = 0; i < 24; i++)
            content.WriteByte((byte)(i * 10));
        // 1 0 0 rg sets the fill to red, which makes Coloured the page's only text style.
        Write("\nEI Q\nBT /F1 18 Tf 1 0 0 rg 72 500 Td (After) Tj ET\n");

        return MinimalPdf.Build(
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
            ("<< >>", content.ToArray()),
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
    }

    [Fact]
    public void A_page_with_an_inline_image_reports_it_and_reads_on_past_it()
    {
        var page = PdfDocument.FromStream(NullLogger.Instance, new MemoryStream(PageWithInlineImage()), new TempPaths()).Pages[0];

        Assert.True(page.HasImages());
        var inspector = page.GetImageInspector();
        // The inline image counts as the page's single image. It is reported with its 4 by 2
        // sample size and as colour.
        Assert.Equal(1, inspector.Count);
        var image = inspector.QueryImage(0);
        Assert.Equal((4.0, 2.0, PdfColourTypes.Colour), (image.Width, image.Height, image.ColourType));
        Assert.Equal([PdfTextStyles.Coloured], page.ExtractTextStyles());
        Assert.Contains("After", page.ExtractText().Select(w => w.Text));
    }

    [Fact]
    public void A_tiff_added_to_a_page_is_saved_as_a_file_other_readers_open()
    {
        var document = PdfDocument.Create(NullLogger.Instance, PdfVersions.Version17, new TempPaths());
        var page = document.Pages.Add(new CreatePageOptions { Size = new PdfSize { Width = 8.5, Height = 11 }, Units = PdfUnits.Inches });
        // The TIFF comes from the other test class's bilevel helper, compressed as Group 4, and is
        // placed in the 200 by 50 rectangle at (72, 72).
        page.AddTiffGroup4Image(new MemoryStream(global::Pdf.Tests.MivozaPdf.PdfTiffImageTests.BilevelTiff(Compression.CCITTFAX4)), 0, new PdfRectangle(72, 72, 200, 50));
        using var saved = new MemoryStream();
        document.Save(saved);

        // The image stream's /Length is an indirect number written after the data.
        using var strict = PdfSharp.Pdf.IO.PdfReader.Open(new MemoryStream(saved.ToArray()), PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import);
        Assert.Equal(1, strict.PageCount);
        using var reader = UglyToad.PdfPig.PdfDocument.Open(saved.ToArray());
        var image = Assert.Single(reader.GetPage(1).GetImages());
        // The stored image keeps its 8 by 2 samples, whatever size it is drawn at.
        Assert.Equal((8, 2), (image.WidthInSamples, image.HeightInSamples));
    }
}
