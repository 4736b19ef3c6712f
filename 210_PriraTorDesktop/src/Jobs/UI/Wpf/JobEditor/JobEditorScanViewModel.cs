/*
 * Holds the scan settings shown on one page of a job editor, as bindable properties that each keep
 * their value in a private field. Every setter goes through a helper inherited from
 * JobEditorBaseViewModel: SetProperty for strings and lists, and SetValueProperty for bools,
 * numbers and enums. Many settings come in a group of an option list, a selected value and an
 * Allows flag; nothing in this class links them, so keeping them consistent is up to the code that
 * fills them. The constructor only fills the option lists from shared constants and sets a few
 * starting values.
 */
using System.Collections.Generic;
using PriraTor.Configuration.Models;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;

/// <summary>
/// Has no logic beyond its constructor. None of its command properties is assigned here, so each
/// one stays null until outside code sets it.
/// </summary>
class JobEditorScanViewModel : JobEditorBaseViewModel
{
    bool _enableScanningUsingThisProfile;

    public bool EnableScanningUsingThisProfile
    {
        get => _enableScanningUsingThisProfile;
        set => SetValueProperty(ref _enableScanningUsingThisProfile, value);
    }

    /// <summary>
    /// Only assigning a new list goes through SetProperty. Adding to or removing from the current
    /// list in place does not pass through the setter.
    /// </summary>
    public List<string> ScanningProfiles
    {
        get => _scanningProfiles;
        set => SetProperty(ref _scanningProfiles, value);
    }

    /// <summary>
    /// Starts as an empty list, so the getter returns a list rather than null before any profiles
    /// are assigned.
    /// </summary>
    List<string> _scanningProfiles = new();

    public string SelectedScanningProfile
    {
        get => _selectedScanningProfile;
        set => SetProperty(ref _selectedScanningProfile, value);
    }

    string _selectedScanningProfile = string.Empty;

    public string ScanningProfilesTooltip
    {
        get => _scanningProfilesTooltip;
        set => SetProperty(ref _scanningProfilesTooltip, value);
    }

    /// <summary>
    /// This default text is the tooltip until a caller assigns another one.
    /// </summary>
    string _scanningProfilesTooltip = "Use this collection of scanner settings when scanning. You can have multiple scan profiles per job";

    /// <summary>
    /// The setter is public so that the code that builds this view model can attach its own handler
    /// after construction.
    /// </summary>
    public IDelegateCommand NewCommand { get; set; }

    public IDelegateCommand CopyCommand { get; set; }

    public IDelegateCommand RenameCommand { get; set; }

    public IDelegateCommand DeleteCommand { get; set; }

    /// <summary>
    /// Starts as an empty collection expression rather than null, so a binding can enumerate it
    /// before profiles are loaded.
    /// </summary>
    public IReadOnlyList<string> EnhancementProfiles
    {
        get => _enhancementProfiles;
        set => SetProperty(ref _enhancementProfiles, value);
    }

    IReadOnlyList<string> _enhancementProfiles = [];

    public string SelectedEnhancementProfile
    {
        get => _selectedEnhancementProfile;
        set => SetProperty(ref _selectedEnhancementProfile, value);
    }

    string _selectedEnhancementProfile = string.Empty;

    public IDelegateCommand EditCommand { get; set; }

    /// <summary>
    /// Holds the enum's default value until a caller assigns an interface.
    /// </summary>
    public ScannerInterfaces ScannerInterface
    {
        get => _scannerInterface;
        set => SetValueProperty(ref _scannerInterface, value);
    }

    ScannerInterfaces _scannerInterface;

    public string ScannerInterfaceTooltip
    {
        get => _scannerInterfaceTooltip;
        set => SetProperty(ref _scannerInterfaceTooltip, value);
    }

    string _scannerInterfaceTooltip = string.Empty;

    public string SelectedScannerTooltip
    {
        get => _selectedScannerTooltip;
        set => SetProperty(ref _selectedScannerTooltip, value);
    }

    string _selectedScannerTooltip = string.Empty;

    public IDelegateCommand SelectScannerCommand { get; set; }

    public string SelectedScanner
    {
        get => _selectedScanner;
        set => SetProperty(ref _selectedScanner, value);
    }

    string _selectedScanner = string.Empty;

    public bool SelectedScannerEnabled
    {
        get => _selectedScannerEnabled;
        set => SetValueProperty(ref _selectedScannerEnabled, value);
    }

