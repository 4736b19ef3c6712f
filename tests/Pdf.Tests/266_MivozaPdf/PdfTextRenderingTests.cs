/*
 * Checks that text in each kind of font lands where it should when a page is rendered. Pages come
 * from Mivoza's own writer, from PdfPig, or from a reopened page whose font dictionary is
 * rewritten in place. DarkPixels renders each page at 72 dpi and counts dark pixels inside and
 * outside one fixed box around the text. Every test wants a healthy count inside and none outside,
 * so a glyph that is missing, misplaced or wrongly scaled fails. PageWithEmbeddedProgram and the
 * Type3 test edit COS objects of a page that Reopen has already loaded, and that same page object
 * goes to the renderer.
 */
using Mivoza.Pdf;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Pdf.Tests.MivozaPdfRendering;

public class PdfTextRenderingTests
{
    // "Hello" at 40 points with its top left near (72, 72) in page pixels at 72 dpi.
    private const int BoxX1 = 60, BoxY1 = 55, BoxX2 = 200, BoxY2 = 115;

    /// <summary>
    /// Searches the folder and every subfolder; First throws when nothing matches, so a machine
    /// without the font fails here rather than at rendering.
    /// </summary>
    private static string FontFile(string folder, string name) =>
        Directory.EnumerateFiles(folder, name, SearchOption.AllDirectories).First();

    private static string TrueTypeFile(string name) => FontFile("/usr/share/fonts", name);

    /// <summary>
    /// Saves to memory and parses the bytes again, so the page under test is read back as a loaded
    /// PDF; only the first page is returned.
    /// </summary>
    private static PdfPage Reopen(PdfFixedDocument document)
    {
        var saved = new MemoryStream();
        document.Save(saved);
        return new PdfFixedDocument(new MemoryStream(saved.ToArray())).Pages[0];
    }

    private static PdfPage PageWithText(PdfFont font)
    {
        var document = new PdfFixedDocument();
        document.Pages.Add().Graphics.DrawString("Hello", font, new PdfBrush(new PdfRgbColor(0, 0, 0)), 72, 72);
        return Reopen(document);
    }

    /// <summary>Renders the page at 72 dpi and counts dark pixels inside and outside the text box.</summary>
    private static (int inside, int outside) DarkPixels(PdfPage page)
    {
        var renderer = new PdfPageRenderer(page);
        var surface = renderer.CreateRenderingSurface<PdfArgbIntRenderingSurface>(72, 72);
        renderer.ConvertPageToImage(new PdfRendererSettings { DpiX = 72, DpiY = 72, RenderingSurface = surface });
        // Any error the renderer recorded fails the test before pixels are counted, so a page with
        // recorded errors never passes on its pixels alone.
        Assert.Null(renderer.RenderingErrors);
        byte[] rgba = new byte[4];
        int inside = 0, outside = 0;
        // The scan covers 612 x 792 pixels, one pixel per point of a 612 x 792 point page such as
        // the PdfPig one built below.
        for (int y = 0; y < 792; y++)
            for (int x = 0; x < 612; x++)
            {
                surface.GetPixel(x, y, rgba, 0);
                // A pixel is dark when its first three channels sum below 384, an average under
                // 128: (100, 100, 100) sums to 300 and counts, while (128, 128, 128) sums to 384
                // and is skipped.
                if (rgba[0] + rgba[1] + rgba[2] >= 3 * 128) continue;
                // Bounds are half open, so x from 60 to 199 and y from 55 to 114 count as inside.
                if (x >= BoxX1 && x < BoxX2 && y >= BoxY1 && y < BoxY2) inside++; else outside++;
            }
        return (inside, outside);
    }

