/*
 * Tests PdfFixedDocument reading, writing and drawing. Input files come from PdfPig's builder or
 * MinimalPdf, or are drawn here. They are saved and checked with PdfPig, with the content
 * extractor, or by rendering the page and reading pixels through PdfImageRenderingTests. The cases
 * cover text round trips, escaped strings, SVG style order and rotation, page replacement inside a
 * nested page tree, and refusal of a damaged file.
 */
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Svg;
using Pdf.Tests.MivozaPdfRendering;
using Pdf.Tests.PdfToolkits;
using UglyToad.PdfPig.Writer;
using Standard14Font = UglyToad.PdfPig.Fonts.Standard14Fonts.Standard14Font;

namespace Pdf.Tests.MivozaPdf;

public class PdfFixedDocumentTests
{
    private static byte[] Save(PdfFixedDocument document)
    {
        using var stream = new MemoryStream();
        document.Save(stream);
        return stream.ToArray();
    }

    [Fact]
    public void A_file_written_by_another_producer_is_read_and_written_back_readable()
    {
        var builder = new PdfDocumentBuilder();
        var font = builder.AddStandard14Font(Standard14Font.Helvetica);
        // Page one gets Helvetica text at (50, 700). Page two stays empty, so the page count also
        // shows that a blank page survives.
        builder.AddPage(UglyToad.PdfPig.Content.PageSize.A4).AddText("Foreign text", 12, new UglyToad.PdfPig.Core.PdfPoint(50, 700), font);
        builder.AddPage(UglyToad.PdfPig.Content.PageSize.A4);

        var document = new PdfFixedDocument(new MemoryStream(builder.Build()));
        Assert.Equal(2, document.Pages.Count);
        Assert.Equal("Foreign text", new PdfContentExtractor(document.Pages[0]).ExtractText().Trim());

        using var reread = UglyToad.PdfPig.PdfDocument.Open(Save(document));
        Assert.Equal(2, reread.NumberOfPages);
        Assert.Equal("Foreign text", reread.GetPage(1).Text);
    }

    [Fact]
    public void Drawn_text_and_shapes_are_written_as_valid_content_streams()
    {
        var document = new PdfFixedDocument();
        var page = document.Pages.Add();
        page.Graphics.DrawString("Hello (world)", new PdfStandardFont(PdfStandardFontFace.Helvetica, 20), new PdfBrush(new PdfRgbColor(0, 0, 0)), 72, 72);
        // The red rectangle adds fill-colour and path operators alongside the text operators.
        page.Graphics.DrawRectangle(new PdfBrush(new PdfRgbColor(255, 0, 0)), 100, 200, 200, 100);

        byte[] bytes = Save(document);
        Assert.Equal("Hello (world)", new PdfContentExtractor(new PdfFixedDocument(new MemoryStream(bytes)).Pages[0]).ExtractText().Trim());
        // An independent reader must accept the colour operators and the escaped string.
        using var reread = UglyToad.PdfPig.PdfDocument.Open(bytes);
        Assert.Equal("Hello (world)", reread.GetPage(1).Text);
    }

    [Fact]
    public void An_svg_element_s_inline_style_wins_over_its_presentation_attribute()
    {
        const string svg = "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"100\" height=\"100\">"
            + "<rect x=\"0\" y=\"0\" width=\"100\" height=\"100\" fill=\"#ff0000\" style=\"fill:#0000ff\"/></svg>";
        var drawing = new PdfSvgDrawing(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(svg)));
        drawing.RenderSvgDrawing();
        var document = new PdfFixedDocument();
        // The 100 by 100 drawing is scaled into a 200 by 200 box at (100, 100), so the test pixel
        // (200, 200) falls inside the rectangle.
        document.Pages.Add().Graphics.DrawFormXObject(drawing, 100, 100, 200, 200);

        var surface = PdfImageRenderingTests.Render(new PdfFixedDocument(new MemoryStream(Save(document))));
        // Pixels compare as RGB, so 0, 0, 255 is the blue from the style attribute, not the red
        // from fill.
        Assert.Equal(new byte[] { 0, 0, 255 }, PdfImageRenderingTests.Pixel(surface, 200, 200));
    }

    [Fact]
    public void An_svg_rotation_with_a_centre_turns_the_element_about_that_centre()
    {
        // The left half, turned 180 degrees about the drawing's centre, lands on the right half.
        const string svg = "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"100\" height=\"100\">"
            + "<rect x=\"0\" y=\"0\" width=\"50\" height=\"100\" fill=\"#0000ff\" transform=\"rotate(180 50 50)\"/></svg>";
        var drawing = new PdfSvgDrawing(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(svg)));
        drawing.RenderSvgDrawing();
        var document = new PdfFixedDocument();
        document.Pages.Add().Graphics.DrawFormXObject(drawing, 100, 100, 200, 200);

        var surface = PdfImageRenderingTests.Render(new PdfFixedDocument(new MemoryStream(Save(document))));
        // Turning x 0..50 by 180 degrees about x 50 maps it onto 50..100, which spans 200 to 300
        // in the placed box. So (250, 200) is blue and (150, 200) stays white.
        Assert.Equal(new byte[] { 0, 0, 255 }, PdfImageRenderingTests.Pixel(surface, 250, 200));
        Assert.Equal(new byte[] { 255, 255, 255 }, PdfImageRenderingTests.Pixel(surface, 150, 200));
    }

    [Fact]
    public void A_page_replaced_in_a_nested_page_tree_takes_its_place_and_keeps_the_page_count()
    {
        // The root holds an intermediate /Pages node (pages 1 and 2) and then page 3; all pages are 200x200.
        var document = new PdfFixedDocument(new MemoryStream(MinimalPdf.Build(
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R 4 0 R] /Count 3 >>",
            "<< /Type /Pages /Parent 2 0 R /Kids [5 0 R 6 0 R] /Count 2 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] >>",
            "<< /Type /Page /Parent 3 0 R /MediaBox [0 0 200 200] >>",
            "<< /Type /Page /Parent 3 0 R /MediaBox [0 0 200 200] >>")));

        // Index 1 is the second page, which sits inside the intermediate node rather than directly
        // in the root's /Kids.
        document.Pages[1] = new PdfPage();  // US Letter, 612 wide

        using var reread = UglyToad.PdfPig.PdfDocument.Open(Save(document));
        Assert.Equal(3, reread.NumberOfPages);
        // Widths of 200, 612, 200 in order show that the new page took the second place and the
        // other two kept theirs.
        Assert.Equal(new double[] { 200, 612, 200 }, Enumerable.Range(1, 3).Select(n => reread.GetPage(n).Width));
    }

    [Fact]
    public void A_damaged_file_is_refused()
    {
        // Only the header is valid; no objects or cross-reference data follow, and opening must
        // throw PdfInvalidDataException.
        Assert.Throws<Mivoza.Pdf.Core.Exceptions.PdfInvalidDataException>(() => new PdfFixedDocument(new MemoryStream(System.Text.Encoding.ASCII.GetBytes("%PDF-1.7\nnot a pdf"))));
    }
}