    bool _selectedScannerEnabled;

    /// <summary>
    /// The field defaults to false, but the constructor sets this property to true, so every new
    /// instance starts with it on.
    /// </summary>
    public bool ShowRestrictedOptions
    {
        get => _showRestrictedOptions;
        set => SetValueProperty(ref _showRestrictedOptions, value);
    }

    bool _showRestrictedOptions;

    public IDelegateCommand ClearScannerCommand { get; set; }

    public bool DisplayScanFormIfUsingJobButtons
    {
        get => _displayScanFormIfUsingJobButtons;
        set => SetValueProperty(ref _displayScanFormIfUsingJobButtons, value);
    }

    bool _displayScanFormIfUsingJobButtons;

    public bool CloseAfterScanEnds
    {
        get => _closeAfterScanEnds;
        set => SetValueProperty(ref _closeAfterScanEnds, value);
    }

    bool _closeAfterScanEnds;

    public bool DisplayScannedPageCount
    {
        get => _displayScannedPageCount;
        set => SetValueProperty(ref _displayScannedPageCount, value);
    }

    bool _displayScannedPageCount;

    public bool AutoAppendWithDelay
    {
        get => _autoAppendWithDelay;
        set => SetValueProperty(ref _autoAppendWithDelay, value);
    }

    bool _autoAppendWithDelay;

    /// <summary>
    /// No range is checked here, so any decimal, including zero or a negative value, is stored as
    /// given. The default is 0.
    /// </summary>
    public decimal AutoAppendDelay
    {
        get => _autoAppendDelay;
        set => SetValueProperty(ref _autoAppendDelay, value);
    }

    decimal _autoAppendDelay;

    public bool DisplayScannedImagesForQA
    {
        get => _displayScannedImagesForQA;
        set => SetValueProperty(ref _displayScannedImagesForQA, value);
    }

    bool _displayScannedImagesForQA;

    public bool UseUiSettings
    {
        get => _useUiSettings;
        set => SetValueProperty(ref _useUiSettings, value);
    }

    bool _useUiSettings;

    public bool EnableUiSettingsGroup
    {
        get => _enableUiSettingsGroup;
        set => SetValueProperty(ref _enableUiSettingsGroup, value);
    }

    bool _enableUiSettingsGroup;

    /// <summary>
    /// Stored as a decimal with no check. It starts at 0 until a caller assigns a value.
    /// </summary>
    public decimal EveryNthImage
    {
        get => _everyNthImage;
        set => SetValueProperty(ref _everyNthImage, value);
    }

    decimal _everyNthImage;

    public bool FastRender
    {
        get => _fastRender;
        set => SetValueProperty(ref _fastRender, value);
    }

    bool _fastRender;

    public bool UseAdf
    {
        get => _useAdf;
        set => SetValueProperty(ref _useAdf, value);
    }

    bool _useAdf;

    public bool UseDuplex
    {
        get => _useDuplex;
        set => SetValueProperty(ref _useDuplex, value);
    }

    bool _useDuplex;

    public bool FlipRearPage
    {
        get => _flipRearPage;
        set => SetValueProperty(ref _flipRearPage, value);
    }

    bool _flipRearPage;

    public bool UseLandscape
    {
        get => _useLandscape;
        set => SetValueProperty(ref _useLandscape, value);
    }

    bool _useLandscape;

    /// <summary>
    /// Keyed by colour mode, and each entry's Value equals its key; for example, the GrayScale key
    /// maps to an entry whose Value is GrayScale, with the name "Grayscale". Readonly stops the
    /// dictionary reference from being replaced but not its entries from being changed. Because the
    /// field is static, every instance shares these ScanColourValue objects.
    /// </summary>
    public static readonly Dictionary<ScanColourModes, ScanColourValue> ALL_COLOUR_OPTIONS = new()
    {
        {
            ScanColourModes.BlackAndWhite,
            new ScanColourValue { Name = "Black & White", Value = ScanColourModes.BlackAndWhite }
        },
        {
            ScanColourModes.GrayScale,
            new ScanColourValue { Name = "Grayscale", Value = ScanColourModes.GrayScale }
        },
        {
            ScanColourModes.Colour,
            new ScanColourValue { Name = "Colour (24 Bit)", Value = ScanColourModes.Colour }
        },
        {
            ScanColourModes.AutoColour,
            new ScanColourValue { Name = "Auto Colour", Value = ScanColourModes.AutoColour }
        },
        {
            ScanColourModes.AutoGreyscale,
            new ScanColourValue { Name = "Auto Grayscale", Value = ScanColourModes.AutoGreyscale }
        },
    };