    [Theory]
    [InlineData("simple")]   // /TrueType, WinAnsi, FontFile2 written by 265
    [InlineData("type0")]    // /Type0 Identity-H over /CIDFontType2, FontFile2 written by 265
    [InlineData("foreign")]  // symbolic /TrueType without /Encoding, FontFile2 written by another producer
    public void Text_in_an_embedded_TrueType_font_is_drawn_inside_its_box(string kind)
    {
        string file = TrueTypeFile("DejaVuSerif.ttf");
        PdfPage page;
        // PdfPig places the baseline at y = 700 in PDF space, which runs upward, so on the 792
        // point page it sits 92 pixels from the top, inside the 55 to 115 band.
        if (kind == "foreign")
        {
            var builder = new UglyToad.PdfPig.Writer.PdfDocumentBuilder();
            var font = builder.AddTrueTypeFont(File.ReadAllBytes(file));
            builder.AddPage(612, 792).AddText("Hello", 40, new UglyToad.PdfPig.Core.PdfPoint(72, 700), font);
            page = new PdfFixedDocument(new MemoryStream(builder.Build())).Pages[0];
        }
        else
        {
            page = PageWithText(kind == "simple" ? new PdfAnsiTrueTypeFont(file, 40, true) : new PdfUnicodeTrueTypeFont(file, 40, true));
        }

        var (inside, outside) = DarkPixels(page);
        // More than 300 dark pixels rules out a stray dot or a hairline; zero outside rules out
        // text drawn at the wrong place or scale.
        Assert.True(inside > 300, $"{inside} dark pixels inside the text box");
        Assert.Equal(0, outside);
    }

    private static PdfCosDictionary FontOf(PdfPage page)
    {
        // Pages built here hold a single font, so the first key under /Resources /Font is the one
        // DrawString used.
        var fonts = (PdfCosDictionary)((PdfCosDictionary)page.CosDictionary["/Resources"])["/Font"];
        return (PdfCosDictionary)fonts[fonts.Keys[0]];
    }

    /// <summary>
    /// A page whose text "AAAA" is shown in a font with the given embedded program: the font
    /// dictionary that 265 wrote is turned into a /Type1 font whose Differences name code 65.
    /// </summary>
    private static PdfPage PageWithEmbeddedProgram(string fontFileKey, PdfCosStream program, string glyphName)
    {
        var document = new PdfFixedDocument();
        // Helvetica only carries the text: "AAAA" puts character code 65 into the content stream
        // four times, and the font dictionary is then rewritten so that this code reaches
        // glyphName.
        document.Pages.Add().Graphics.DrawString("AAAA", new PdfStandardFont(PdfStandardFontFace.Helvetica, 40), new PdfBrush(new PdfRgbColor(0, 0, 0)), 72, 72);
        PdfPage page = Reopen(document);
        PdfCosDictionary font = FontOf(page);
        var descriptor = new PdfCosDictionary();
        descriptor["/Type"] = new PdfCosName("/FontDescriptor");
        descriptor["/FontName"] = new PdfCosName("/Embedded");
        descriptor["/Flags"] = new PdfCosNumber(32);
        // fontFileKey chooses the descriptor entry that holds the program, /FontFile for the Type1
        // test and /FontFile3 for the CFF one.
        descriptor[fontFileKey] = program;
        var differences = new PdfCosArray();
        differences.Add(new PdfCosNumber(65));
        differences.Add(new PdfCosName("/" + glyphName));
        var encoding = new PdfCosDictionary();
        encoding["/Differences"] = differences;
        font["/BaseFont"] = new PdfCosName("/Embedded");
        font["/Encoding"] = encoding;
        font["/FontDescriptor"] = descriptor;
        return page;
    }

