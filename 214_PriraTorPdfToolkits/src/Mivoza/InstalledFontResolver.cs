/*
 * Looks up the requested family among fonts installed on the system through System.Drawing. The
 * first case-insensitive name match is wrapped in a Unicode TrueType font at the requested size
 * and style, embedded or not as configured. Returns null when no family matches.
 */
using System.Drawing;
using System.Drawing.Text;
using Microsoft.Extensions.Logging;
using Mivoza.Pdf.Graphics;

namespace PriraTor.Pdf.Toolkits.Mivoza;

internal class InstalledFontResolver : IFontResolver
{
    private readonly ILogger _logger;
    private readonly bool _embedFonts;

    public InstalledFontResolver(ILogger logger, bool embed_fonts)
    {
        _logger = logger;
        _embedFonts = embed_fonts;
    }

    public PdfFont? Resolve(global::PriraTor.Pdf.Text.PdfFont find_font)
    {
        using (var installedFonts = new InstalledFontCollection())
        {
            string fontName = find_font.Name;
            if (string.Equals(fontName, "Courier")) fontName = "Courier New"; // For some reason, the InstalledFontResolver can't find Courier on its own. It can find Courier New though.
            foreach (FontFamily fontFamily in installedFonts.Families)
            {
                if (fontFamily.Name.Equals(fontName, StringComparison.InvariantCultureIgnoreCase))
                {
                    FontStyle font_style = GetDrawingFontStyleFromFont(find_font);

                    // A missing style is only logged; the font is still created with the requested
                    // style, so the result may not look as asked.
                    if (!fontFamily.IsStyleAvailable(font_style))
                    {
                        _logger.LogWarning("FontFamily {Name} does not support style {Style}", find_font.Name, font_style);
                    }

                    return new PdfUnicodeTrueTypeFont(new System.Drawing.Font(fontFamily, Convert.ToSingle(find_font.Size), font_style), _embedFonts);
                }
            }
        }

        return null;
    }

    private FontStyle GetDrawingFontStyleFromFont(global::PriraTor.Pdf.Text.PdfFont font)
    {
        // Starts from zero, which is FontStyle.Regular. Bold and italic add their flags, so a bold
        // italic request gives Bold | Italic.
        FontStyle drawing_font_style = 0;
        if (font.Bold)
        {
            drawing_font_style |= FontStyle.Bold;
        }
        if (font.Italic)
        {
            drawing_font_style |= FontStyle.Italic;
        }

        return drawing_font_style;
    }
}
