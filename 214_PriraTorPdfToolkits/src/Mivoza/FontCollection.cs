/*
 * Keeps one shared instance per distinct font: GetOrAdd returns a stored font that matches on
 * name, size, bold and italic, and otherwise stores and returns the given one.
 */
using PriraTor.Pdf.Text;

namespace PriraTor.Pdf.Toolkits.Mivoza;

internal class FontCollection
{
    private static bool FontsAreEqual(PdfFont x, PdfFont y)
        => x.Name == y.Name && x.Size == y.Size && x.Bold == y.Bold && x.Italic == y.Italic;

    private readonly ExtractFontNameFromFriendlyFontName _fontNameExtractor = new();
    private readonly List<PdfFont> _fonts = [];

    public PdfFont GetOrAdd(global::Mivoza.Pdf.Content.PdfTextFragment text_fragment)
    {
        // Size is made positive, so a fragment with size -12 reuses the font for size 12. The
        // style flags come from substrings of the unstripped name.
        return GetOrAdd(new PdfFont
        {
            Name = _fontNameExtractor.Extract(text_fragment.FriendlyFontName),
            Size = Math.Abs(text_fragment.TransformedFontSize),
            Bold = text_fragment.FriendlyFontName.Contains("Bold"),
            Italic = text_fragment.FriendlyFontName.Contains("Italic")
        });
    }

    public PdfFont GetOrAdd(PdfFont font)
    {
        PdfFont? existing = _fonts.FirstOrDefault(f => FontsAreEqual(f, font));

        if (existing != null)
        {
            return existing;
        }

        _fonts.Add(font);

        return font;
    }
}
