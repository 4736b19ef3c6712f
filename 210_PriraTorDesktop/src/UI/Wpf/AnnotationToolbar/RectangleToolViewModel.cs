using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing;
using PriraTor.Configuration.Models;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.AnnotationToolbar;

/// <summary>
/// Style preset to apply to the rectangle tool.
/// </summary>
internal class RectangleToolPreset
{
    /// <summary>
    /// Gets or sets the name of the preset.
    /// </summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the background colour.
    /// </summary>
    public Color BackColour { get; set; }

    /// <summary>
    /// Gets or sets the background style.
    /// </summary>
    public AnnotationBackStyles BackStyle { get; set; }

    /// <summary>
    /// Gets or sets the border colour.
    /// </summary>
    public Color BorderColour { get; set; }

    /// <summary>
    /// Gets or sets the border thickness.
    /// </summary>
    public int BorderThickness { get; set; }
}

/// <summary>
/// View model for the draw rectangle drawing tool settings.
/// </summary>
internal class RectangleToolViewModel : ObservableObject
{
    private Color _backColour;
    private AnnotationBackStyles _backStyle;
    private Color _borderColour;
    private int _borderThickness;

    /// <summary>
    /// Constructs a new instance of the <see cref="RectangleToolViewModel"/> class.
    /// </summary>
    public RectangleToolViewModel()
    {
        // The handler is attached in the constructor and the collection is never replaced, so
        // every add or remove reaches the view.
        Presets = [];
        Presets.CollectionChanged += Presets_CollectionChanged;
    }

    /// <summary>
    /// Gets the style presets which can be selected.
    /// </summary>
    public ObservableCollection<RectangleToolPreset> Presets { get; }

    /// <summary>
    /// Renotifies the whole Presets property on any change, which makes bindings that read the
    /// collection as a value, such as a count or emptiness, refresh too.
    /// </summary>
    private void Presets_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        NotifyPropertyChanged(nameof(Presets));
    }

    /// <summary>
    /// Gets or sets the fill colour.
    /// </summary>
    public Color BackColour
    {
        get { return _backColour; }
        set { SetStructProperty(ref _backColour, value); }
    }

    /// <summary>
    /// Gets or sets the fill style.
    /// </summary>
    public AnnotationBackStyles BackStyle
    {
        get { return _backStyle; }
        set { SetValueProperty(ref _backStyle, value); }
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
    /// Gets or sets the command to apply a style preset to the rectangle tool.
    /// </summary>
    public IDelegateCommand ApplyPreset
    {
        get;
        set;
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
}