    /// <summary>
    /// The constructor fills this list with the five shared entries of ALL_COLOUR_OPTIONS, so
    /// changing a property of an entry affects every instance.
    /// </summary>
    public List<ScanColourValue> ColourOptions
    {
        get => _colourOptions;
        set => SetProperty(ref _colourOptions, value);
    }

    List<ScanColourValue> _colourOptions = new();

    /// <summary>
    /// Stores the mode itself rather than a ScanColourValue. The display entry for a mode can be
    /// looked up as ALL_COLOUR_OPTIONS[mode].
    /// </summary>
    public ScanColourModes SelectedColourOption
    {
        get => _selectedColourOption;
        set => SetValueProperty(ref _selectedColourOption, value);
    }

    ScanColourModes _selectedColourOption;

    /// <summary>
    /// Get-only, so it can be assigned only in the constructor, which points it at the shared
    /// supported DPI constant.
    /// </summary>
    public IReadOnlyList<int> ResolutionOptions { get; }

    public int SelectedResolutionOption
    {
        get => _selectedResolutionOption;
        set => SetValueProperty(ref _selectedResolutionOption, value);
    }

    /// <summary>
    /// Starts at 0 until a caller picks one of ResolutionOptions. This class does not check that
    /// the value is in that list.
    /// </summary>
    int _selectedResolutionOption;

    public IReadOnlyList<string> PaperSizeOptions { get; }

    public string SelectedPaperSizeOption
    {
        get => _selectedPaperSizeOption;
        set => SetProperty(ref _selectedPaperSizeOption, value);
    }

    string _selectedPaperSizeOption = string.Empty;

    public bool PaperDimensionsVisible
    {
        get => _paperDimensionsVisible;
        set => SetValueProperty(ref _paperDimensionsVisible, value);
    }

    bool _paperDimensionsVisible;

    /// <summary>
    /// The standard paper dimensions are decimals, while the custom dimensions and offsets below
    /// are doubles. Code that copies values between the two sets has to convert them.
    /// </summary>
    public decimal PaperHeight
    {
        get => _paperHeight;
        set => SetValueProperty(ref _paperHeight, value);
    }

    decimal _paperHeight;

    public decimal PaperWidth
    {
        get => _paperWidth;
        set => SetValueProperty(ref _paperWidth, value);
    }

    decimal _paperWidth;

    public bool CustomPaperDimensionsVisible
    {
        get => _customPaperDimensionsVisible;
        set => SetValueProperty(ref _customPaperDimensionsVisible, value);
    }

    bool _customPaperDimensionsVisible;

    public double CustomPaperHeight
    {
        get => _customPaperHeight;
        set => SetValueProperty(ref _customPaperHeight, value);
    }

    double _customPaperHeight;

    public double CustomPaperWidth
    {
        get => _customPaperWidth;
        set => SetValueProperty(ref _customPaperWidth, value);
    }

    double _customPaperWidth;

    /// <summary>
    /// Like the custom height and width, the offsets are stored as given, with no bounds checked
    /// against the paper size.
    /// </summary>
    public double CustomPaperXOffset
    {
        get => _customPaperXOffset;
        set => SetValueProperty(ref _customPaperXOffset, value);
    }

    double _customPaperXOffset;

    public double CustomPaperYOffset
    {
        get => _customPaperYOffset;
        set => SetValueProperty(ref _customPaperYOffset, value);
    }

    double _customPaperYOffset;

    /// <summary>
    /// The field initializer creates one empty list, and the constructor replaces it with another
    /// empty one. It stays empty until a caller assigns the halftone names.
    /// </summary>
    public List<string> HalfToneOptions
    {
        get => _halfToneOptions;
        set => SetProperty(ref _halfToneOptions, value);
    }

    List<string> _halfToneOptions = new();

    public string SelectedHalfToneOption
    {
        get => _selectedHalfToneOption;
        set => SetProperty(ref _selectedHalfToneOption, value);
    }

    string _selectedHalfToneOption = string.Empty;

    public bool AllowsHalftone
    {
        get => _allowsHalftone;
        set => SetValueProperty(ref _allowsHalftone, value);
    }

