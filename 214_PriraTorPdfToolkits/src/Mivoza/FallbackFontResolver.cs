/*
 * Last-resort resolver that never returns null. Whatever font is asked for, it logs a debug
 * message and returns the configured standard font face at the requested size, ignoring the name,
 * bold and italic.
 */
using Microsoft.Extensions.Logging;
using Mivoza.Pdf.Graphics;

namespace PriraTor.Pdf.Toolkits.Mivoza;

internal class FallbackFontResolver : IFontResolver
{
    private readonly ILogger _logger;
    private readonly PdfStandardFontFace _fallbackFontFace;

    public FallbackFontResolver(ILogger logger, PdfStandardFontFace fallback_font_face)
    {
        _logger = logger;
        _fallbackFontFace = fallback_font_face;
    }

    public PdfFont Resolve(global::PriraTor.Pdf.Text.PdfFont find_font)
    {
        _logger.LogDebug("Could not find font family '{FontFamily:l}', using fallback font '{FallbackFont}' instead", find_font.Name, _fallbackFontFace);

        return new PdfStandardFont(_fallbackFontFace, find_font.Size);
    }
}
