/*
 * Holds the pen colour, pen width, fill style and line style for a line annotation tool, as
 * settable properties.
 */
using PriraTor.Configuration.Models;
using System.Drawing;

namespace PriraTor.Desktop.UI.Wpf.AnnotationTools
{
    internal class LineTool : IAnnotationTool
    {
        public Color PenColour { get; set; }
        public int PenSize { get; set; }
        public AnnotationFillStyles FillStyle { get; set; }
        public AnnotationLineStyles LineStyle { get; set; }
    }
}
