// Missing from the shipped part: written for the build from its callers. One of the 14 standard
// fonts that every PDF reader has: a Type 1 font dictionary without embedded data, with the
// character widths of the font's AFM metrics (taken from PdfPig's copy of the Adobe metrics).
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;
using UglyToad.PdfPig.Fonts.Standard14Fonts;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// One of the fourteen standard faces at a given size; changing Bold or Italic calls UseFace
    /// again, which replaces the face, the metrics and the font dictionary together.
    /// </summary>
    public class PdfStandardFont : PdfFont
    {
        /// <summary>
        /// Can be null; the code below then gives widths of 0, a default line height and no
        /// fontMetrics.
        /// </summary>
        private UglyToad.PdfPig.Fonts.AdobeFontMetrics.AdobeFontMetrics afm;

        public PdfStandardFont(PdfStandardFontFace fontFace, double size)
        {
            Size = size;
            UseFace(fontFace);
        }

        // Sets the face with its metrics and font dictionary; Bold and Italic switch to the styled face of
        // the same family.
        private void UseFace(PdfStandardFontFace fontFace)
        {
            FontFace = fontFace;
            string baseFont = BaseFontName(fontFace);
            afm = Standard14.GetAdobeFontMetrics(baseFont);
            // Symbol and ZapfDingbats are written without an /Encoding entry; every other face
            // gets WinAnsiEncoding.
            bool symbolic = fontFace == PdfStandardFontFace.Symbol || fontFace == PdfStandardFontFace.ZapfDingbats;
            var font = new PdfCosDictionaryContainer();
            font[PdfNames.Type] = PdfNames.Font;
            font[PdfNames.Subtype] = PdfNames.Type1;
            font[PdfNames.BaseFont] = new PdfCosName("/" + baseFont);
            if (!symbolic)
                font[PdfNames.Encoding] = PdfNames.WinAnsiEncoding;
            // A new dictionary is made on each call, so a change of face replaces the dictionary
            // instead of editing the old one.
            FontDictionary = font;
            encoding = BitmapManager.Instance;
            if (afm != null)
            {
                var box = afm.BoundingBox;
                // The bounding box is passed in the order left, bottom, right, top.
                fontMetrics = new PdfFontMetrics(baseFont, afm.Ascender, afm.Descender, 0, afm.CapHeight, afm.XHeight,
                    afm.VerticalStemWidth, afm.HorizontalStemWidth, 0, 0, new[] { box.Left, box.Bottom, box.Right, box.Top });
            }
        }

        /// <summary>
        /// Copies only the face and the size; the metrics and the dictionary are built anew by
        /// UseFace.
        /// </summary>
        public PdfStandardFont(PdfStandardFont font)
            : this(font.FontFace, font.Size)
        {
        }

        public PdfStandardFontFace FontFace { get; private set; }

        public bool Bold
        {
            // True only for the six bold faces, so Symbol and ZapfDingbats always read false.
            get => FontFace is PdfStandardFontFace.HelveticaBold or PdfStandardFontFace.HelveticaBoldItalic
                or PdfStandardFontFace.TimesRomanBold or PdfStandardFontFace.TimesRomanBoldItalic
                or PdfStandardFontFace.CourierBold or PdfStandardFontFace.CourierBoldItalic;
            // Keeps the current Italic setting; on a face that has no styled variants the face
            // stays the same, but UseFace still rebuilds the dictionary.
            set => UseFace(StyledFace(FontFace, value, Italic));
        }

        public bool Italic
        {
            get => FontFace is PdfStandardFontFace.HelveticaItalic or PdfStandardFontFace.HelveticaBoldItalic
                or PdfStandardFontFace.TimesRomanItalic or PdfStandardFontFace.TimesRomanBoldItalic
                or PdfStandardFontFace.CourierItalic or PdfStandardFontFace.CourierBoldItalic;
            set => UseFace(StyledFace(FontFace, Bold, value));
        }

        // Symbol and ZapfDingbats have no styled faces and stay as they are.
        private static PdfStandardFontFace StyledFace(PdfStandardFontFace face, bool bold, bool italic)
        {
            // Any face of a family maps to the variant asked for: TimesRomanItalic with bold and
            // italic both true gives TimesRomanBoldItalic.
            switch (face)
            {
                case PdfStandardFontFace.Helvetica:
                case PdfStandardFontFace.HelveticaBold:
                case PdfStandardFontFace.HelveticaItalic:
                case PdfStandardFontFace.HelveticaBoldItalic:
                    return bold ? (italic ? PdfStandardFontFace.HelveticaBoldItalic : PdfStandardFontFace.HelveticaBold)
                        : (italic ? PdfStandardFontFace.HelveticaItalic : PdfStandardFontFace.Helvetica);
                case PdfStandardFontFace.TimesRoman:
                case PdfStandardFontFace.TimesRomanBold:
                case PdfStandardFontFace.TimesRomanItalic:
                case PdfStandardFontFace.TimesRomanBoldItalic:
                    return bold ? (italic ? PdfStandardFontFace.TimesRomanBoldItalic : PdfStandardFontFace.TimesRomanBold)
                        : (italic ? PdfStandardFontFace.TimesRomanItalic : PdfStandardFontFace.TimesRoman);
                case PdfStandardFontFace.Courier:
                case PdfStandardFontFace.CourierBold:
                case PdfStandardFontFace.CourierItalic:
                case PdfStandardFontFace.CourierBoldItalic:
                    return bold ? (italic ? PdfStandardFontFace.CourierBoldItalic : PdfStandardFontFace.CourierBold)
                        : (italic ? PdfStandardFontFace.CourierItalic : PdfStandardFontFace.Courier);
                default:
                    return face;
            }
        }

        /// <summary>
        /// Ascender minus descender is in thousandths of the size; with no metrics it is (750 +
        /// 250) / 1000, so a size-12 font gives 12.
        /// </summary>
        internal override double LineHeight => Size * ((afm?.Ascender ?? 750) - (afm?.Descender ?? -250)) / 1000;

        /// <summary>
        /// The width comes in the units of the metrics and is not multiplied by Size.
        /// </summary>
        public override double GetCharWidth(char charCode)
        {
            if (afm == null)
                return 0;
            string name = GlyphNameOf(charCode);
            if (name != null && afm.CharacterMetrics.TryGetValue(name, out var cm))
                return cm.Width.X;
            // A character with no glyph name, or whose name the metrics lack, takes the width of
            // the space glyph, or 0 when that glyph is also absent.
            return afm.CharacterMetrics.TryGetValue("space", out var space) ? space.Width.X : 0;
        }

        /// <summary>
        /// Static and shared by every instance; it is built once, on the first lookup.
        /// </summary>
        private static System.Collections.Generic.Dictionary<char, string> namesByChar;

        private string GlyphNameOf(char c)
        {
            if (namesByChar == null)
            {
                var names = new System.Collections.Generic.Dictionary<char, string>();
                foreach (var pair in Mivoza.Pdf.Core.Encodings.PdfAdobeGlyphList.SortCommand)
                {
                    // The first name found for a character is kept, unless a later name is in the
                    // metrics and the kept one is not; so when a character has two names and only
                    // the second is in the font, the second wins.
                    if (!names.ContainsKey(pair.Value) || (afm != null && afm.CharacterMetrics.ContainsKey(pair.Key) && !afm.CharacterMetrics.ContainsKey(names[pair.Value])))
                        names[pair.Value] = pair.Key;
                }
                namesByChar = names;
            }
            // Null here sends GetCharWidth to the space fallback.
            return namesByChar.TryGetValue(c, out string n) ? n : null;
        }

        internal static string BaseFontName(PdfStandardFontFace face)
        {
            switch (face)
            {
                case PdfStandardFontFace.Helvetica: return "Helvetica";
                case PdfStandardFontFace.HelveticaBold: return "Helvetica-Bold";
                case PdfStandardFontFace.HelveticaItalic: return "Helvetica-Oblique";
                case PdfStandardFontFace.HelveticaBoldItalic: return "Helvetica-BoldOblique";
                case PdfStandardFontFace.TimesRoman: return "Times-Roman";
                case PdfStandardFontFace.TimesRomanBold: return "Times-Bold";
                case PdfStandardFontFace.TimesRomanItalic: return "Times-Italic";
                case PdfStandardFontFace.TimesRomanBoldItalic: return "Times-BoldItalic";
                case PdfStandardFontFace.Courier: return "Courier";
                case PdfStandardFontFace.CourierBold: return "Courier-Bold";
                case PdfStandardFontFace.CourierItalic: return "Courier-Oblique";
                case PdfStandardFontFace.CourierBoldItalic: return "Courier-BoldOblique";
                case PdfStandardFontFace.Symbol: return "Symbol";
                case PdfStandardFontFace.ZapfDingbats: return "ZapfDingbats";
                // A value outside the fourteen listed faces gives the enum's own name.
                default: return face.ToString();
            }
        }
    }
}
