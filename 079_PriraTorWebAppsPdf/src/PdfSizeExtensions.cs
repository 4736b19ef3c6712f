/*
 * Converts a PDF size to an integer drawing size; Convert.ToInt32 rounds halves to even, so 612.5
 * gives 612 and 613.5 gives 614.
 */
using System.Drawing;
using Mivoza.Pdf.Graphics;

namespace PriraTor.WebApps.Pdf
{
    internal static class PdfSizeExtensions
    {
        public static Size ToDrawingSize(this PdfSize pdfSize)
        {
            var width = System.Convert.ToInt32(pdfSize.Width);
            var height = System.Convert.ToInt32(pdfSize.Height);
            return new Size(width, height);
        }
    }
}
