/*
 * Caches resolved fonts by family name and style, ignoring size. A hit with the same size is
 * returned as is. A hit with another size is rebuilt at the new size from the cached face, without
 * asking the inner resolver. Only results of the three cloneable font types are cached, so other
 * types always go back to the inner resolver.
 */
using Mivoza.Pdf.Graphics;

namespace PriraTor.Pdf.Toolkits.Mivoza;

internal sealed class FontFaceCacheResolver : IFontResolver
{
    /// <summary>
    /// Being a record, it compares by value, which lets it serve as the dictionary key.
    /// </summary>
    private record FontFace(string FontFamily, bool Bold, bool Italic)
    {
        public static FontFace CreateFrom(global::PriraTor.Pdf.Text.PdfFont font) => new(font.Name, font.Bold, font.Italic);
    }

    private readonly IFontResolver _fontResolver;
    private readonly Dictionary<FontFace, PdfFont> _cacheItems;

    public FontFaceCacheResolver(IFontResolver font_resolver)
    {
        _fontResolver = font_resolver;

        _cacheItems = new Dictionary<FontFace, PdfFont>();
    }

    public PdfFont? Resolve(global::PriraTor.Pdf.Text.PdfFont find_font)
    {
        FontFace key = CreateKeyFromFont(find_font);

        if (_cacheItems.TryGetValue(key, out PdfFont? cached_item))
        {
            // The stored entry keeps the size it was first resolved with. A request for a
            // different size gets a fresh clone each time, and that clone is not stored.
            if (cached_item.Size == find_font.Size)
            {
                return cached_item;
            }
            else
            {
                return CloneFontFaceWithSize(cached_item, find_font.Size);
            }
        }

        PdfFont? resolved_font = _fontResolver.Resolve(find_font);

        if (resolved_font != null && IsFontFaceCloneable(resolved_font))
        {
            _cacheItems[key] = resolved_font;
        }

        return resolved_font;
    }

    /// <summary>
    /// Must accept only types that CloneFontFaceWithSize handles, or a cached entry requested at
    /// another size would throw NotSupportedException.
    /// </summary>
    private static bool IsFontFaceCloneable(PdfFont font)
    {
        return font switch
        {
            PdfUnicodeTrueTypeFont => true,
            PdfAnsiTrueTypeFont => true,
            PdfStandardFont => true,
            _ => false
        };
    }

    private static PdfFont CloneFontFaceWithSize(PdfFont font, double new_size)
    {
        return font switch
        {
            PdfUnicodeTrueTypeFont f => new PdfUnicodeTrueTypeFont(f, new_size),
            PdfAnsiTrueTypeFont f => new PdfAnsiTrueTypeFont(f, new_size),
            PdfStandardFont f => new PdfStandardFont(f.FontFace, new_size),
            _ => throw new NotSupportedException("Clone not available for type " + font.GetType().FullName),
        };
    }

    private static FontFace CreateKeyFromFont(global::PriraTor.Pdf.Text.PdfFont font)
        => new(FontFamily: font.Name, Bold: font.Bold, Italic: font.Italic);
}
