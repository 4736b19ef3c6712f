/*
 * Maps a requested font to one of four standard PDF font families by its name, matched
 * case-insensitively, then picks the face that fits its bold and italic flags. Resolve looks the
 * name up in the family map and asks SelectFontFaceFromStyles for the matching face. A null face
 * means the family lacks that style, so Resolve logs a warning naming the style from
 * GetStyleNameFromFont and falls back to Regular. A name outside the map yields null.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Mivoza.Pdf;
using Mivoza.Pdf.Graphics;

namespace PriraTor.Pdf.Toolkits.Mivoza
{
    /// <summary>
    /// A font resolver that uses standard PDF fonts.
    /// </summary>
    internal class StandardFontResolver : IFontResolver
    {
        /// <summary>
        /// Receives the warning that Resolve writes when a requested style falls back to Regular.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// Keys compare with invariant culture and ignore case, so "helvetica" or "TIMES ROMAN"
        /// match. The key "Times Roman" contains a space, so "TimesRoman" does not match.
        /// </summary>
        private readonly IReadOnlyDictionary<string, StandardFontFaceStyles> _fontFamilyToStandardFontFaceMap;

        /// <summary>
        /// Initializes a new StandardFontResolver instance.
        /// </summary>
        public StandardFontResolver(ILogger logger)
        {
            _logger = logger;

            (PdfStandardFontFace Regular, PdfStandardFontFace? Bold, PdfStandardFontFace? Italic, PdfStandardFontFace? BoldItalic) courier = (PdfStandardFontFace.Courier, PdfStandardFontFace.CourierBold, PdfStandardFontFace.CourierOblique, PdfStandardFontFace.CourierBoldOblique);
            (PdfStandardFontFace Regular, PdfStandardFontFace? Bold, PdfStandardFontFace? Italic, PdfStandardFontFace? BoldItalic) helevtica= (PdfStandardFontFace.Helvetica, PdfStandardFontFace.HelveticaBold, PdfStandardFontFace.HelveticaOblique, PdfStandardFontFace.HelveticaBoldOblique);
            (PdfStandardFontFace Regular, PdfStandardFontFace? Bold, PdfStandardFontFace? Italic, PdfStandardFontFace? BoldItalic) times_roman = (PdfStandardFontFace.TimesRoman, PdfStandardFontFace.TimesBold, PdfStandardFontFace.TimesItalic, PdfStandardFontFace.TimesBoldItalic);
            (PdfStandardFontFace Regular, PdfStandardFontFace? Bold, PdfStandardFontFace? Italic, PdfStandardFontFace? BoldItalic) symbol = (PdfStandardFontFace.Symbol, null, null, null);

            // Symbol is built with only a regular face. Its Bold, Italic and BoldItalic are null,
            // which Resolve treats as an unsupported style.
            _fontFamilyToStandardFontFaceMap = new Dictionary<string, StandardFontFaceStyles>(StringComparer.InvariantCultureIgnoreCase)
            {
                { "Courier", new StandardFontFaceStyles(courier.Regular, courier.Bold, courier.Italic, courier.BoldItalic) },
                { "Helvetica", new StandardFontFaceStyles(helevtica.Regular, helevtica.Bold, helevtica.Italic, helevtica.BoldItalic) },
                { "Times Roman", new StandardFontFaceStyles(times_roman.Regular, times_roman.Bold, times_roman.Italic, times_roman.BoldItalic) },
                { "Symbol", new StandardFontFaceStyles(symbol.Regular, symbol.Bold, symbol.Italic, symbol.BoldItalic) }
            };
        }

        /// <summary>
        /// Resolves a PDF font to a standard PDF font, using the regular face if the requested style is not supported.
        /// </summary>
        /// <returns>The standard font, or null if the font family is not a standard font.</returns>
        public PdfFont? Resolve(PriraTor.Pdf.Text.PdfFont find_font)
        {
            // A name that is not one of the four keys skips this block and reaches the null
            // return.
            if (_fontFamilyToStandardFontFaceMap.TryGetValue(find_font.Name, out StandardFontFaceStyles font_face_styles))
            {
                PdfStandardFontFace? face = SelectFontFaceFromStyles(find_font, font_face_styles);

                // Null here only when the family has no face for the requested style, for example
                // a bold Symbol request.
                if (face != null)
                {
                    // The requested size is passed through unchanged; only the face is
                    // substituted.
                    return new PdfStandardFont(face.Value, find_font.Size);
                }
                else
                {
                    // Font does not support specific style, so just use Regular
                    var style = GetStyleNameFromFont(find_font);
                    _logger.LogWarning("Standard font face {FontFamily} does not support style {StyleName}, using Regular instead", find_font.Name, style);
                    // Regular is non-nullable in StandardFontFaceStyles, so this fallback always
                    // produces a font for a known family.
                    return new PdfStandardFont(font_face_styles.Regular, find_font.Size);
                }
            }

            return null;
        }

        private static PdfStandardFontFace? SelectFontFaceFromStyles(PriraTor.Pdf.Text.PdfFont font, StandardFontFaceStyles font_face_styles)
        {
            // Bold-and-italic is tested first; otherwise a bold italic request would take the Bold
            // branch. Example: Bold=true and Italic=true with the Courier entry gives
            // CourierBoldOblique.
            if (font.Bold && font.Italic)
            {
                return font_face_styles.BoldItalic;
            }
            else if (font.Bold)
            {
                return font_face_styles.Bold;
            }
            else if (font.Italic)
            {
                return font_face_styles.Italic;
            }
            else
            {
                return font_face_styles.Regular;
            }
        }

        private static string GetStyleNameFromFont(PriraTor.Pdf.Text.PdfFont font)
        {
            // Uses the same branch order as SelectFontFaceFromStyles, so the logged name is the
            // style that was missing.
            if (font.Bold && font.Italic)
            {
                return "BoldItalic";
            }
            else if (font.Bold)
            {
                return "Bold";
            }
            else if (font.Italic)
            {
                return "Italic";
            }
            else
            {
                return "Regular";
            }
        }

        /// <summary>
        /// Only Regular is non-nullable. A null in any other slot means the family has no such
        /// face.
        /// </summary>
        private record struct StandardFontFaceStyles(PdfStandardFontFace Regular, PdfStandardFontFace? Bold, PdfStandardFontFace? Italic, PdfStandardFontFace? BoldItalic);
    }
}
