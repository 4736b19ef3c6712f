/*
 * Paints shadings and patterns on hand-written pages rendered at 72 dpi and samples their colours,
 * allowing 8 per channel for rounding and interpolation. Page space counts y from the bottom of
 * the 792-point page, so page y 392..492 is device rows 400..300; most tests clip or fill that
 * band at x 100..300. A sample point is a pixel centre, half a point past the integer coordinate,
 * which is why points near the ends are taken one or two pixels in.
 */
namespace Pdf.Tests.MivozaPdfRendering;

public class PdfShadingRenderingTests
{
    private static void AssertNear(int r, int g, int b, byte[] actual)
    {
        Assert.True(Math.Abs(r - actual[0]) <= 8 && Math.Abs(g - actual[1]) <= 8 && Math.Abs(b - actual[2]) <= 8,
            $"expected {r},{g},{b}, got {string.Join(",", actual)}");
    }

    [Fact]
    public void An_axial_shading_is_painted_inside_the_clip_and_extended_only_at_the_start()
    {
        // Red to blue from x 150 to 250, extended before the start only; clipped to x 100..300, y 300..400 from the top.
        string shading = "<< /ShadingType 2 /ColorSpace /DeviceRGB /Coords [150 0 250 0] /Extend [true false] " +
                         "/Function << /FunctionType 2 /Domain [0 1] /C0 [1 0 0] /C1 [0 0 1] /N 1 >> >>";
        // re W n sets the rectangle as the clip without painting it, so sh paints the shading only
        // inside the band.
        byte[] content = System.Text.Encoding.Latin1.GetBytes("q 100 392 200 100 re W n /Sh1 sh Q");

        var surface = PdfImageRenderingTests.Render(PdfImageRenderingTests.HandWrittenPage(content, "<< /Shading << /Sh1 5 0 R >> >>", shading));

        AssertNear(255, 0, 0, PdfImageRenderingTests.Pixel(surface, 120, 350));    // extended start colour
        AssertNear(255, 0, 0, PdfImageRenderingTests.Pixel(surface, 151, 350));
        // At x 200.5, t is (200.5 - 150) / 100, about 0.5, so the colour is about half red and
        // half blue: 128, 0, 127 within tolerance.
        AssertNear(128, 0, 127, PdfImageRenderingTests.Pixel(surface, 200, 350));  // half way
        AssertNear(0, 0, 255, PdfImageRenderingTests.Pixel(surface, 248, 350));
        Assert.Equal(new byte[] { 255, 255, 255 }, PdfImageRenderingTests.Pixel(surface, 280, 350));  // past the end, not extended
        Assert.Equal(new byte[] { 255, 255, 255 }, PdfImageRenderingTests.Pixel(surface, 120, 420));  // outside the clip
    }

    [Fact]
    public void A_radial_shading_pattern_fills_the_path()
    {
        // A rectangle (x 100..300, y 300..400 from the top) filled with a shading pattern: red at the
        // centre (200, 350) to blue at radius 50, extended outwards.
        string pattern = "<< /PatternType 2 /Shading << /ShadingType 3 /ColorSpace /DeviceRGB /Coords [200 442 0 200 442 50] " +
                         "/Extend [false true] /Function << /FunctionType 2 /Domain [0 1] /C0 [1 0 0] /C1 [0 0 1] /N 1 >> >> >>";
        // Selecting the Pattern colour space and setting P1 as the fill makes the rectangle fill
        // use the shading.
        byte[] content = System.Text.Encoding.Latin1.GetBytes("/Pattern cs /P1 scn 100 392 200 100 re f");

        var surface = PdfImageRenderingTests.Render(PdfImageRenderingTests.HandWrittenPage(content, "<< /Pattern << /P1 5 0 R >> >>", pattern));

        AssertNear(255, 0, 0, PdfImageRenderingTests.Pixel(surface, 200, 350));
        // The centre is page (200, 442), device (200, 350); x 225.5 is 25.5 out of 50, so t is
        // about 0.51, nearly an even mix.
        AssertNear(128, 0, 127, PdfImageRenderingTests.Pixel(surface, 225, 350));
        // At x 290.5 the distance is about 90, beyond radius 50, so the extended end colour, blue,
        // is used.
        AssertNear(0, 0, 255, PdfImageRenderingTests.Pixel(surface, 290, 350));   // beyond the end circle, extended
        Assert.Equal(new byte[] { 255, 255, 255 }, PdfImageRenderingTests.Pixel(surface, 50, 350));
    }

