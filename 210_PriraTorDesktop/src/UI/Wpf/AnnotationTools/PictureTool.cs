/*
 * A picture tool whose image path is required and init-only, so it is fixed at creation.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.UI.Wpf.AnnotationTools
{
	internal class PictureTool : IAnnotationTool
	{
		public required string ImagePath { get; init; }

	}
}
