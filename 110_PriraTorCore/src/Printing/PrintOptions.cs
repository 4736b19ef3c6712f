// Written for the build (not shipped): which annotation layers are printed and whether the page or the
// zoomed area is printed. PrintUtil names the values one way and the desktop's print dialog the other;
// both names stand for the same value.
namespace PriraTor.Core.Printing;

public enum AnnotationsToPrint
{
    None,
    All,
    Displayed,
    NoAnnotationLayers = None,
    AllAnnotationLayers = All,
    DisplayedAnnotationLayers = Displayed
}

public enum PrintingZoomTypes
{
    FullPage,
    AsZoomed,
    ZoomedArea = AsZoomed
}
