using System.Drawing;
using PriraTor.Configuration.Models;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.AnnotationToolbar;

/// <summary>
/// View model for the draw line drawing tool settings.
/// </summary>
internal class LineToolViewModel : ObservableObject
{
    private Color _colour;
    private AnnotationFillStyles _fillStyle;
    /// <summary>
    /// Line style is the one setting this tool has that freehand and highlight lack.
    /// </summary>
    private AnnotationLineStyles _lineStyle;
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
    /// Gets or sets the line style.
    /// </summary>
    public AnnotationLineStyles LineStyle
    {
        get { return _lineStyle; }
        set { SetValueProperty(ref _lineStyle, value); }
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
