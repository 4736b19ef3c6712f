/*
 * Memoises font resolution per requested font: the first non-null answer from the inner resolver
 * is stored under that font and returned on later lookups.
 */
using Mivoza.Pdf.Graphics;

namespace PriraTor.Pdf.Toolkits.Mivoza;

internal class CachedFontResolver : IFontResolver
{
    private readonly Dictionary<global::PriraTor.Pdf.Text.PdfFont, PdfFont> _cachedFonts;
    private readonly IFontResolver _fontResolver;

    public CachedFontResolver(IFontResolver font_resolver)
    {
        _fontResolver = font_resolver;
        _cachedFonts = [];
    }

    public PdfFont? Resolve(global::PriraTor.Pdf.Text.PdfFont find_font)
    {
        if (_cachedFonts.TryGetValue(find_font, out PdfFont? font))
        {
            return font;
        }

        PdfFont? res = _fontResolver.Resolve(find_font);

        // Null results are not stored, so a font the inner resolver cannot find is asked for again
        // on every call.
        if (res != null)
        {
            _cachedFonts.Add(find_font, res);
        }

        return res;
    }
}
