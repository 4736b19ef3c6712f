// Missing from the shipped part: written for the build from its callers. The base of the fonts
// (standard 14, Type 1, TrueType, Type 0): size, font dictionary, resource name, encoding and
// metrics, text measuring and encoding into content stream operands. The derived fonts override
// what depends on their format; the defaults here serve simple (single-byte) fonts.
using System;
using System.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.NETStandard;
using Mivoza.Pdf.Graphics.Text;

namespace Mivoza.Pdf.Graphics
{
    public abstract partial class PdfFont
    {
        private PdfCosDictionary fontDictionary;
        private string resourceName;

        /// <summary>The single-byte or CID encoding of the font's text.</summary>
        internal PdfEncoding encoding;

        /// <summary>The font's descriptor values; null when the font has none.</summary>
        internal PdfFontMetrics fontMetrics;

        public double Size { get; set; } = 12;

        public bool Underline { get; set; }

        public bool Strikethrough { get; set; }

        /// <summary>How glyphs drawn with this font are painted (Tr); Default leaves the current mode.</summary>
        public PdfTextRenderingMode TextRenderingMode { get; set; } = PdfTextRenderingMode.Default;

        public PdfFontMetrics Metrics => fontMetrics;

        /// <summary>The font dictionary written to the resources.</summary>
        internal PdfCosDictionary FontDictionary
        {
            get => fontDictionary;
            set => fontDictionary = value;
        }

        public PdfCosDictionary CosObject => fontDictionary;

        internal PdfCosDictionary _CosObject => fontDictionary;

        /// <summary>The name the font is known by in a resource dictionary ("/F..." unless set).</summary>
        internal string OrderSolution
        {
            get => resourceName ??= "/F" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
            set => resourceName = value;
        }

        internal string ResourceName => OrderSolution;

        internal string Label => OrderSolution;

        /// <summary>The encoding object (the decoder of the font's codes).</summary>
        internal PdfEncoding FontEncoding => encoding;

        internal PdfEncoding SplitDockingPane => encoding;

        internal PdfCosDictionary AddSymbol { get => fontDictionary; set => fontDictionary = value; }

        /// <summary>Whether kerning pairs apply when measuring.</summary>
        internal virtual bool UseKerning => false;

        /// <summary>The height of capital letters at the current size.</summary>
        internal virtual double CapHeight => Size * ((fontMetrics?.CapHeight ?? 0) > 0 ? fontMetrics.CapHeight : 700) / 1000;

        /// <summary>The line height at the current size.</summary>
        internal virtual double LineHeight => Size;

        /// <summary>True for a simple font (one byte per character).</summary>
        internal virtual bool IsSimple => true;

        internal virtual double Ascent => Size * ((fontMetrics?.Ascent ?? 0) > 0 ? fontMetrics.Ascent : 750) / 1000;

        internal virtual double Descent => Size * ((fontMetrics?.Descent ?? 0) < 0 ? fontMetrics.Descent : -250) / 1000;

        internal virtual bool ConnectConfig => false;

        internal double _LineHeight => LineHeight;

        /// <summary>The width of the text at the current size.</summary>
        internal virtual double GetTextWidth(string text)
        {
            if (string.IsNullOrEmpty(text))
                return 0;
            double total = 0;
            foreach (char c in text)
                total += GetCharWidth(c);
            return total * Size / 1000;
        }

        public double MeasureString(string text) => GetTextWidth(text);

        internal double InternalMeasureText(string text) => GetTextWidth(text);

        internal double OpenDirectory(string text) => GetTextWidth(text);

        /// <summary>The width of a character in thousandths of the font size.</summary>
        public virtual double GetCharWidth(char charCode) => 0;

        internal virtual double TestContext(char character) => GetCharWidth(character);

        /// <summary>The text as the font's codes.</summary>
        public virtual byte[] EncodeString(string text) => (encoding ?? BitmapManager.Instance).Encode(text);

        /// <summary>The text as a string operand ready for Tj: "(codes)" with escapes.</summary>
        internal virtual byte[] EncodeStringOperand(string text, bool descendant)
        {
            return (encoding ?? BitmapManager.Instance).Encode("(" + EscapeString(text) + ")");
        }

        internal byte[] _EncodeText(string text, bool descendant) => EncodeStringOperand(text, descendant);

        internal virtual byte[] OrderDockingPane(string text, double width, bool interval) => EncodeStringOperand(text, false);

        internal virtual byte[] DisconnectAction(string text, bool hinting) => EncodeStringOperand(text, hinting);

        /// <summary>Records the characters used, for fonts that embed a subset.</summary>
        internal virtual void AddUsedCharacters(string text)
        {
        }

        internal void _AddUsedCharacters(string text) => AddUsedCharacters(text);

        /// <summary>Escapes the backslash and both parentheses for a literal string.</summary>
        internal string EscapeString(string text)
        {
            if (text == null)
                return string.Empty;
            var sb = new StringBuilder(text.Length + 8);
            foreach (char c in text)
            {
                if (c == '\\' || c == '(' || c == ')')
                    sb.Append('\\');
                sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>How many characters of the text fit in the width.</summary>
        internal int GetFittedTextLength(string text, double width, PdfStringLayoutOptions options)
        {
            double used = 0;
            for (int i = 0; i < text.Length; i++)
            {
                used += GetCharWidth(text[i]) * Size / 1000;
                if (used > width)
                    return i;
            }
            return text.Length;
        }

        /// <summary>A font for an existing font dictionary (as found in resources).</summary>
        internal static PdfFont FromDictionary(PdfCosDictionary dictionary)
        {
            if (dictionary == null)
                return null;
            string subtype = dictionary.GetKeyValueAsString(PdfNames.Subtype, "");
            if (subtype == "/TrueType")
                return new PdfAnsiTrueTypeFont(dictionary, false);
            if (subtype == "/Type0")
                return new PdfUnicodeTrueTypeFont(dictionary, true);
            return new PdfType1Font(dictionary);
        }

        internal static PdfFont ShowToolbox(PdfCosDictionary dictionary) => FromDictionary(dictionary);

        internal static PdfFont CheckNetwork(PdfCosDictionary dictionary) => FromDictionary(dictionary);
    }
}
