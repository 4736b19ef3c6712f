// Missing from the shipped part: written for the build from its callers. Where a string is laid
// out: the anchor point, an optional box to wrap in, the alignment to the anchor or box, the
// rotation and the line spacing.
namespace Mivoza.Pdf.Graphics
{
    public class PdfStringLayoutOptions
    {
        public PdfStringLayoutOptions()
        {
        }

        public PdfStringLayoutOptions(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }

        /// <summary>The box width; 0 lays the text out on one line.</summary>
        public double Width { get; set; }

        public double Height { get; set; }

        public PdfStringHorizontalAlign HorizontalAlign { get; set; } = PdfStringHorizontalAlign.Left;

        public PdfStringVerticalAlign VerticalAlign { get; set; } = PdfStringVerticalAlign.Top;

        /// <summary>Degrees, counter-clockwise around the anchor.</summary>
        public double Rotation { get; set; }

        /// <summary>Extra space between lines, in points.</summary>
        public double LineSpacingAdjustment { get; set; }

        public bool ForceLongWordsWrap { get; set; }
    }
}
