/*
 * Init-only back, pen and text settings for a text annotation tool, matching the stamp tool
 * without stamp text; Font is required at creation.
 */
using PriraTor.Configuration.Models;
using System.Drawing;

namespace PriraTor.Desktop.UI.Wpf.AnnotationTools
{
    internal class TextTool : IAnnotationTool
    {
        public Color BackColour { get; init; }
        public AnnotationBackStyles BackStyle { get; init; }
        public required AnnotationFontConfiguration Font { get; init; }
        public Color PenColour { get; init; }
        public int PenSize { get; init; }
        public Color TextColour { get; init; }
    }
}
