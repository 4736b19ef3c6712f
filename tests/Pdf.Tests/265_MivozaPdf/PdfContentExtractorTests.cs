using Mivoza.Pdf.Content;
using Pdf.Tests.MivozaPdfRendering;

namespace Pdf.Tests.MivozaPdf;

public class PdfContentExtractorTests
{
    [Fact]
    public void Paths_of_a_form_drawn_inside_marked_content_keep_its_id_after_the_form_s_own_marked_content()
    {
        // The page draws the form inside MCID 3; the form has its own tagged span before a second path.
        const string form = "/Span << /MCID 7 >> BDC 0 0 5 5 re f EMC 10 10 5 5 re f";
        var document = PdfImageRenderingTests.HandWrittenPage(System.Text.Encoding.Latin1.GetBytes("/P << /MCID 3 >> BDC /Fm0 Do EMC 20 20 5 5 re f"),
            "<< /XObject << /Fm0 5 0 R >> >>",
            $"<< /Type /XObject /Subtype /Form /BBox [0 0 612 792] /Length {form.Length} >>\nstream\n{form}\nendstream");

        var paths = new PdfContentExtractor(document.Pages[0]).ExtractVisualObjects(false).OfType<PdfPathVisualObject>();

        Assert.Equal(new[] { 3, 3, -1 }, paths.Select(p => p.MarkedContentIdentifier));
    }
}
