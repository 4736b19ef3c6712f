/*
 * Holds the pen colour, pen width and fill style for a freehand annotation tool, as settable
 * properties.
 */
using PriraTor.Configuration.Models;
using System.Drawing;

namespace PriraTor.Desktop.UI.Wpf.AnnotationTools
{
    internal class FreehandTool : IAnnotationTool
    {
        public Color PenColour { get; set; }
        public int PenSize { get; set; }
        public AnnotationFillStyles FillStyle { get; set; }

    }
}
