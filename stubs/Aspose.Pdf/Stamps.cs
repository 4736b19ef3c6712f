// Stand-in for Aspose.PDF (paid, not served for use here): a text stamp drawn onto a page with
// PDFsharp, word-wrapped inside the page and aligned as set.
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using Aspose.Pdf.Text.TextFormattingOptions;

namespace Aspose.Pdf.Text.TextFormattingOptions
{
    public enum WordWrapMode
    {
        Undefined,
        NoWrap,
        DiscretionaryHyphenation,
        ByWords
    }
}

namespace Aspose.Pdf
{
    public class TextStamp
    {
        public TextStamp(string value)
        {
            Value = value;
        }

        public string Value { get; set; }

        /// <summary>Whether the stamp goes behind the page's content (not drawn over it).</summary>
        public bool Background { get; set; }

        public HorizontalAlignment HorizontalAlignment { get; set; }

        public VerticalAlignment VerticalAlignment { get; set; }

        public HorizontalAlignment TextAlignment { get; set; }

        public WordWrapMode WordWrapMode { get; set; }

        public Text.TextState TextState { get; } = new Text.TextState { FontSize = 14 };

        internal void Put(Page page)
        {
            var inner = page.Inner;
            var colour = TextState.ForegroundColor ?? Color.Black;
            var brush = new XSolidBrush(XColor.FromArgb(colour.A, colour.R, colour.G, colour.B));
            var font = new XFont(TextState.Font?.FontName ?? "Helvetica", TextState.FontSize > 0 ? TextState.FontSize : 14);
            var area = new XRect(0, 0, inner.Width.Point, inner.Height.Point);
            using (var gfx = XGraphics.FromPdfPage(inner, Background ? XGraphicsPdfPageOptions.Prepend : XGraphicsPdfPageOptions.Append))
            {
                if (WordWrapMode == WordWrapMode.ByWords)
                {
                    // Wrapped text is laid out in a box as tall as its lines, placed as the
                    // vertical alignment says.
                    var height = font.GetHeight() * (1 + gfx.MeasureString(Value ?? string.Empty, font).Width / area.Width);
                    var top = VerticalAlignment == VerticalAlignment.Center ? (area.Height - height) / 2
                        : VerticalAlignment == VerticalAlignment.Bottom ? area.Height - height : 0;
                    var formatter = new XTextFormatter(gfx)
                    {
                        Alignment = TextAlignment == HorizontalAlignment.Center ? XParagraphAlignment.Center
                            : TextAlignment == HorizontalAlignment.Right ? XParagraphAlignment.Right : XParagraphAlignment.Left
                    };
                    formatter.DrawString(Value ?? string.Empty, font, brush, new XRect(0, top, area.Width, height + font.GetHeight()));
                }
                else
                {
                    gfx.DrawString(Value ?? string.Empty, font, brush, area, Annotations.Annotation.Format(HorizontalAlignment, VerticalAlignment));
                }
            }
        }
    }
}
