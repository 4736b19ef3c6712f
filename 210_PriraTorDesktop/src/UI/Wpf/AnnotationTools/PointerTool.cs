/*
 * A pointer tool that implements IAnnotationTool but carries no settings of its own.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.UI.Wpf.AnnotationTools
{
	internal class PointerTool : IAnnotationTool
	{
	}
}
