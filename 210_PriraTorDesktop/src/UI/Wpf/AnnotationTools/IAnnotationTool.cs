// Written for the build (no shipped file holds it): the annotation tool chosen on the toolbar. Each tool class
// here carries the settings its annotation is drawn with (the pointer carries none); the overlay handler reads
// them by the tool's class.
namespace PriraTor.Desktop.UI.Wpf.AnnotationTools
{
    public interface IAnnotationTool
    {
    }
}
