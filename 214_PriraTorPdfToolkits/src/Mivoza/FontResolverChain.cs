/*
 * Tries resolvers in the order given and returns the first non-null font. It returns null when all
 * of them fail or none were given. Each search is logged at trace level first.
 */
using Microsoft.Extensions.Logging;
using Mivoza.Pdf.Graphics;

namespace PriraTor.Pdf.Toolkits.Mivoza;

internal class FontResolverChain : IFontResolver
{
    private readonly ILogger _logger;
    private readonly IReadOnlyList<IFontResolver> _fontResolvers;

    public FontResolverChain(ILogger logger, params IFontResolver[] font_resolvers)
    {
        _logger = logger;
        _fontResolvers = font_resolvers;
    }

    public PdfFont? Resolve(global::PriraTor.Pdf.Text.PdfFont find_font)
    {
        _logger.LogTrace("Searching for font '{FontFamily}', Size={Size}, Bold={Bold}, Italic={Italic}",
            find_font.Name, find_font.Size, find_font.Bold, find_font.Italic);

        // Order matters: a later resolver is consulted only when every earlier one returned null.
        foreach (IFontResolver resolver in _fontResolvers)
        {
            PdfFont? font = resolver.Resolve(find_font);

            if (font != null)
            {
                return font;
            }
        }

        return null;
    }
}
