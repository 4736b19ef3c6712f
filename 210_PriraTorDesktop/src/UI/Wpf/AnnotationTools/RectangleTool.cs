/*
 * Holds the back colour, back style, pen colour and pen width for a rectangle annotation tool, as
 * settable properties.
 */
using PriraTor.Configuration.Models;
using System.Drawing;

namespace PriraTor.Desktop.UI.Wpf.AnnotationTools
{
    internal class RectangleTool : IAnnotationTool
    {
        public Color BackColour { get; set; }
        public AnnotationBackStyles BackStyle { get; set; }
        public Color PenColour { get; set; }
        public int PenSize { get; set; }
    


    }
}
