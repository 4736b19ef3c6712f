// Missing from the shipped part: written for the build from its callers. How a string is
// painted: its font, the pen that outlines it and the brush that fills it.
namespace Mivoza.Pdf.Graphics
{
    public class PdfStringAppearanceOptions
    {
        public PdfStringAppearanceOptions()
        {
        }

        public PdfStringAppearanceOptions(PdfFont font, PdfPen pen, PdfBrush brush)
        {
            Font = font;
            Pen = pen;
            Brush = brush;
        }

        public PdfFont Font { get; set; }

        public PdfPen Pen { get; set; }

        public PdfBrush Brush { get; set; }
    }
}
