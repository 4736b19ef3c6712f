/*
 * Init-only back, pen and text settings for a sticky note tool; Font is required, so every
 * instance is created with a font configuration.
 */
using PriraTor.Configuration.Models;
using System.Drawing;

namespace PriraTor.Desktop.UI.Wpf.AnnotationTools
{
    internal class StickyNoteTool : IAnnotationTool
    {
        public Color BackColour { get; init; }
        public Color PenColour { get; init; }
        public int PenSize { get; init; }
        public required AnnotationFontConfiguration Font { get; init; }
        public Color TextColour { get; init; }

       
    }
}
