/*
 * Renders pages onto a gray surface that holds one byte per pixel and reads its Bitmap directly.
 * The bitmap is read row by row with the surface width as the stride, so pixel (x, y) is at y *
 * Width + x.
 */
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
        // At 100 dpi the 144x72-point page is 200x100 pixels, and the 72-point square covers
        // columns 0 to 99.
        page.Graphics.DrawRectangle(new PdfBrush(new PdfRgbColor(0, 0, 0)), 0, 0, 72, 72);

        var renderer = new PdfPageRenderer(page);
        var surface = renderer.CreateRenderingSurface<PdfGray8RenderingSurface>(100, 100);
        renderer.ConvertPageToImage(new PdfRendererSettings { DpiX = 100, DpiY = 100, RenderingSurface = surface });

        Assert.Equal(200, surface.Width);
        Assert.Equal(0, surface.Bitmap[50 * 200 + 50]);     // inside the black square
        Assert.Equal(255, surface.Bitmap[50 * 200 + 150]);  // white page
    }

    [Fact]
    public void An_image_on_a_gray8_page_keeps_its_grey()
    {
        // A 1x1 DeviceGray image of 0x40 over 100x100 points; a one-channel page is no mask surface.
        var latin1 = System.Text.Encoding.Latin1;
        // The cm maps the unit square to x 100..200 and page y 592..692, which is device rows
        // 100..200 from the top at 72 dpi, so (150, 150) falls inside.
        byte[] content = latin1.GetBytes("q 100 0 0 100 100 592 cm BI /W 1 /H 1 /BPC 8 /CS /G ID ")
            .Concat(new byte[] { 0x40 }).Concat(latin1.GetBytes(" EI Q\n")).ToArray();
        var renderer = new PdfPageRenderer(PdfImageRenderingTests.HandWrittenPage(content).Pages[0]);
        var surface = renderer.CreateRenderingSurface<PdfGray8RenderingSurface>(72, 72);
        renderer.ConvertPageToImage(new PdfRendererSettings { DpiX = 72, DpiY = 72, RenderingSurface = surface });

        // The image's 0x40 must come through exactly, not mixed with the white page.
        Assert.Equal(0x40, surface.Bitmap[150 * surface.Width + 150]);
    }

    [Fact]
    public void A_copy_of_part_of_a_gray8_page_keeps_each_pixel_in_its_column()
    {
        var document = new PdfFixedDocument();
        var page = document.Pages.Add();
        page.Width = 144;
        page.Height = 72;
        page.Graphics.DrawRectangle(new PdfBrush(new PdfRgbColor(0, 0, 0)), 0, 0, 72, 72);
        var renderer = new PdfPageRenderer(page);
        var surface = renderer.CreateRenderingSurface<PdfGray8RenderingSurface>(100, 100);
        renderer.ConvertPageToImage(new PdfRendererSettings { DpiX = 100, DpiY = 100, RenderingSurface = surface });

        // Row 50, columns 50..149: the square ends at column 100. The copy holds gray then alpha per pixel.
        var copy = (PdfByteRenderingSurface)surface.CreateCompatibleSurface(50, 50, 100, 1, true);

        // Two bytes per pixel, so copy pixel 10 is at byte 20; it is page column 60, inside the
        // square, while copy pixel 90 is page column 140, outside it.
        Assert.Equal(0, copy.Bitmap[2 * 10]);
        Assert.Equal(255, copy.Bitmap[2 * 90]);
    }
}
