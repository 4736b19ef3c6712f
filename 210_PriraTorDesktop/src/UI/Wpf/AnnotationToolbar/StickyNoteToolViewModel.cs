using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing;
using PriraTor.Configuration.Models;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.AnnotationToolbar;

/// <summary>
/// Style preset to apply to the sticky note tool.
/// </summary>
internal class StickyNoteToolPreset
{
    /// <summary>
    /// Gets the name of the preset.
    /// </summary>
    public required string Name { get; init; }

    /// <summary>
    /// Gets the background colour.
    /// </summary>
    public Color BackColour { get; init; }
    
    /// <summary>
    /// Gets the border colour.
    /// </summary>
    public Color BorderColour { get; init; }

    /// <summary>
    /// Gets the border thickness.
    /// </summary>
    public int BorderThickness { get; init; }

    /// <summary>
    /// Gets the font styles to apply to the sticky note text.
    /// </summary>
    public required AnnotationFontConfiguration Font { get; init; }

    /// <summary>
    /// Gets the sticky note text colour.
    /// </summary>
    public Color TextColour { get; init; }
}

/// <summary>
/// View model for the sticky note drawing style tool settings.
/// </summary>
internal class StickyNoteToolViewModel : ObservableObject
{
    /// <summary>
    /// Unlike the stamp tool, the sticky note has no background style and no text items.
    /// </summary>
    private Color _backColour;
    private Color _borderColour;
    private int _borderThickness;
    private AnnotationFontConfiguration _font;
    private Color _textColour;

    /// <summary>
    /// Constructs a new instance of the <see cref="StickyNoteToolViewModel"/> class.
    /// </summary>
    public StickyNoteToolViewModel()
    {
        // Presets are only exposed here; applying one is left to the ApplyPreset command.
        Presets = [];
        Presets.CollectionChanged += Presets_CollectionChanged;
    }

    /// <summary>
    /// Gets the style presets which can be selected.
    /// </summary>
    public ObservableCollection<StickyNoteToolPreset> Presets { get; }

    /// <summary>
    /// Raises a change on Presets for every collection change so bound views refresh.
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
    /// Gets or sets the sticky note text colour.
    /// </summary>
    public Color TextColour
    {
        get { return _textColour; }
        set { SetStructProperty(ref _textColour, value); }
    }

    /// <summary>
    /// Gets or sets the command to apply a style preset to the sticky note tool.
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
    /// Gets or sets the command to pick a border colour.
    /// </summary>
    public IDelegateCommand PickBorderColour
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

    /// <summary>
    /// Gets or sets the command to pick a text colour.
    /// </summary>
    public IDelegateCommand PickTextColour
    {
        get;
        set;
    }
}
