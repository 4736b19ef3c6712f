using System.Drawing;
using PriraTor.Configuration.Models;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.AnnotationToolbar;

/// <summary>
/// View model for the draw freehand and highlight drawing style tool settings.
/// </summary>
internal class FreehandToolViewModel : ObservableObject
{
    /// <summary>
    /// Colours are System.Drawing structs and use SetStructProperty, while enums and ints use
    /// SetValueProperty.
    /// </summary>
    private Color _colour;
    private AnnotationFillStyles _fillStyle;
    private int _thickness;

    /// <summary>
    /// Gets or sets the line colour.
    /// </summary>
    public Color Colour
    {
        get { return _colour; }
        set { SetStructProperty(ref _colour, value); }
    }

    /// <summary>
    /// Gets or sets the line fill style, either solid or transparent.
    /// </summary>
    public AnnotationFillStyles FillStyle
    {
        get { return _fillStyle; }
        set { SetValueProperty(ref _fillStyle, value); }
    }

    /// <summary>
    /// Gets or sets the line thickness.
    /// </summary>
    public int Thickness
    {
        get { return _thickness; }
        set { SetValueProperty(ref _thickness, value); }
    }

    /// <summary>
    /// Gets or sets the command to pick a line colour.
    /// </summary>
    public IDelegateCommand PickColour
    {
        get;
        set;
    }
}
