/*
 * Caches PdfStandardFont instances by family, bold and italic, creating each 6-point font once and
 * returning the same instance on every later lookup.
 */
using Mivoza.Pdf.Graphics;

namespace PriraTor.WebApps.Pdf;

internal sealed class StandardFontFaceCache
{
    private readonly Dictionary<StandardFontFaceInfo, PdfStandardFont> _cache = new();
    
    public PdfStandardFont GetOrCreate(StandardFontFaceInfo info)
    {
        if (!_cache.TryGetValue(info, out var value))
        {
            value = new PdfStandardFont(info.Family, 6d)
            {
                Bold = info.Bold,
                Italic = info.Italic
            };
            
            _cache[info] = value;
        }
        return value;
    }
}
