using System;
using System.Collections.Generic;
using PriraTor.Configuration.Models;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel;

/// <summary>
/// State of the KFI entry panel: the selectable KFIs, the field rows and the current field, the
/// layout and the toolbar; the commands are set by <see cref="KfiPanelPresenter"/>.
/// </summary>
internal class KfiPanelViewModel : ObservableObject
{
    private bool _isProcessingLocked;
    /// <summary>
    /// True while the panel is busy (attaching, processing); the commands watch it.
    /// </summary>
    public bool IsProcessingLocked
    {
        get => _isProcessingLocked;
        set => SetValueProperty(ref _isProcessingLocked, value);
    }

    private bool _allowChangeOfKfi;
    public bool AllowChangeOfKfi
    {
        get => _allowChangeOfKfi;
        set => SetValueProperty(ref _allowChangeOfKfi, value);
    }

    private string[] _availableKfiNames = Array.Empty<string>();
    public string[] AvailableKfiNames
    {
        get => _availableKfiNames;
        set => SetProperty(ref _availableKfiNames, value);
    }

    private string _selectedKfiName = string.Empty;
    public string SelectedKfiName
    {
        get => _selectedKfiName;
        set => SetProperty(ref _selectedKfiName, value);
    }

    private bool _addZonePenEnabled;
    /// <summary>
    /// True while the user may draw an ad hoc zone on the page.
    /// </summary>
    public bool AddZonePenEnabled
    {
        get => _addZonePenEnabled;
        set => SetValueProperty(ref _addZonePenEnabled, value);
    }

    private IFieldZoneReference? _currentZoneReference;
    public IFieldZoneReference? CurrentZoneReference
    {
        get => _currentZoneReference;
        set => SetProperty(ref _currentZoneReference, value);
    }

    private List<KfiFieldInputViewModel> _fields = new();
    public List<KfiFieldInputViewModel> Fields
    {
        get => _fields;
        set => SetProperty(ref _fields, value);
    }

    private KfiFieldInputViewModel? _currentField;
    public KfiFieldInputViewModel? CurrentField
    {
        get => _currentField;
        set => SetProperty(ref _currentField, value);
    }

    private bool _showHiddenFields;
    public bool ShowHiddenFields
    {
        get => _showHiddenFields;
        set => SetValueProperty(ref _showHiddenFields, value);
    }

    private bool _useLargeButtons;
    /// <summary>Larger buttons for touch use (the embedded kiosk).</summary>
    public bool UseLargeButtons
    {
        get => _useLargeButtons;
        set => SetValueProperty(ref _useLargeButtons, value);
    }

    private bool _focusOnSubmit;
    /// <summary>Pulsed true then false by the presenter to move the focus to Submit.</summary>
    public bool FocusOnSubmit
    {
        get => _focusOnSubmit;
        set => SetValueProperty(ref _focusOnSubmit, value);
    }

    private bool _showAddZoneButton;
    public bool ShowAddZoneButton
    {
        get => _showAddZoneButton;
        set => SetValueProperty(ref _showAddZoneButton, value);
    }

    private bool _showRecogniseZoneButton;
    public bool ShowRecogniseZoneButton
    {
        get => _showRecogniseZoneButton;
        set => SetValueProperty(ref _showRecogniseZoneButton, value);
    }

    private bool _showShowHiddenFieldsButton;
    public bool ShowShowHiddenFieldsButton
    {
        get => _showShowHiddenFieldsButton;
        set => SetValueProperty(ref _showShowHiddenFieldsButton, value);
    }

    private KfiProcessingModes _layoutMode;
    public KfiProcessingModes LayoutMode
    {
        get => _layoutMode;
        set => SetValueProperty(ref _layoutMode, value);
    }

    private double _splitterDistance;
    /// <summary>
    /// Position of the splitter between the field list and the page (the presenter stores it as panel dimensions).
    /// </summary>
    public double SplitterDistance
    {
        get => _splitterDistance;
        set => SetValueProperty(ref _splitterDistance, value);
    }

    public IDelegateCommand AddZoneCommand { get; set; } = null!;
    public IDelegateCommand UserAddedZoneCommand { get; set; } = null!;
    public IDelegateCommand DeleteDocumentCommand { get; set; } = null!;
    public IDelegateCommand EmailDocumentCommand { get; set; } = null!;
    public IDelegateCommand HaltCommand { get; set; } = null!;
    public IDelegateCommand KfiSelectionChangedCommand { get; set; } = null!;
    public IDelegateCommand NextFieldCommand { get; set; } = null!;
    public IDelegateCommand OverrideValidationCommand { get; set; } = null!;
    public IDelegateCommand MoveToFieldCommand { get; set; } = null!;
    public IDelegateCommand PreviewKeyDownCommand { get; set; } = null!;
    public IDelegateCommand RecogniseZoneCommand { get; set; } = null!;
    public IDelegateCommand PreviousFieldCommand { get; set; } = null!;
    public IDelegateCommand PrintDocumentCommand { get; set; } = null!;
    public IDelegateCommand RouteDocumentCommand { get; set; } = null!;
    public IDelegateCommand ShowHiddenFieldsCommand { get; set; } = null!;
    public IDelegateCommand SubmitDocumentCommand { get; set; } = null!;
}
