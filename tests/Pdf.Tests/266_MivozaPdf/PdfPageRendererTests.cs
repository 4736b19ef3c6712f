/*
 * Renders pages built with the graphics API at 36 dpi, half scale, so a pixel is two points. The
 * tests check the output size in a PNG and where filled and stroked shapes land. They also check
 * how a background colour reaches surfaces with different channel orders, how a transparent
 * background is flattened, and a one-bit PNG written through a strip surface from a render list.
 */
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
        // The new page is 612x792 points; at 36 dpi that is 612 * 36 / 72 = 306 by 396 pixels.
        PdfSize size = new PdfPageRenderer(reopened.Pages[0]).ConvertPageToImage(36, png, PdfPageImageFormat.Png);

        Assert.Equal(306, size.Width);
        Assert.Equal(396, size.Height);
        byte[] bytes = png.ToArray();
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, bytes.Take(4));
        // IHDR carries the same pixel size.
        Assert.Equal(306, (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19]);
        Assert.Equal(396, (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23]);
    }

    [Fact]
    public void Filled_and_stroked_shapes_land_on_the_right_pixels()
    {
        var document = new PdfFixedDocument();
        var page = document.Pages.Add();
        page.Graphics.DrawRectangle(new PdfBrush(new PdfRgbColor(255, 0, 0)), 100, 200, 200, 100);
        // The 4-point line at y 400 covers 398..402 points, rows 199..201 at half scale.
        page.Graphics.DrawLine(new PdfPen(new PdfRgbColor(0, 0, 255), 4), 100, 400, 400, 400);

        var renderer = new PdfPageRenderer(page);
        var surface = renderer.CreateRenderingSurface<Mivoza.Pdf.Rendering.RenderingSurfaces.PdfArgbIntRenderingSurface>(36, 36);
        renderer.ConvertPageToImage(new PdfRendererSettings { DpiX = 36, DpiY = 36, RenderingSurface = surface });

        byte[] rgba = new byte[4];
        surface.GetPixel(100, 125, rgba, 0);   // inside the rectangle (points 200,250 at half scale)
        Assert.Equal(new byte[] { 255, 0, 0 }, rgba.Take(3));
        surface.GetPixel(100, 200, rgba, 0);   // on the line (y 400 points)
        Assert.Equal(new byte[] { 0, 0, 255 }, rgba.Take(3));
        surface.GetPixel(20, 20, rgba, 0);     // background
        Assert.Equal(new byte[] { 255, 255, 255 }, rgba.Take(3));
    }

    [Fact]
    public void The_background_colour_fills_an_rgba_int_surface_in_its_own_channel_order()
    {
        var document = new PdfFixedDocument();
        var page = document.Pages.Add();
        page.Graphics.DrawRectangle(new PdfBrush(new PdfRgbColor(0, 0, 255)), 100, 200, 200, 100);

        var renderer = new PdfPageRenderer(page);
        var surface = renderer.CreateRenderingSurface<Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRgbaIntRenderingSurface>(36, 36);
        // Read as alpha, red, green, blue, 0xFFFF0000 is opaque red; unchecked lets this value,
        // above int.MaxValue, become a negative int.
        renderer.ConvertPageToImage(new PdfRendererSettings { DpiX = 36, DpiY = 36, RenderingSurface = surface, BackgroundColor = unchecked((int)0xFFFF0000) });

        byte[] rgba = new byte[4];
        surface.GetPixel(100, 125, rgba, 0);   // inside the blue rectangle
        // The rectangle comes back as blue with full alpha, in the surface's own byte order.
        Assert.Equal(new byte[] { 0, 0, 255, 255 }, rgba);
        surface.GetPixel(20, 20, rgba, 0);     // the red background
        Assert.Equal(new byte[] { 255, 0, 0, 255 }, rgba);
    }

    [Fact]
    public void The_background_colour_fills_a_bgra_byte_surface_in_its_own_channel_order()
    {
        var page = new PdfFixedDocument().Pages.Add();
        var renderer = new PdfPageRenderer(page);
        var surface = renderer.CreateRenderingSurface<Mivoza.Pdf.Rendering.RenderingSurfaces.PdfBgraByteRenderingSurface>(36, 36);
        renderer.ConvertPageToImage(new PdfRendererSettings { DpiX = 36, DpiY = 36, RenderingSurface = surface, BackgroundColor = unchecked((int)0xFFFF0000) });

        byte[] rgba = new byte[4];
        // The same ARGB value must come out as red even though this surface stores its bytes blue
        // first.
        surface.GetPixel(20, 20, rgba, 0);     // the red background
        Assert.Equal(new byte[] { 255, 0, 0, 255 }, rgba);
    }

    [Fact]
    public void Converting_from_bgra_after_a_render_flattens_a_transparent_background_onto_white()
    {
        var renderer = new PdfPageRenderer(new PdfFixedDocument().Pages.Add());
        var surface = renderer.CreateRenderingSurface<Mivoza.Pdf.Rendering.RenderingSurfaces.PdfArgbIntRenderingSurface>(36, 36);
        // A background of 0 is zero alpha and zero colour, and the empty page paints nothing over
        // it.
        renderer.ConvertPageToImage(new PdfRendererSettings { DpiX = 36, DpiY = 36, RenderingSurface = surface, BackgroundColor = 0 });
        surface.ConvertFromBgra();

        byte[] rgba = new byte[4];
        surface.GetPixel(20, 20, rgba, 0);
        // The transparent pixel comes back as opaque white, not black, which shows it is blended
        // onto white.
        Assert.Equal(new byte[] { 255, 255, 255, 255 }, rgba);
    }

    [Fact]
    public void A_render_list_is_saved_as_a_black_and_white_png_through_a_strip_surface()
    {
        var document = new PdfFixedDocument();
        var page = document.Pages.Add();
        page.Graphics.DrawRectangle(new PdfBrush(new PdfRgbColor(0, 0, 0)), 100, 200, 200, 100);

        var renderer = new PdfPageRenderer(page);
        // The strip surface is 306x396, the page size at 36 dpi.
        var settings = new PdfRendererSettings { DpiX = 36, DpiY = 36, RenderingSurface = new Mivoza.Pdf.Rendering.RenderingSurfaces.PdfBlackWhiteStripRenderingSurface(306, 396) };
        var png = new MemoryStream();
        // The render list is built first and then drawn with the same settings, so both steps use
        // the strip surface and the same resolution.
        PdfSize size = renderer.ConvertRenderListToImage(renderer.ConvertPageToRenderList(settings), png, PdfPageImageFormat.Png, settings);

        Assert.Equal(306, size.Width);
        byte[] bytes = png.ToArray();
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, bytes.Take(4));
        // Byte 24 comes right after the IHDR width and height.
        Assert.Equal(1, bytes[24]);   // IHDR bit depth: one bit a pixel
    }
}
