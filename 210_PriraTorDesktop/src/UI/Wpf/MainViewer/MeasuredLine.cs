using PriraTor.Desktop.UI.Wpf.Controls;

namespace PriraTor.Desktop.UI.Wpf.MainViewer;

/// <summary>
/// A line drawn with the measure tool (<see cref="ImageTools"/>) on one page: the tool element whose
/// Area the line spans, and the page it was drawn on (the key of <see cref="PageMeasureLegend"/>).
/// </summary>
internal struct MeasuredLine
{
    public ImageToolElement item;

    public Guid pageGuid;
}
