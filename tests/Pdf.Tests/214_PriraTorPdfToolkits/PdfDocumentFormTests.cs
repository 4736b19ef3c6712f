/*
 * Checks that a PDF with AcroForm fields survives being opened and saved. PageWithForm builds the
 * file by hand with MinimalPdf. The references number its arguments from 1, so 10 0 R is the radio
 * group and 11 and 12 are its widgets. The test reads the page text, saves, then has PdfPig list
 * the fields and the text field's value from the saved bytes.
 */
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Pdf;
using PriraTor.Pdf.Toolkits.Mivoza;

namespace Pdf.Tests.PdfToolkits;

public class PdfDocumentFormTests
{
    private sealed class TempPaths : ITempFilePathGenerator
    {
        public string Generate(string extension) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
    }

    // A page with a text box (with a focus action), a check box and a combo box, each field its own
    // widget, and a radio group whose buttons are the widgets in its /Kids.
    private static byte[] PageWithForm() => MinimalPdf.Build(
        "<< /Type /Catalog /Pages 2 0 R /AcroForm << /Fields [6 0 R 7 0 R 8 0 R 10 0 R] /DA (/Helv 0 Tf 0 g) /DR << /Font << /Helv 5 0 R >> >> >> >>",
        "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
        "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> /Annots [6 0 R 7 0 R 8 0 R 11 0 R 12 0 R] >>",
        ("<< >>", "BT /F1 18 Tf 72 700 Td (Application) Tj ET"u8.ToArray()),
        "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
        "<< /Type /Annot /Subtype /Widget /FT /Tx /T (name) /V (Jane) /Rect [72 600 272 620] /DA (/Helv 12 Tf 0 g) /P 3 0 R /AA << /Fo << /S /JavaScript /JS (app.beep\\(0\\);) >> >> >>",
        "<< /Type /Annot /Subtype /Widget /FT /Btn /T (agree) /V /Yes /AS /Yes /Rect [72 560 92 580] /P 3 0 R /AP << /N << /Yes 9 0 R /Off 9 0 R >> >> >>",
        "<< /Type /Annot /Subtype /Widget /FT /Ch /Ff 131072 /T (size) /Opt [(S) (M)] /V (M) /Rect [72 520 272 540] /DA (/Helv 12 Tf 0 g) /P 3 0 R >>",
        ("<< /Type /XObject /Subtype /Form /BBox [0 0 20 20] >>", "0 0 m 20 20 l S"u8.ToArray()),
        "<< /FT /Btn /Ff 49152 /T (plan) /V /Yearly /Kids [11 0 R 12 0 R] >>",
        "<< /Type /Annot /Subtype /Widget /Parent 10 0 R /Rect [72 480 92 500] /AS /Off /AP << /N << /Monthly 9 0 R /Off 9 0 R >> >> /P 3 0 R >>",
        "<< /Type /Annot /Subtype /Widget /Parent 10 0 R /Rect [102 480 122 500] /AS /Yearly /AP << /N << /Yearly 9 0 R /Off 9 0 R >> >> /P 3 0 R >>");

    /// <summary>
    /// The radio parent is in /Fields but not in the page's /Annots, while its two kid widgets are
    /// in /Annots and not in /Fields.
    /// </summary>
    [Fact]
    public void A_pdf_with_form_fields_opens_and_saves_with_its_fields()
    {
        var document = PdfDocument.FromStream(NullLogger.Instance, new MemoryStream(PageWithForm()), new TempPaths());
        Assert.Contains("Application", document.Pages[0].ExtractText().Select(w => w.Text));

        using var saved = new MemoryStream();
        document.Save(saved);

        // PdfPig reads the saved bytes, so the field check does not depend on the writer's own
        // reader.
        using var reader = UglyToad.PdfPig.PdfDocument.Open(saved.ToArray());
        Assert.True(reader.TryGetForm(out var form));
        // Partial names must come back in /Fields order: name, agree, size, plan. The radio group
        // counts once, as its parent field, not as its two widgets.
        Assert.Equal(["name", "agree", "size", "plan"], form.Fields.Select(f => f.Information.PartialName));
        // The first field must still be a text field whose /V is Jane.
        Assert.Equal("Jane", Assert.IsType<UglyToad.PdfPig.AcroForms.Fields.AcroTextField>(form.Fields[0]).Value);
    }
}