    bool _allowsHalftone;

    /// <summary>
    /// Get-only and set once in the constructor to the shared dropout constant. A different list
    /// therefore cannot be assigned after construction.
    /// </summary>
    public IReadOnlyList<string> DropoutOptions { get; }

    public string SelectedDropoutOption
    {
        get => _selectedDropoutOption;
        set => SetProperty(ref _selectedDropoutOption, value);
    }

    string _selectedDropoutOption = string.Empty;

    public bool AllowsDropout
    {
        get => _allowsDropout;
        set => SetValueProperty(ref _allowsDropout, value);
    }

    bool _allowsDropout;

    /// <summary>
    /// Threshold, Brightness and Contrast are each paired with an Allows flag. Both values are
    /// stored independently, so a value can still be set while its flag is false.
    /// </summary>
    public decimal Threshold
    {
        get => _threshold;
        set => SetValueProperty(ref _threshold, value);
    }

    decimal _threshold;

    public bool AllowsThreshold
    {
        get => _allowsThreshold;
        set => SetValueProperty(ref _allowsThreshold, value);
    }

    bool _allowsThreshold;

    public decimal Brightness
    {
        get => _brightness;
        set => SetValueProperty(ref _brightness, value);
    }

    decimal _brightness;

    public bool AllowsBrightness
    {
        get => _allowsBrightness;
        set => SetValueProperty(ref _allowsBrightness, value);
    }

    bool _allowsBrightness;

    public decimal Contrast
    {
        get => _contrast;
        set => SetValueProperty(ref _contrast, value);
    }

    decimal _contrast;

    public bool AllowsContrast
    {
        get => _allowsContrast;
        set => SetValueProperty(ref _allowsContrast, value);
    }

    bool _allowsContrast;

    public bool ScanAhead
    {
        get => _scanAhead;
        set => SetValueProperty(ref _scanAhead, value);
    }

    bool _scanAhead;

    /// <summary>
    /// The array is mutable even though the field is readonly. IsisSpeedOptions refers to this same
    /// array, so writing ALL_ISIS_SCANNER_SPEED_OPTIONS[0] = 5 would show 5 as the first speed in
    /// every instance.
    /// </summary>
    public static readonly int[] ALL_ISIS_SCANNER_SPEED_OPTIONS = [1, 2, 3, 4];

    public IReadOnlyList<int> IsisSpeedOptions { get; }

    /// <summary>
    /// Defaults to 0, which is not one of the speeds 1 to 4, until a caller assigns a value.
    /// </summary>
    public int SelectedIsisSpeed
    {
        get => _selectedIsisSpeed;
        set => SetValueProperty(ref _selectedIsisSpeed, value);
    }

    int _selectedIsisSpeed;

    public bool AllowsIsisSpeed
    {
        get => _allowsIsisSpeed;
        set => SetValueProperty(ref _allowsIsisSpeed, value);
    }

    bool _allowsIsisSpeed;

    public bool DynamicThreshold
    {
        get => _dynamicThreshold;
        set => SetValueProperty(ref _dynamicThreshold, value);
    }

    bool _dynamicThreshold;

    public bool AllowsDynamicThreshold
    {
        get => _allowsDynamicThreshold;
        set => SetValueProperty(ref _allowsDynamicThreshold, value);
    }

    bool _allowsDynamicThreshold;

    public bool ShowJpegOptions
    {
        get => _showJpegOptions;
        set => SetValueProperty(ref _showJpegOptions, value);
    }

    /// <summary>
    /// Unlike the other flags, this one starts as true.
    /// </summary>
    bool _showJpegOptions = true;

    public bool JpegTransfer
    {
        get => _jpegTransfer;
        set => SetValueProperty(ref _jpegTransfer, value);
    }

    bool _jpegTransfer;

    public bool AllowsJpegTransfer
    {
        get => _allowsJpegTransfer;
        set => SetValueProperty(ref _allowsJpegTransfer, value);
    }

    bool _allowsJpegTransfer;

    /// <summary>
    /// Stored as an int with no range check. It starts at 0 until a caller assigns a quality.
    /// </summary>
    public int JpegQuality
    {
        get => _jpegQuality;
        set => SetValueProperty(ref _jpegQuality, value);
    }

    int _jpegQuality;