    [Fact]
    public void Text_in_an_embedded_Type1_font_is_drawn()
    {
        // A Type1 font of this machine (groff's FreeEuro), its eexec part turned from hex to binary as a PDF embeds it.
        string pfa = File.ReadAllText(FontFile("/usr/share/groff", "freeeuro.pfa"));
        // Skips the keyword and the line breaks after it, so start is the first hex digit of the
        // encrypted part.
        int start = pfa.IndexOf("eexec") + 5;
        while (pfa[start] == '\r' || pfa[start] == '\n') start++;
        // The first run of ten zeros is taken as the point where the hex part ends and the zero
        // trailer begins.
        int end = pfa.IndexOf("0000000000");
        byte[] clear = System.Text.Encoding.ASCII.GetBytes(pfa.Substring(0, start));
        // The Uri.IsHexDigit filter drops line breaks before decoding; two hex digits make one
        // byte, so encrypted is half the length of the filtered hex text.
        byte[] encrypted = Convert.FromHexString(new string(pfa.Substring(start, end - start).Where(Uri.IsHexDigit).ToArray()));
        byte[] trailer = System.Text.Encoding.ASCII.GetBytes(pfa.Substring(end));
        var program = new PdfCosStream { Stream = clear.Concat(encrypted).Concat(trailer).ToArray() };
        // The three lengths give the sizes of the clear, binary and trailer parts in that order,
        // as a PDF Type1 font file stream records them; together they equal the stream's length.
        program["/Length1"] = new PdfCosNumber(clear.Length);
        program["/Length2"] = new PdfCosNumber(encrypted.Length);
        program["/Length3"] = new PdfCosNumber(trailer.Length);

        var (inside, outside) = DarkPixels(PageWithEmbeddedProgram("/FontFile", program, "Euro.serif"));
        Assert.True(inside > 300, $"{inside} dark pixels inside the text box");
        Assert.Equal(0, outside);
    }