    [Fact]
    public void A_stitched_function_of_a_sampled_and_an_exponential_function_colours_the_shading()
    {
        // x 100..200: a sampled function (2 samples, red then blue); x 200..300: blue to green.
        string shading = "<< /ShadingType 2 /ColorSpace /DeviceRGB /Coords [100 0 300 0] " +
                         "/Function << /FunctionType 3 /Domain [0 1] /Bounds [0.5] /Encode [0 1 0 1] /Functions [6 0 R " +
                         "<< /FunctionType 2 /Domain [0 1] /C0 [0 0 1] /C1 [0 1 0] /N 1 >>] >> >>";
        string sampled = "<< /FunctionType 0 /Domain [0 1] /Range [0 1 0 1 0 1] /Size [2] /BitsPerSample 8 " +
                         "/Filter /ASCIIHexDecode /Length 13 >>\nstream\nFF00000000FF>\nendstream";
        byte[] content = System.Text.Encoding.Latin1.GetBytes("q 100 392 200 100 re W n /Sh1 sh Q");

        var surface = PdfImageRenderingTests.Render(PdfImageRenderingTests.HandWrittenPage(content, "<< /Shading << /Sh1 5 0 R >> >>", shading, sampled));

        AssertNear(255, 0, 0, PdfImageRenderingTests.Pixel(surface, 101, 350));
        // x 150.5 gives t about 0.25, which is 0.5 within the first half: halfway between the
        // sampled red and blue.
        AssertNear(128, 0, 127, PdfImageRenderingTests.Pixel(surface, 150, 350));
        // x 250.5 gives t about 0.75, which is 0.5 within the second half: halfway from blue to
        // green.
        AssertNear(0, 128, 127, PdfImageRenderingTests.Pixel(surface, 250, 350));
        AssertNear(0, 255, 0, PdfImageRenderingTests.Pixel(surface, 298, 350));
    }

    [Fact]
    public void An_exponential_function_without_C1_runs_from_C0_to_one()
    {
        // Black to white from x 100 to 300: C1 is left out and defaults to [1.0].
        string shading = "<< /ShadingType 2 /ColorSpace /DeviceGray /Coords [100 0 300 0] " +
                         "/Function << /FunctionType 2 /Domain [0 1] /C0 [0] /N 1 >> >>";
        byte[] content = System.Text.Encoding.Latin1.GetBytes("q 100 392 200 100 re W n /Sh1 sh Q");

        var surface = PdfImageRenderingTests.Render(PdfImageRenderingTests.HandWrittenPage(content, "<< /Shading << /Sh1 5 0 R >> >>", shading));

        AssertNear(0, 0, 0, PdfImageRenderingTests.Pixel(surface, 101, 350));
        // At x 200.5, t is about 0.5, and with C1 taken as 1 the gray is about 128.
        AssertNear(128, 128, 128, PdfImageRenderingTests.Pixel(surface, 200, 350));
        AssertNear(255, 255, 255, PdfImageRenderingTests.Pixel(surface, 298, 350));
    }

    [Fact]
    public void A_postscript_function_s_cvi_truncates_to_an_integer()
    {
        // Gray = cvi(2t) from x 100 to 300: black before the middle, white after it.
        const string program = "{ 2 mul cvi }";
        string shading = "<< /ShadingType 2 /ColorSpace /DeviceGray /Coords [100 0 300 0] /Function 6 0 R >>";
        // The program is ASCII, so its char count is its byte count for Length; Range [0 1] clips
        // the result.
        string function = $"<< /FunctionType 4 /Domain [0 1] /Range [0 1] /Length {program.Length} >>\nstream\n{program}\nendstream";
        byte[] content = System.Text.Encoding.Latin1.GetBytes("q 100 392 200 100 re W n /Sh1 sh Q");

        var surface = PdfImageRenderingTests.Render(PdfImageRenderingTests.HandWrittenPage(content, "<< /Shading << /Sh1 5 0 R >> >>", shading, function));

        // x 160.5 gives t about 0.3 and 2t about 0.6, truncated to 0: black. x 260.5 gives 2t
        // about 1.6, truncated to 1: white.
        AssertNear(0, 0, 0, PdfImageRenderingTests.Pixel(surface, 160, 350));
        AssertNear(255, 255, 255, PdfImageRenderingTests.Pixel(surface, 260, 350));
    }