    public bool AllowsJpegQuality
    {
        get => _allowsJpegQuality;
        set => SetValueProperty(ref _allowsJpegQuality, value);
    }

    bool _allowsJpegQuality;

    public IDelegateCommand AdvancedSettingsCommand { get; set; }

    public bool UsingAdvancedSettings
    {
        get => _usingAdvancedSettings;
        set => SetValueProperty(ref _usingAdvancedSettings, value);
    }

    bool _usingAdvancedSettings;

    /// <summary>
    /// Starts as an empty collection and changes only when a whole new list is assigned through the
    /// setter.
    /// </summary>
    public IReadOnlyList<PriraTor.Desktop.Scanning.AdvancedScanOption> AdvancedSettingsSummaryItems
    {
        get => _advancedSettingsSummaryItems;
        set => SetProperty(ref _advancedSettingsSummaryItems, value);
    }

    IReadOnlyList<PriraTor.Desktop.Scanning.AdvancedScanOption> _advancedSettingsSummaryItems = [];

    /// <summary>
    /// The constructor sets this to "mm". Until then, and whenever a caller clears it, it is an
    /// empty string.
    /// </summary>
    public string PaperSizeUnit
    {
        get => _paperSizeUnit;
        set => SetProperty(ref _paperSizeUnit, value);
    }

    string _paperSizeUnit = string.Empty;

    /// <summary>
    /// A get-only auto-property initialised once per instance from the shared list of mode names.
    /// The selected option below is given a starting value from the same source.
    /// </summary>
    public IReadOnlyList<string> VelnetoColourBrightnessOptions { get; } = PriraTor.Desktop.Scanning.VelnetoColourBrightnessModeNames.All;

    public bool AllowsVelnetoColourBrightness
    {
        get => _allowsVelnetoColourBrightness;
        set => SetValueProperty(ref _allowsVelnetoColourBrightness, value);
    }

    bool _allowsVelnetoColourBrightness;

    public string SelectedVelnetoColourBrightnessOption
    {
        get => _selectedVelnetoColourBrightnessOption;
        set => SetProperty(ref _selectedVelnetoColourBrightnessOption, value);
    }

    /// <summary>
    /// Defaults to the display name of ColourAndBrightnessEnhancement. The selection therefore
    /// already holds a name from VelnetoColourBrightnessOptions before any profile is loaded.
    /// </summary>
    string _selectedVelnetoColourBrightnessOption =
        PriraTor.Desktop.Scanning.VelnetoColourBrightnessModeNames.FromEnum(
            VelnetoColourBrightnessModes.ColourAndBrightnessEnhancement
        );

    /// <summary>
    /// Assigns the option lists first and then the starting values. Get-only properties such as
    /// ResolutionOptions can only be set here.
    /// </summary>
    public JobEditorScanViewModel()
    {
        // Builds a new list for each instance from the five dictionary entries, in the same order
        // as the dictionary's initializer. The list is per instance, but its entries are the
        // shared static objects.
        ColourOptions =
        [
            ALL_COLOUR_OPTIONS[ScanColourModes.BlackAndWhite],
            ALL_COLOUR_OPTIONS[ScanColourModes.GrayScale],
            ALL_COLOUR_OPTIONS[ScanColourModes.Colour],
            ALL_COLOUR_OPTIONS[ScanColourModes.AutoColour],
            ALL_COLOUR_OPTIONS[ScanColourModes.AutoGreyscale]
        ];

        // DropoutOptions, PaperSizeOptions and ResolutionOptions refer to shared application
        // constants rather than copies, so they show the same contents in every instance.
        DropoutOptions = PriraTor.Core.Common.ApplicationConstants.DROPOUT_OPTIONS;
        HalfToneOptions = [];

        // IsisSpeedOptions refers to the same array as ALL_ISIS_SCANNER_SPEED_OPTIONS.
        IsisSpeedOptions = ALL_ISIS_SCANNER_SPEED_OPTIONS;
        PaperSizeOptions = PriraTor.Core.Common.ApplicationConstants.PAPER_SIZE_OPTIONS;

        ResolutionOptions = PriraTor.Core.Common.ApplicationConstants.SUPPORTED_DPIS;

        // Sets the unit label for paper sizes. This class does not convert any dimension between
        // units.
        PaperSizeUnit = "mm";

        // Set through the property, so the change goes through SetValueProperty like any later
        // change.
        ShowRestrictedOptions = true;
    }
}
