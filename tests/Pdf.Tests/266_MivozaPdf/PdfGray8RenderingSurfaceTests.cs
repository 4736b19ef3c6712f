using Mivoza.Pdf;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Pdf.Tests.MivozaPdfRendering;

public class PdfGray8RenderingSurfaceTests
{
    [Fact]
    public void A_page_rendered_onto_a_gray8_surface_lands_in_its_bitmap()
    {
        var document = new PdfFixedDocument();
        var page = document.Pages.Add();
        page.Width = 144;
        page.Height = 72;
        page.Graphics.DrawRectangle(new PdfBrush(new PdfRgbColor(0, 0, 0)), 0, 0, 72, 72);

        var renderer = new PdfPageRenderer(page);
        var surface = renderer.CreateRenderingSurface<PdfGray8RenderingSurface>(100, 100);
        renderer.ConvertPageToImage(new PdfRendererSettings { DpiX = 100, DpiY = 100, RenderingSurface = surface });

        Assert.Equal(200, surface.Width);
        Assert.Equal(0, surface.Bitmap[50 * 200 + 50]);     // inside the black square
        Assert.Equal(255, surface.Bitmap[50 * 200 + 150]);  // white page
    }
}
