/*
 * Covers two action cases in PdfFixedDocument. In the first, the open action's /Next array starts
 * with null, and the URI action after that null must still load. In the second, a JavaScript
 * action's script is replaced by a shorter one after a long one and must read back as the short
 * one.
 */
using Mivoza.Pdf;
using Mivoza.Pdf.Actions;
using Pdf.Tests.PdfToolkits;

namespace Pdf.Tests.MivozaPdf;

public class PdfActionTests
{
    [Fact]
    public void A_next_list_with_a_null_entry_loads_the_actions_after_it()
    {
        byte[] pdf = MinimalPdf.Build(
            "<< /Type /Catalog /Pages 2 0 R /OpenAction << /S /URI /URI (https://example.com/a) /Next [null << /S /URI /URI (https://example.com/b) >>] >> >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] >>");

        var document = new PdfFixedDocument(new MemoryStream(pdf));

        var next = Assert.IsType<PdfUriAction>(Assert.Single(document.OpenAction.Actions));
        Assert.Equal("https://example.com/b", next.URI);
    }

    [Fact]
    public void A_short_script_set_after_a_long_one_reads_back()
    {
        var action = new PdfJavaScriptAction();
        action.Script = "app.alert('This script is long enough to be compressed.');";
        action.Script = "app.beep(0);";

        Assert.Equal("app.beep(0);", action.Script);
    }
}
