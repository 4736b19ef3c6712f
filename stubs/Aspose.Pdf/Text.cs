// Stand-in for Aspose.PDF (paid, not served for use here): text fragments, their state, the text
// absorber (read back with PdfPig) and the text builder (written with PDFsharp).
using System;
using System.Collections.Generic;
using System.Linq;
using PdfSharp.Drawing;

namespace Aspose.Pdf.Text
{
    [Flags]
    public enum FontStyles
    {
        Regular = 0,
        Bold = 1,
        Italic = 2
    }

    public enum TextRenderingMode
    {
        FillText = 0,
        StrokeText = 1,
        FillThenStrokeText = 2,
        Invisible = 3
    }

    public class Font
    {
        internal Font(string name)
        {
            FontName = name;
        }

        public string FontName { get; }
    }

    public static class FontRepository
    {
        public static Font FindFont(string name, bool ignoreCase)
        {
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException("A font name is needed.", nameof(name));
            return new Font(name);
        }

        public static Font FindFont(string name) => FindFont(name, false);

        /// <summary>Fonts to use in place of others (the web app adds Helvetica for Arial when Arial can't be found).</summary>
        public static List<FontSubstitution> Substitutions { get; } = new();
    }

    public abstract class FontSubstitution
    {
    }

    public class SimpleFontSubstitution : FontSubstitution
    {
        public SimpleFontSubstitution(string originalFontName, string substitutionFontName, bool strictMatch)
        {
            OriginalFontName = originalFontName;
            SubstitutionFontName = substitutionFontName;
            StrictMatch = strictMatch;
        }

        public string OriginalFontName { get; }
        public string SubstitutionFontName { get; }
        public bool StrictMatch { get; }
    }

    public sealed class Position
    {
        public Position(double x, double y)
        {
            XIndent = x;
            YIndent = y;
        }

        public double XIndent { get; }
        public double YIndent { get; }
    }

    public class TextState
    {
        public Font Font { get; set; }
        public float FontSize { get; set; }
        public FontStyles FontStyle { get; set; }
        public Color ForegroundColor { get; set; }
        public Color BackgroundColor { get; set; }
        public Color StrokingColor { get; set; }
        public TextRenderingMode RenderingMode { get; set; }
        public bool Invisible { get; set; }
    }

    public class TextFragment
    {
        public TextFragment()
        {
        }

        public TextFragment(string text)
        {
            Text = text;
        }

        public string Text { get; set; }
        public TextState TextState { get; } = new TextState();
        /// <summary>The stand-in keeps a fragment as one segment, in the fragment's text state.</summary>
        public TextSegment[] Segments => new[] { new TextSegment(Text, TextState) };
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public Position BaselinePosition { get; set; }
        public Position Position { get; set; }
        public Rectangle Rectangle { get; set; }
    }

    public class TextSegment
    {
        internal TextSegment(string text, TextState textState)
        {
            Text = text;
            TextState = textState;
        }

        public string Text { get; }
        public TextState TextState { get; }
    }

    public class TextExtractionOptions
    {
        public enum TextFormattingMode
        {
            Pure,
            Raw
        }

        public TextExtractionOptions(TextFormattingMode formattingMode)
        {
            FormattingMode = formattingMode;
        }

        public TextFormattingMode FormattingMode { get; }
    }

    public class TextSearchOptions
    {
        public TextSearchOptions(bool isRegularExpressionUsed)
        {
            IsRegularExpressionUsed = isRegularExpressionUsed;
        }

        public bool IsRegularExpressionUsed { get; }
        public bool IgnoreResourceFontErrors { get; set; }
    }

    public class TextFragmentCollection : List<TextFragment>
    {
    }

    public class TextFragmentAbsorber
    {
        public TextFragmentCollection TextFragments { get; } = new TextFragmentCollection();
        public TextExtractionOptions ExtractionOptions { get; set; }
        public TextSearchOptions TextSearchOptions { get; set; }

        public string Text { get; private set; } = string.Empty;

        internal void Visit(UglyToad.PdfPig.Content.Page page)
        {
            Text = page.Text;
            foreach (var word in page.GetWords())
            {
                var fragment = new TextFragment(word.Text);
                var letter = word.Letters.FirstOrDefault();
                if (letter != null)
                {
                    fragment.TextState.Font = new Font(letter.FontName);
                    fragment.TextState.FontSize = (float)letter.PointSize;
                }
                fragment.Position = new Position(word.BoundingBox.Left, word.BoundingBox.Bottom);
                fragment.Rectangle = new Rectangle(word.BoundingBox.Left, word.BoundingBox.Bottom, word.BoundingBox.Right, word.BoundingBox.Top);
                TextFragments.Add(fragment);
            }
        }
    }

    public class TextBuilder
    {
        private readonly Page _page;

        public TextBuilder(Page page)
        {
            _page = page;
        }

        /// <summary>
        /// Writes the fragment at its position (PDF coordinates, origin bottom left). Invisible
        /// text is written with a fully transparent brush, so it stays searchable.
        /// </summary>
        public void AppendText(TextFragment fragment)
        {
            var state = fragment.TextState;
            var style = XFontStyleEx.Regular;
            if ((state.FontStyle & FontStyles.Bold) != 0) style |= XFontStyleEx.Bold;
            if ((state.FontStyle & FontStyles.Italic) != 0) style |= XFontStyleEx.Italic;
            var font = new XFont(state.Font?.FontName ?? "Arial", state.FontSize > 0 ? state.FontSize : 10, style);
            bool invisible = state.Invisible || state.RenderingMode == TextRenderingMode.Invisible;
            var colour = state.ForegroundColor ?? Color.Black;
            var brush = new XSolidBrush(XColor.FromArgb(invisible ? 0 : 255, colour.R, colour.G, colour.B));
            var at = fragment.BaselinePosition ?? fragment.Position ?? new Position(0, 0);
            using (var gfx = XGraphics.FromPdfPage(_page.Inner))
            {
                gfx.DrawString(fragment.Text ?? string.Empty, font, brush, at.XIndent, _page.Inner.Height.Point - at.YIndent, XStringFormats.BaseLineLeft);
            }
        }
    }
}
