using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing;
using PriraTor.Configuration.Models;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.AnnotationToolbar;

/// <summary>
/// Style preset to apply to the stamp tool.
/// </summary>
internal class StampToolPreset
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
    /// Gets the background style.
    /// </summary>
    public AnnotationBackStyles BackStyle { get; init; }

    /// <summary>
    /// Gets the border colour.
    /// </summary>
    public Color BorderColour { get; init; }

    /// <summary>
    /// Gets the border thickness.
    /// </summary>
    public int BorderThickness { get; init; }

    /// <summary>
    /// Gets the font styles to apply to the stamp text.
    /// </summary>
    public required AnnotationFontConfiguration Font { get; init; }

    /// <summary>
    /// Gets the stamp text colour.
    /// </summary>
    public Color TextColour { get; init; }
}

/// <summary>
/// View model for the stamp drawing style tool settings.
/// </summary>
internal class StampToolViewModel : ObservableObject
{
    private Color _backColour;
    private AnnotationBackStyles _backStyle;
    private Color _borderColour;
    private int _borderThickness;
    /// <summary>
    /// Font starts unset until assigned by the code that fills this view model.
    /// </summary>
    private AnnotationFontConfiguration _font;
    /// <summary>
    /// Starts as null behind default! and must be set before the view binds to it.
    /// </summary>
    private StampTextItem _selectedTextItem = default!;
    private Color _textColour;

    /// <summary>
    /// Constructs a new instance of the <see cref="StampToolViewModel"/> class.
    /// </summary>
    public StampToolViewModel()
    {
        // Each collection gets its own handler so changes to presets and to text items notify
        // their own property.
        Presets = [];
        Presets.CollectionChanged += Presets_CollectionChanged;

        TextItems = [];
        TextItems.CollectionChanged += StampTexts_CollectionChanged;
    }

    /// <summary>
    /// Gets the style presets which can be selected.
    /// </summary>
    public ObservableCollection<StampToolPreset> Presets { get; }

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
    /// Gets or sets the back fill style.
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
    /// Gets or sets the font style settings.
    /// </summary>
    public AnnotationFontConfiguration Font
    {
        get { return _font; }
        set { SetProperty(ref _font, value); }
    }

    /// <summary>
    /// Gets the stamp text items which can be selected.
    /// </summary>
    public ObservableCollection<StampTextItem> TextItems { get; }

    /// <summary>
    /// Renotifies TextItems on add, remove or reset so list-bound views refresh.
    /// </summary>
    private void StampTexts_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        NotifyPropertyChanged(nameof(StampToolViewModel.TextItems));
    }

    /// <summary>
    /// Gets or sets the selected text item.
    /// </summary>
    public StampTextItem SelectedTextItem
    {
        // Setting this property does not update StampTextItem.IsSelected on the items; keeping the
        // two in step is left to the commands.
        get { return _selectedTextItem; }
        set { SetProperty(ref _selectedTextItem, value); }
    }

    /// <summary>
    /// Gets or sets the stamp text colour.
    /// </summary>
    public Color TextColour
    {
        get { return _textColour; }
        set { SetStructProperty(ref _textColour, value); }
    }

    /// <summary>
    /// Gets or sets the command to perform when the text items context menu is opening.
    /// </summary>
    public IDelegateCommand ContextMenuOpening
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the command to apply a style preset to the stamp tool.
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

    /// <summary>
    /// Gets or sets the command to add a text item.
    /// </summary>
    public IDelegateCommand AddTextItem
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the command to clear the selected text item.
    /// </summary>
    public IDelegateCommand ClearSelectedTextItem
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the command to clear all text items.
    /// </summary>
    public IDelegateCommand ClearTextItems
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the command to select a text item.
    /// </summary>
    public IDelegateCommand SelectTextItem
    {
        get;
        set;
    }
}
