using PriraTor.Desktop.UI.Wpf.Presenters;
using PriraTor.Drawing;

namespace PriraTor.Desktop.UI.Wpf.ViewModels
{
    /// <summary>
    /// Enumeration of image tools
    /// </summary>
    internal enum ImageTools
    {
        /// <summary>
        /// Default.  No tool
        /// </summary>
        None,

        /// <summary>
        /// Copy current visible to clipboard.
        /// </summary>
        CopyToClipboard,

        /// <summary>
        /// Crop image at selected border.
        /// </summary>
        CropBorder,

        /// <summary>
        /// Erase a selected rectangular area. Replaces area with background.
        /// </summary>
        EraseArea,

        /// <summary>
        /// Erase contiguous region consisting of a border color.
        /// </summary>
        EraseBorder,

        /// <summary>
        /// Measures distance between two selected points.
        /// </summary>
        MeasureDistance,

        /// <summary>
        /// Draw a legend above a measuring tool. Best used after drawing a selected measure.
        /// </summary>
        MeasureLegend,

        /// <summary>
        /// Rotate to straighten image using a selected line.
        /// </summary>
        RotateUsingLine,

        /// <summary>
        /// Draw a ruler for accurate measurements of a point.
        /// </summary>
        Ruler,

        /// <summary>
        /// Send the image to the secondary viewer.
        /// </summary>
        SendToSecondaryViewer,
    }
}
