/*
 * Bindable location of a field's zone: a page number plus an integer System.Drawing.Rectangle for
 * the area.
 */
using System.Drawing;

namespace PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel;

internal class FieldZoneViewModel : PriraTor.UI.Wpf.Framework.ObservableObject
{
    #region Properties
    private int _pageNumber;
    public int PageNumber
    {
        get
        {
            return _pageNumber;
        }
        set
        {
            SetValueProperty(ref _pageNumber, value);
        }
    }

    /// <summary>
    /// An integer rectangle from System.Drawing, not a WPF Rect.
    /// </summary>
    private Rectangle _area;
    public Rectangle Area
    {
        get
        {
            return _area;
        }
        set
        {
            SetValueProperty(ref _area, value);
        }
    }
    #endregion Properties
}
