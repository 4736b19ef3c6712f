using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;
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
        page.Graphics.DrawRectangle(new PdfBrush(new PdfRgbColor(255, 0, 0)), 100, 200, 200, 100);

        byte[] bytes = Save(document);
        Assert.Equal("Hello (world)", new PdfContentExtractor(new PdfFixedDocument(new MemoryStream(bytes)).Pages[0]).ExtractText().Trim());
        // An independent reader must accept the colour operators and the escaped string.
        using var reread = UglyToad.PdfPig.PdfDocument.Open(bytes);
        Assert.Equal("Hello (world)", reread.GetPage(1).Text);
    }

    [Fact]
    public void A_damaged_file_is_refused()
    {
        Assert.Throws<Mivoza.Pdf.Core.Exceptions.PdfInvalidDataException>(() => new PdfFixedDocument(new MemoryStream(System.Text.Encoding.ASCII.GetBytes("%PDF-1.7\nnot a pdf"))));
    }
}
