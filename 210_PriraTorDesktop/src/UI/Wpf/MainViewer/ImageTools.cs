/*
 * Main viewer image tools, covering cropping, erasing, measuring, rotating and sending; None is 0.
 */
namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
    internal enum ImageTools
    {
        None,
        CopyToClipboard,
        CropBorder,
        EraseArea,
        EraseBorder,
        MeasureDistance,
        MeasureLegend,
        RotateUsingLine,
        Ruler,
        SendToSecondaryViewer
    }
}
