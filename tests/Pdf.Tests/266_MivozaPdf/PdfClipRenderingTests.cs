using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Rendering.RenderingSurfaces;
using static Pdf.Tests.MivozaPdfRendering.PdfImageRenderingTests;

namespace Pdf.Tests.MivozaPdfRendering;

public class PdfClipRenderingTests
{
    private static readonly byte[] White = { 255, 255, 255 }, Red = { 255, 0, 0 }, Blue = { 0, 0, 255 };

    // A circle of radius 100 around page (200, 592), device (200, 200) at 72 dpi, as four Bezier arcs.
    private const string Circle = "300 592 m 300 647.23 255.23 692 200 692 c 144.77 692 100 647.23 100 592 c " +
                                  "100 536.77 144.77 492 200 492 c 255.23 492 300 536.77 300 592 c h ";

    private static PdfArgbIntRenderingSurface Draw(string content, string resources = "<<>>", params string[] extraObjects)
        => Render(HandWrittenPage(System.Text.Encoding.Latin1.GetBytes(content), resources, extraObjects));

    private static void AssertOnlyInsideTheCircle(PdfArgbIntRenderingSurface surface, byte[] colour)
    {
        Assert.Equal(colour, Pixel(surface, 200, 200));
        Assert.Equal(colour, Pixel(surface, 110, 200));
        Assert.Equal(White, Pixel(surface, 105, 105));   // corners of the painted square
        Assert.Equal(White, Pixel(surface, 295, 295));
        Assert.Equal(White, Pixel(surface, 290, 110));
    }

    [Fact]
    public void A_rectangle_clipped_by_a_circle_is_painted_only_inside_the_circle()
    {
        var surface = Draw($"q {Circle}W n 1 0 0 rg 100 492 200 200 re f Q 0 0 1 rg 400 492 100 100 re f");

        AssertOnlyInsideTheCircle(surface, Red);
        Assert.Equal(Blue, Pixel(surface, 450, 250));   // after Q the clip is gone
    }

    [Fact]
    public void An_even_odd_clip_leaves_a_hole_where_a_nonzero_clip_does_not()
    {
        // Two squares of one direction, the small one inside the big one: W* cuts it out, W keeps it.
        var surface = Draw("q 100 492 200 200 re 150 542 100 100 re W* n 1 0 0 rg 0 0 612 792 re f Q " +
                           "q 350 492 200 200 re 400 542 100 100 re W n 0 0 1 rg 0 0 612 792 re f Q");

        Assert.Equal(Red, Pixel(surface, 120, 200));
        Assert.Equal(White, Pixel(surface, 200, 200));  // the hole
        Assert.Equal(Blue, Pixel(surface, 450, 200));
        Assert.Equal(Blue, Pixel(surface, 370, 200));
        Assert.Equal(White, Pixel(surface, 50, 50));
    }

    [Fact]
    public void Images_and_shadings_follow_the_clip_path()
    {
        string shading = "<< /ShadingType 2 /ColorSpace /DeviceRGB /Coords [0 0 612 0] " +
                         "/Function << /FunctionType 2 /Domain [0 1] /C0 [1 0 0] /C1 [1 0 0] /N 1 >> >>";
        var image = Draw($"q {Circle}W n 200 0 0 200 100 492 cm BI /W 1 /H 1 /BPC 8 /CS /RGB ID \u00ff\0\0 EI Q");
        var shaded = Draw($"q {Circle}W n /Sh1 sh Q", "<< /Shading << /Sh1 5 0 R >> >>", shading);

        AssertOnlyInsideTheCircle(image, Red);
        AssertOnlyInsideTheCircle(shaded, Red);
    }

    [Fact]
    public void A_text_clip_lets_paint_through_the_glyphs_only()
    {
        // "O" at 300 points in clip mode (7), then the whole page is painted red: only the ring shows.
        var surface = Draw("BT /F1 300 Tf 7 Tr 100 400 Td (O) Tj ET 1 0 0 rg 0 0 612 792 re f",
                           "<< /Font << /F1 5 0 R >> >>", "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>");

        int minX = int.MaxValue, minY = int.MaxValue, maxX = -1, maxY = -1, red = 0;
        for (int y = 0; y < 792; y++)
            for (int x = 0; x < 612; x++)
                if (Pixel(surface, x, y).SequenceEqual(Red))
                {
                    red++;
                    minX = Math.Min(minX, x); maxX = Math.Max(maxX, x); minY = Math.Min(minY, y); maxY = Math.Max(maxY, y);
                }
        Assert.True(red > 2000, $"{red} red pixels");
        Assert.InRange(maxY, 300, 400);                                  // above the baseline (y 392)
        Assert.Equal(White, Pixel(surface, (minX + maxX) / 2, (minY + maxY) / 2));  // inside the ring
        Assert.True(red < (maxX - minX + 1) * (maxY - minY + 1) * 0.7, "the clip is the glyph, not its box");
    }

