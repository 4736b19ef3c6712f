using Mivoza.Pdf;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering;

namespace Pdf.Tests.MivozaPdfRendering;

public class PdfPageRendererTests
{
    [Fact]
    public void A_page_is_rendered_to_a_png_sized_by_the_resolution()
    {
        var document = new PdfFixedDocument();
        var page = document.Pages.Add();
        page.Graphics.DrawRectangle(new PdfBrush(new PdfRgbColor(255, 0, 0)), 100, 200, 200, 100);
        var saved = new MemoryStream();
        document.Save(saved);
        var reopened = new PdfFixedDocument(new MemoryStream(saved.ToArray()));

        var png = new MemoryStream();
        PdfSize size = new PdfPageRenderer(reopened.Pages[0]).ConvertPageToImage(36, png, PdfPageImageFormat.Png);

        Assert.Equal(306, size.Width);
        Assert.Equal(396, size.Height);
        byte[] bytes = png.ToArray();
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, bytes.Take(4));
        // IHDR carries the same pixel size.
        Assert.Equal(306, (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19]);
        Assert.Equal(396, (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23]);
    }
}
