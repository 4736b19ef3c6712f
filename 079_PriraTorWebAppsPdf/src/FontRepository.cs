/*
 * Maps a font family name to one of three standard PDF font faces and builds a font of the
 * requested size. The name is matched case-insensitively against the serif, sans-serif and
 * monospace lists, in that order. A name found in none of them, null included, falls back to
 * DefaultFontFace, which is Courier unless a caller changes it.
 */
using System.Linq;
using Mivoza.Pdf.Graphics;

namespace PriraTor.WebApps.Pdf
{
    public class FontRepository
    {
        public PdfStandardFontFace DefaultFontFace { get; set; } = PdfStandardFontFace.Courier;

        public PdfStandardFont GetFont(string fontName, double size)
        {
            return new PdfStandardFont(standardFontFaceFromFontName(fontName), size);
        }

        private PdfStandardFontFace standardFontFaceFromFontName(string fontName)
        {
            if (FontTypefaces.Serif.Contains(fontName, System.StringComparer.InvariantCultureIgnoreCase))
                return PdfStandardFontFace.TimesRoman;
            if (FontTypefaces.SansSerif.Contains(fontName, System.StringComparer.InvariantCultureIgnoreCase))
                return PdfStandardFontFace.Helvetica;
            if (FontTypefaces.Monospace.Contains(fontName, System.StringComparer.InvariantCultureIgnoreCase))
                return PdfStandardFontFace.Courier;
            return DefaultFontFace;
        }
    }
}
