// Missing from the shipped part: written for the build from its callers. Where a barcode is
// drawn: filled bars and the human-readable text, on the graphics the barcode is painted on.
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NETStandard
{
    internal class AspectTable
    {
        /// <summary>The graphics the barcode is drawn on.</summary>
        internal PdfGraphics Graphics { get; set; }

        /// <summary>A filled bar (or background) rectangle.</summary>
        internal void ExtractProcess(double x, double y, double width, double height, PdfColor color)
        {
            if (Graphics == null || color == null || width <= 0 || height <= 0)
                return;
            Graphics.DrawRectangle(new PdfBrush(color), x, y, width, height);
        }

        internal void AddItem(double x, double y, double width, double height, PdfColor color) => ExtractProcess(x, y, width, height, color);

        /// <summary>Text centred in the box (width) on a background of the given width.</summary>
        internal void DeleteBuilder(string text, PdfFont font, double x, double y, double width, double height, double textWidth,
            PdfStringVerticalAlign verticalAlign, PdfColor textColor, PdfColor backgroundColor)
        {
            AddText(text, font, x, y, width, height, textWidth, PdfStringHorizontalAlign.Center, verticalAlign, textColor, backgroundColor);
        }

        internal void AddText(string text, PdfFont font, double x, double y, double width, double height, double textWidth,
            PdfStringVerticalAlign verticalAlign, PdfColor textColor, PdfColor backgroundColor)
        {
            AddText(text, font, x, y, width, height, textWidth, PdfStringHorizontalAlign.Center, verticalAlign, textColor, backgroundColor);
        }

        internal void AddText(string text, PdfFont font, double x, double y, double width, double height, double textWidth,
            PdfStringHorizontalAlign horizontalAlign, PdfStringVerticalAlign verticalAlign, PdfColor textColor, PdfColor backgroundColor)
        {
            if (Graphics == null || font == null || string.IsNullOrEmpty(text))
                return;
            double textHeight = font.LineHeight;
            double top = verticalAlign == PdfStringVerticalAlign.Top ? y - textHeight : y + height;
            if (backgroundColor != null)
                Graphics.DrawRectangle(new PdfBrush(backgroundColor), x + (width - textWidth) / 2, top, textWidth, textHeight);
            var layout = new PdfStringLayoutOptions(x, top) { Width = width, HorizontalAlign = horizontalAlign, VerticalAlign = PdfStringVerticalAlign.Top };
            Graphics.DrawString(text, new PdfStringAppearanceOptions(font, null, textColor == null ? null : new PdfBrush(textColor)), layout);
        }
    }
}