    [Fact]
    public void Text_in_an_embedded_CFF_font_is_drawn()
    {
        // A CFF font of two glyphs: .notdef and, under the ISOAdobe charset's second name "space",
        // a square from (100,100) to (600,600) drawn by rmoveto / hlineto / vlineto.
        byte[] square = { 239, 239, 21, 248, 136, 6, 248, 136, 7, 252, 136, 6, 14 };
        // Builds a CFF INDEX: a two-byte count, an offset size of 1, one-byte offsets starting at
        // 1 and each holding the running end, then the joined items. Items of 1 and 13 bytes give
        // offsets 1, 2, 15. An empty INDEX is only its two-byte zero count.
        byte[] Index(params byte[][] items)
        {
            var bytes = new List<byte> { 0, (byte)items.Length, 1, 1 };
            int offset = 1;
            foreach (var item in items) bytes.Add((byte)(offset += item.Length));
            return items.Length == 0 ? new byte[] { 0, 0 } : bytes.Concat(items.SelectMany(i => i)).ToArray();
        }
        // Every operand is five bytes, a marker byte followed by the value high byte first, so the
        // top dict's size is fixed before any offset is known.
        byte[] Int(int v) => new byte[] { 29, (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        byte[] privateDict = { 139, 20 };
        // Three five-byte operands and two one-byte operators come to 17 bytes.
        int topDictSize = 5 + 1 + 5 + 5 + 1;
        // Header 4 + name INDEX 6 + top dict INDEX 22 + two empty INDEXes of 2 each = 36. The top
        // dict INDEX is measured on 17 zero bytes, because the real top dict needs this offset
        // first.
        int charStringsOffset = 4 + Index(new byte[] { (byte)'T' }).Length + Index(new byte[topDictSize]).Length + 2 + 2;
        byte[] charStrings = Index(new byte[] { 14 }, square);
        // After the char strings offset come the private dict's size, 2, and its offset, 36 + 20 =
        // 56, the byte right after the 20-byte char strings INDEX.
        byte[] topDict = Int(charStringsOffset).Concat(new byte[] { 17 }).Concat(Int(privateDict.Length)).Concat(Int(charStringsOffset + charStrings.Length)).Concat(new byte[] { 18 }).ToArray();
        // The order must match the offsets above: header, name, top dict, two empty INDEXes, char
        // strings, then the private dict last.
        byte[] cff = new byte[] { 1, 0, 4, 1 }.Concat(Index(new byte[] { (byte)'T' })).Concat(Index(topDict)).Concat(Index()).Concat(Index())
            .Concat(charStrings).Concat(privateDict).ToArray();
        var program = new PdfCosStream { Stream = cff };
        // /Type1C marks the /FontFile3 stream as a bare CFF font.
        program["/Subtype"] = new PdfCosName("/Type1C");

        // The square spans 500 of 1000 units, 20 points at size 40, so each of the four glyphs
        // fills about 400 pixels.
        var (inside, outside) = DarkPixels(PageWithEmbeddedProgram("/FontFile3", program, "space"));
        Assert.True(inside > 300, $"{inside} dark pixels inside the text box");
        Assert.Equal(0, outside);
    }

    [Fact]
    public void Text_in_a_Type3_font_is_drawn_with_its_glyph_procedures()
    {
        // The empty /FontFile stays in place; the entries below make the font a Type3 whose code
        // 65 leads through Differences to the procedure named square.
        PdfPage page = PageWithEmbeddedProgram("/FontFile", new PdfCosStream(), "square");
        PdfCosDictionary font = FontOf(page);
        font["/Subtype"] = new PdfCosName("/Type3");
        // A 0.001 matrix turns 1000 glyph units into one text unit, so at size 40 the square from
        // 100 to 500 becomes 4 to 20 points, 256 pixels per glyph.
        font["/FontMatrix"] = new PdfCosArray(new double[] { 0.001, 0, 0, 0.001, 0, 0 });
        font["/FontBBox"] = new PdfCosArray(new double[] { 0, 0, 1000, 1000 });
        font["/FirstChar"] = new PdfCosNumber(65);
        font["/LastChar"] = new PdfCosNumber(65);
        // The only width is for code 65 (FirstChar = LastChar = 65): 600 units, or 24 points at
        // size 40, between successive squares.
        font["/Widths"] = new PdfCosArray(new double[] { 600 });
        // d1 gives the glyph's width and box and leaves colour to the text's fill, so re f paints
        // in DrawString's black.
        var procedure = new PdfCosStream { Stream = System.Text.Encoding.ASCII.GetBytes("600 0 0 0 500 500 d1 100 100 400 400 re f") };
        var procedures = new PdfCosDictionary();
        procedures["/square"] = procedure;
        font["/CharProcs"] = procedures;

        var (inside, outside) = DarkPixels(page);
        Assert.True(inside > 300, $"{inside} dark pixels inside the text box");
        Assert.Equal(0, outside);
    }

    [Fact]
    public void A_standard_font_that_is_not_embedded_is_drawn_with_a_font_file_of_this_machine()
    {
        var (inside, outside) = DarkPixels(PageWithText(new PdfStandardFont(PdfStandardFontFace.Helvetica, 40)));
        Assert.True(inside > 300, $"{inside} dark pixels inside the text box");
        Assert.Equal(0, outside);
    }

    [Fact]
    public void Stroked_text_draws_outlines_and_invisible_text_draws_nothing()
    {
        var filled = DarkPixels(PageWithText(new PdfStandardFont(PdfStandardFontFace.Helvetica, 40))).inside;

        var document = new PdfFixedDocument();
        // A pen with a null brush makes DrawString stroke the outlines without filling them.
        document.Pages.Add().Graphics.DrawString("Hello", new PdfStandardFont(PdfStandardFontFace.Helvetica, 40), new PdfPen(new PdfRgbColor(0, 0, 0), 1), null, 72, 72);
        var (stroked, strokedOutside) = DarkPixels(Reopen(document));
        // One-point outlines darken fewer pixels than filled glyphs, so the stroked count must be
        // at least 100 and at least 100 below the filled count.
        Assert.InRange(stroked, 100, filled - 100);
        Assert.Equal(0, strokedOutside);

        var invisibleFont = new PdfStandardFont(PdfStandardFontFace.Helvetica, 40) { TextRenderingMode = PdfTextRenderingMode.NoFillNoStrokeText };
        // NoFillNoStrokeText places the text without painting it, so the whole page stays light.
        Assert.Equal((0, 0), DarkPixels(PageWithText(invisibleFont)));
    }
}