    [Fact]
    public void A_function_shading_without_a_domain_covers_the_unit_square()
    {
        // Domain left out (default [0 1 0 1]); the shading matrix maps the unit square to x 100..300, y 300..400 from the top.
        string shading = "<< /ShadingType 1 /ColorSpace /DeviceRGB /Matrix [200 0 0 100 100 392] " +
                         "/Function << /FunctionType 2 /Domain [0 1] /C0 [1 0 0] /C1 [0 0 1] /N 1 >> >>";
        // The Matrix maps the unit square onto page x 100..300, y 392..492. There is no clip, so
        // points outside the domain are left unpainted.
        byte[] content = System.Text.Encoding.Latin1.GetBytes("/Sh1 sh");

        var surface = PdfImageRenderingTests.Render(PdfImageRenderingTests.HandWrittenPage(content, "<< /Shading << /Sh1 5 0 R >> >>", shading));

        AssertNear(255, 0, 0, PdfImageRenderingTests.Pixel(surface, 101, 350));
        // x 200.5 maps to about 0.5 across the square, halfway from red to blue.
        AssertNear(128, 0, 127, PdfImageRenderingTests.Pixel(surface, 200, 350));
        Assert.Equal(new byte[] { 255, 255, 255 }, PdfImageRenderingTests.Pixel(surface, 50, 350));  // outside the domain
    }

    [Fact]
    public void A_lattice_shading_draws_every_row_of_vertices()
    {
        // Two vertices a row, three rows: red at y 392, green at 442, blue at 492 (device rows 400, 350, 300), x 100..300.
        const string data = "00640188FF0000 012C0188FF0000 006401BA00FF00 012C01BA00FF00 006401EC0000FF 012C01EC0000FF>";
        string shading = "<< /ShadingType 5 /ColorSpace /DeviceRGB /BitsPerCoordinate 16 /BitsPerComponent 8 /VerticesPerRow 2 " +
                         "/Decode [0 65535 0 65535 0 1 0 1 0 1] /Filter /ASCIIHexDecode " +
                         $"/Length {data.Length} >>\nstream\n{data}\nendstream";
        byte[] content = System.Text.Encoding.Latin1.GetBytes("/Sh1 sh");

        var surface = PdfImageRenderingTests.Render(PdfImageRenderingTests.HandWrittenPage(content, "<< /Shading << /Sh1 5 0 R >> >>", shading));

        // Row 375 is page y 417, halfway between the red and green rows, so the colour is half of
        // each; row 325 mixes green and blue the same way.
        AssertNear(128, 128, 0, PdfImageRenderingTests.Pixel(surface, 200, 375));
        AssertNear(0, 255, 0, PdfImageRenderingTests.Pixel(surface, 200, 350));   // the middle row
        AssertNear(0, 128, 127, PdfImageRenderingTests.Pixel(surface, 200, 325));
    }

    [Fact]
    public void A_tiling_pattern_repeats_its_cell_inside_the_path()
    {
        // A 10x10 red square every 20 units (pattern space = page space), filling x 100..300, y 300..400 from the top.
        const string cell = "1 0 0 rg 0 0 10 10 re f";
        // PaintType 1 means the cell carries its own colour; the 10x10 BBox with XStep and YStep
        // 20 leaves a 10-unit gap after each red square.
        string pattern = "<< /Type /Pattern /PatternType 1 /PaintType 1 /TilingType 1 /BBox [0 0 10 10] /XStep 20 /YStep 20 " +
                         $"/Resources << >> /Length {cell.Length} >>\nstream\n{cell}\nendstream";
        byte[] content = System.Text.Encoding.Latin1.GetBytes("/Pattern cs /P1 scn 100 392 200 100 re f");

        var surface = PdfImageRenderingTests.Render(PdfImageRenderingTests.HandWrittenPage(content, "<< /Pattern << /P1 5 0 R >> >>", pattern));

        // Device (105, 305) is page (105.5, 486.5): 5.5 and 6.5 into a cell.
        Assert.Equal(new byte[] { 255, 0, 0 }, PdfImageRenderingTests.Pixel(surface, 105, 305));
        // Device (285, 385) is page (285.5, 406.5), again 5.5 and 6.5 into a cell.
        Assert.Equal(new byte[] { 255, 0, 0 }, PdfImageRenderingTests.Pixel(surface, 285, 385));
        // Page x 115.5 is 15.5 into the 20-unit step, past the 10-unit square.
        Assert.Equal(new byte[] { 255, 255, 255 }, PdfImageRenderingTests.Pixel(surface, 115, 305));  // between cells
        Assert.Equal(new byte[] { 255, 255, 255 }, PdfImageRenderingTests.Pixel(surface, 85, 305));   // outside the path
    }
}
