/*
 * Holds three integer layout values (column count, row count and last-page hold delay) as bindable
 * properties set through SetValueProperty. No range checks are applied here.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.Options;

public sealed class ScanViewerLayoutViewModel : ObservableObject
{
    private int _columnCount;
    private int _rowCount;
    private int _lastPageHoldDelay;

    public int ColumnCount
    {
        get => _columnCount;
        set => SetValueProperty(ref _columnCount, value);
    }

    public int RowCount
    {
        get => _rowCount;
        set => SetValueProperty(ref _rowCount, value);
    }

    public int LastPageHoldDelay
    {
        get => _lastPageHoldDelay;
        set => SetValueProperty(ref _lastPageHoldDelay, value);
    }
}
