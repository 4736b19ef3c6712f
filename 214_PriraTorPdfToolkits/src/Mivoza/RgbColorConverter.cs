/*
 * Turns a System.Drawing colour into a PDF RGB colour, dropping its alpha channel.
 */
using System.Drawing;
using Mivoza.Pdf.Graphics;

namespace PriraTor.Pdf.Toolkits.Mivoza;

static class RgbColorConverter
{
    public static PdfRgbColor
    FromDrawingColor( Color colour )
    {
        return new PdfRgbColor( colour.R, colour.G, colour.B );
    }

}
