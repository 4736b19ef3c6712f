/*
 * Init-only settings for a rubber stamp tool, covering its back, pen and text appearance; Font and
 * StampText are required, so no instance exists without them.
 */
using PriraTor.Configuration.Models;
using System.Drawing;

namespace PriraTor.Desktop.UI.Wpf.AnnotationTools
{
	internal class RubberStampTool : IAnnotationTool
	{
		public Color BackColour { get; init; }
		public AnnotationBackStyles BackStyle { get; init; }
		public required AnnotationFontConfiguration Font { get; init; }
		public Color PenColour { get; init; }
		public int PenSize { get; init; }
		public Color TextColour { get; init; }

		public required string StampText { get; init; }
	}
}
