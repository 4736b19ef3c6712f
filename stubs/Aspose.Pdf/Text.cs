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
            // No font is looked up here: any name that is not blank gives a font of that name, and
            // ignoreCase is not used. Aspose.PDF throws FontNotFoundException for a font it can't
            // find.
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
        /// <summary>The page the fragment was found on (set when an absorber visits a page).</summary>
        public Page Page { get; internal set; }

        /// <summary>The boxes of the fragment's characters, when read from a page.</summary>
        internal List<Rectangle> Letters { get; set; }

        /// <summary>
        /// The part of the fragment's text from startIndex, length characters long, as one segment whose
        /// rectangle encloses those characters (an equal share of the fragment's width each when their boxes
        /// are not known). A range outside the text gives no segment.
        /// </summary>
        public TextSegmentCollection IsolateTextSegments(int startIndex, int length)
        {
            var segments = new TextSegmentCollection();
            var text = Text ?? string.Empty;
            if (startIndex < 0 || length <= 0 || startIndex + length > text.Length)
                return segments;
            Rectangle box;
            if (Letters != null && Letters.Count == text.Length)
            {
                var letters = Letters.Skip(startIndex).Take(length).ToList();
                box = new Rectangle(letters.Min(l => l.LLX), letters.Min(l => l.LLY), letters.Max(l => l.URX), letters.Max(l => l.URY));
            }
            else
            {
                var whole = Rectangle ?? new Rectangle(0, 0, 0, 0);
                var share = whole.Width / text.Length;
                box = new Rectangle(whole.LLX + share * startIndex, whole.LLY, whole.LLX + share * (startIndex + length), whole.URY);
            }
            segments.Add(new TextSegment(text.Substring(startIndex, length), TextState) { Rectangle = box });
            return segments;
        }
    }

    public class TextSegmentCollection : List<TextSegment>
    {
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
        public Rectangle Rectangle { get; internal set; }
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
        private readonly System.Text.RegularExpressions.Regex _search;

        public TextFragmentAbsorber()
        {
        }

        /// <summary>Finds the phrase: one fragment per place on a page where its words read as the phrase.</summary>
        public TextFragmentAbsorber(string phrase)
            : this(new System.Text.RegularExpressions.Regex(System.Text.RegularExpressions.Regex.Escape(phrase ?? string.Empty)))
        {
        }

        /// <summary>Finds the matches of the expression in a page's words (joined by single spaces).</summary>
        public TextFragmentAbsorber(System.Text.RegularExpressions.Regex regex)
        {
            _search = regex;
        }

        public TextFragmentCollection TextFragments { get; } = new TextFragmentCollection();
        public TextExtractionOptions ExtractionOptions { get; set; }
        public TextSearchOptions TextSearchOptions { get; set; }

        public string Text { get; private set; } = string.Empty;

        internal void Visit(UglyToad.PdfPig.Content.Page page)
        {
            Text = page.Text;
            if (_search != null)
            {
                VisitMatches(page);
                return;
            }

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
                fragment.Letters = word.Letters.Select(l => new Rectangle(l.GlyphRectangle.Left, l.GlyphRectangle.Bottom, l.GlyphRectangle.Right, l.GlyphRectangle.Top)).ToList();
                TextFragments.Add(fragment);
            }
        }

        private void VisitMatches(UglyToad.PdfPig.Content.Page page)
        {
            var words = page.GetWords().ToList();
            var starts = new List<int>();
            var text = new System.Text.StringBuilder();
            foreach (var word in words)
            {
                if (text.Length > 0)
                    text.Append(' ');
                starts.Add(text.Length);
                text.Append(word.Text);
            }

            foreach (System.Text.RegularExpressions.Match match in _search.Matches(text.ToString()))
            {
                if (match.Length == 0)
                    continue;
                var run = words.Where((w, i) => starts[i] < match.Index + match.Length && starts[i] + w.Text.Length > match.Index).ToList();
                TextFragments.Add(new TextFragment(match.Value)
                {
                    Position = new Position(run[0].BoundingBox.Left, run[0].BoundingBox.Bottom),
                    Rectangle = new Rectangle(run.Min(w => w.BoundingBox.Left), run.Min(w => w.BoundingBox.Bottom),
                        run.Max(w => w.BoundingBox.Right), run.Max(w => w.BoundingBox.Top))
                });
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
            // StrokeText and FillThenStrokeText are drawn as filled text only here, and
            // StrokingColor is not used, whereas Aspose.PDF strokes the glyph outlines in that
            // colour.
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