    [Fact]
    public void An_annotation_is_drawn_from_its_appearance_stream_and_one_without_is_skipped()
    {
        // A link with no appearance first, then a square whose /AP /N paints its 100x50 box blue at page (100, 600).
        string link = "<< /Type /Annot /Subtype /Link /Rect [100 500 200 550] /Border [0 0 0] >>";
        string square = "<< /Type /Annot /Subtype /Square /Rect [100 600 200 650] /F 4 /AP << /N 7 0 R >> >>";
        const string paint = "0 0 1 rg 0 0 100 50 re f";
        string form = $"<< /Type /XObject /Subtype /Form /BBox [0 0 100 50] /Length {paint.Length} >>\nstream\n{paint}\nendstream";
        var latin1 = System.Text.Encoding.Latin1;
        var document = HandWrittenPage(latin1.GetBytes("0 g 400 100 50 50 re f"), "<<>> /Annots [5 0 R 6 0 R]", link, square, form);

        var renderer = new PdfPageRenderer(document.Pages[0]);
        var surface = renderer.CreateRenderingSurface<PdfArgbIntRenderingSurface>(72, 72);
        renderer.ConvertPageToImage(new PdfRendererSettings { DpiX = 72, DpiY = 72, RenderingSurface = surface });

        Assert.Null(renderer.RenderingErrors);
        Assert.Equal(Blue, Pixel(surface, 150, 170));    // page (150, 622)
        Assert.Equal(White, Pixel(surface, 150, 270));   // the link draws nothing
        Assert.Equal(White, Pixel(surface, 250, 170));
    }

    [Fact]
    public void An_annotation_without_an_appearance_is_drawn_from_the_one_its_type_builds()
    {
        // A square with a 4 point green border and no /AP: its generator writes "re S" (the left edge is the closing segment).
        string square = "<< /Type /Annot /Subtype /Square /Rect [100 600 200 650] /C [0 1 0] /BS << /W 4 >> >>";
        var document = HandWrittenPage(System.Text.Encoding.Latin1.GetBytes(""), "<<>> /Annots [5 0 R]", square);

        var renderer = new PdfPageRenderer(document.Pages[0]);
        var surface = renderer.CreateRenderingSurface<PdfArgbIntRenderingSurface>(72, 72);
        renderer.ConvertPageToImage(new PdfRendererSettings { DpiX = 72, DpiY = 72, RenderingSurface = surface });

        Assert.Null(renderer.RenderingErrors);
        Assert.Equal(new byte[] { 0, 255, 0 }, Pixel(surface, 101, 167));   // left edge
        Assert.Equal(new byte[] { 0, 255, 0 }, Pixel(surface, 198, 167));   // right edge
        Assert.Equal(new byte[] { 0, 255, 0 }, Pixel(surface, 150, 143));   // top edge
        Assert.Equal(White, Pixel(surface, 150, 167));                      // no interior colour
    }

    [Fact]
    public void Settings_that_turn_text_off_keep_it_off_after_an_annotation_fails_to_draw()
    {
        // A 300 point "H" and a text field without appearance, which this build cannot make (a rendering error).
        string font = "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>";
        string field = "<< /Type /Annot /Subtype /Widget /FT /Tx /T (a) /V (x) /DA (/Helv 12 Tf 0 g) /Rect [100 600 200 650] >>";
        var document = HandWrittenPage(System.Text.Encoding.Latin1.GetBytes("BT /F1 300 Tf 100 400 Td (H) Tj ET"),
                                       "<< /Font << /F1 5 0 R >> >> /Annots [6 0 R]", font, field);

        var renderer = new PdfPageRenderer(document.Pages[0]);
        var surface = renderer.CreateRenderingSurface<PdfArgbIntRenderingSurface>(72, 72);
        var settings = new PdfRendererSettings { DpiX = 72, DpiY = 72, RenderingSurface = surface, RenderText = false };
        renderer.ConvertPageToImage(settings);
        renderer.ConvertPageToImage(settings);   // the same settings again

        Assert.False(settings.RenderText);
        Assert.Equal(White, Pixel(surface, 150, 300));   // the stem of the "H" (page 150, 492) stays unpainted
    }
}
