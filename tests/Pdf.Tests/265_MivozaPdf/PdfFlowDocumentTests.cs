/*
 * Saves a PdfFlowDocument with nothing added and checks that PdfPig reads the output as a PDF with
 * zero pages.
 */
using Mivoza.Pdf.FlowDocument;

namespace Pdf.Tests.MivozaPdf;

public class PdfFlowDocumentTests
{
    [Fact]
    public void A_document_saved_before_any_content_is_written()
    {
        var document = new PdfFlowDocument();
        using var stream = new MemoryStream();
        document.Save(stream);

        using var reread = UglyToad.PdfPig.PdfDocument.Open(stream.ToArray());
        Assert.Equal(0, reread.NumberOfPages);
    }
}
