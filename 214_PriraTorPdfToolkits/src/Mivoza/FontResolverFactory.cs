/*
 * Builds the font resolver stack: a chain ending in a Helvetica fallback, wrapped by a per-face
 * cache and then by a per-request cache.
 */
using Microsoft.Extensions.Logging;
using Mivoza.Pdf.Graphics;

namespace PriraTor.Pdf.Toolkits.Mivoza;

internal class FontResolverFactory
{
    private readonly ILogger _logger;

    public FontResolverFactory(ILogger logger)
    {
        _logger = logger;
    }

    public IFontResolver Create(bool embed_fonts)
    {
        IFontResolver font_resolver;

        if (embed_fonts)
        {
            font_resolver = new FontResolverChain(
                _logger,
                new InstalledFontResolver(_logger, embed_fonts: true),
                new FallbackFontResolver(_logger, PdfStandardFontFace.Helvetica)
            );
        }
        else
        {
            // Without embedding, standard fonts are tried before installed fonts, and installed
            // fonts are created unembedded. With embedding, the standard resolver is left out.
            font_resolver = new FontResolverChain(
                _logger,
                new StandardFontResolver(_logger),
                new InstalledFontResolver(_logger, embed_fonts: false),
                new FallbackFontResolver(_logger, PdfStandardFontFace.Helvetica)
            );
        }

        return new CachedFontResolver(new FontFaceCacheResolver(font_resolver));
    }
}
