using System.Drawing;
using PriraTor.Configuration.Models;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.AnnotationToolbar;

/// <summary>
/// View model for the text drawing style tool settings.
/// </summary>
internal class TextToolViewModel : ObservableObject
{
    /// <summary>
    /// Same text settings as the sticky note, but with no presets.
    /// </summary>
    private Color _backColour;
    private Color _borderColour;
    private int _borderThickness;
    /// <summary>
    /// Font starts unset until assigned by the code that fills this view model.
    /// </summary>
    private AnnotationFontConfiguration _font;
    private Color _textColour;

    /// <summary>
    /// Gets or sets the fill colour.
    /// </summary>
    public Color BackColour
    {
        get { return _backColour; }
        set { SetStructProperty(ref _backColour, value); }
    }

    /// <summary>
    /// Gets or sets the line colour.
    /// </summary>
    public Color BorderColour
    {
        get { return _borderColour; }
        set { SetStructProperty(ref _borderColour, value); }
    }

    /// <summary>
    /// Gets or sets the line thickness.
    /// </summary>
    public int BorderThickness
    {
        get { return _borderThickness; }
        set { SetValueProperty(ref _borderThickness, value); }
    }

    /// <summary>
    /// Gets or sets the font style settings.
    /// </summary>
    public AnnotationFontConfiguration Font
    {
        get { return _font; }
        set { SetProperty(ref _font, value); }
    }

    /// <summary>
    /// Gets or sets the text colour.
    /// </summary>
    public Color TextColour
    {
        get { return _textColour; }
        set { SetStructProperty(ref _textColour, value); }
    }

    /// <summary>
    /// Gets or sets the command to pick a fill colour.
    /// </summary>
    public IDelegateCommand PickBackColour
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the command to pick a line colour.
    /// </summary>
    public IDelegateCommand PickBorderColour
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the command to pick a text colour.
    /// </summary>
    public IDelegateCommand PickTextColour
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the command to select a font style.
    /// </summary>
    public IDelegateCommand SelectFont
    {
        get;
        set;
    }
}
