/*
 * Holds the scan tab of a job editor as bindable properties: which scan profile and enhancement
 * profile to use, which scanner and interface, and how the scan form behaves. It also holds device
 * settings such as colour, resolution, paper size, halftone, dropout, threshold, brightness,
 * contrast, speed and JPEG transfer. Most device settings sit beside an Allows flag, and list
 * choices sit beside a Selected value. The class stores each one independently, never checking a
 * selection against its list or a value against its flag. The constructor seeds the option lists,
 * some from static tables declared here and some from ApplicationConstants; the get-only lists
 * cannot be reassigned after that.
 */
using System.Collections.Generic;
using PriraTor.Configuration.Models;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Core.Common;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels
{
    /// <summary>
    /// Gives the wrapper closed over ScanColourModes a short name and adds no members; the colour
    /// table below builds each entry with the Name and Value the wrapper exposes.
    /// </summary>
    class ScanColourValue : JobEditorEnumWrapper<ScanColourModes>
    {
    }

    /// <summary>
    /// Derives from JobEditorBaseViewModel rather than ObservableObject, so the SetProperty and
    /// SetValueProperty helpers it calls are reached through that base.
    /// </summary>
    internal class JobEditorScanViewModel : JobEditorBaseViewModel
    {
        /// <summary>
        /// Separate from SelectedScanningProfile; switching it off keeps the selected profile name.
        /// </summary>
        private bool _enableScanningUsingThisProfile;
        public bool EnableScanningUsingThisProfile
        {
            get { return _enableScanningUsingThisProfile; }
            set { SetValueProperty(ref _enableScanningUsingThisProfile, value); }
        }


        /// <summary>
        /// Replaced as a whole through the setter, so editing the current list in place bypasses
        /// SetProperty. SelectedScanningProfile is never checked against it and can name a profile
        /// the list lacks.
        /// </summary>
        private List<string> _scanningProfiles;
        public List<string> ScanningProfiles
        {
            get { return _scanningProfiles; }
            set { SetProperty(ref _scanningProfiles, value); }
        }

        private string _selectedScanningProfile;
        public string SelectedScanningProfile
        {
            get { return _selectedScanningProfile; }
            set { SetProperty(ref _selectedScanningProfile, value); }
        }

        /// <summary>
        /// The only field with initial text; ScannerInterfaceTooltip and SelectedScannerTooltip
        /// start as null until the owner sets them.
        /// </summary>
        private string _scanningProfilesTooltip = "Use this collection of scanner settings when scanning. You can have multiple scan profiles per job";
        public string ScanningProfilesTooltip
        {
            get { return _scanningProfilesTooltip; }
            set { SetProperty(ref _scanningProfilesTooltip, value); }
        }

        /// <summary>
        /// These four commands, like every other command in this class, are settable, start null
        /// and are never invoked by the class itself; the owner assigns them.
        /// </summary>
        public IDelegateCommand NewCommand { get; set; }
        public IDelegateCommand CopyCommand { get; set; }
        public IDelegateCommand RenameCommand { get; set; }
        public IDelegateCommand DeleteCommand { get; set; }




        private IReadOnlyList<string> _enhancementProfiles;
        public IReadOnlyList<string> EnhancementProfiles
        {
            get { return _enhancementProfiles; }
            set { SetProperty(ref _enhancementProfiles, value); }
        }

        private string _selectedEnhancementProfile;
        public string SelectedEnhancementProfile
        {
            get { return _selectedEnhancementProfile; }
            set { SetProperty(ref _selectedEnhancementProfile, value); }
        }
        public IDelegateCommand EditCommand { get; set; }



        /// <summary>
        /// Starts at default(ScannerInterfaces). Changing it does not clear or check
        /// SelectedScanner, SelectedScannerEnabled or the tooltips, so the owner must update those
        /// to match.
        /// </summary>
        private ScannerInterfaces _scannerInterface;
        public ScannerInterfaces ScannerInterface
        {
            get { return _scannerInterface; }
            set { SetValueProperty(ref _scannerInterface, value); }

        }

        private string _scannerInterfaceTooltip;
        public string ScannerInterfaceTooltip
        {
            get { return _scannerInterfaceTooltip; }
            set { SetProperty(ref _scannerInterfaceTooltip, value); }

        }

        private string _selectedScannerTooltip;
        public string SelectedScannerTooltip
        {
            get { return _selectedScannerTooltip; }
            set { SetProperty(ref _selectedScannerTooltip, value); }

        }

        public IDelegateCommand SelectScannerCommand { get; set; }

        /// <summary>
        /// A plain name that nothing in this class resets; whether ClearScannerCommand clears it
        /// depends on the command the owner supplies.
        /// </summary>
        private string _selectedScanner;
        public string SelectedScanner
        {
            get { return _selectedScanner; }
            set { SetProperty(ref _selectedScanner, value); }
        }


        private bool _selectedScannerEnabled;
        public bool SelectedScannerEnabled
        {
            get { return _selectedScannerEnabled; }
            set { SetValueProperty(ref _selectedScannerEnabled, value); }
        }

        private bool _showRestrictedOptions;
        public bool ShowRestrictedOptions
        {
            get { return _showRestrictedOptions; }
            set { SetValueProperty(ref _showRestrictedOptions, value); }
        }



        public IDelegateCommand ClearScannerCommand { get; set; }

        private bool _displayScanFormIfUsingJobButtons;
        public bool DisplayScanFormIfUsingJobButtons
        {
            get { return _displayScanFormIfUsingJobButtons; }
            set { SetValueProperty(ref _displayScanFormIfUsingJobButtons, value); }
        }


        private bool _closeAfterScanEnds;
        public bool CloseAfterScanEnds
        {
            get { return _closeAfterScanEnds; }
            set { SetValueProperty(ref _closeAfterScanEnds, value); }
        }


        private bool _displayScannedPageCount;
        public bool DisplayScannedPageCount
        {
            get { return _displayScannedPageCount; }
            set { SetValueProperty(ref _displayScannedPageCount, value); }
        }

        /// <summary>
        /// AutoAppendDelay below is kept while this flag is false and accepts any decimal, 0 and
        /// negatives included; this class imposes no unit or range.
        /// </summary>
        private bool _autoAppendWithDelay;
        public bool AutoAppendWithDelay
        {
            get { return _autoAppendWithDelay; }
            set { SetValueProperty(ref _autoAppendWithDelay, value); }
        }

        private decimal _autoAppendDelay;
        public decimal AutoAppendDelay
        {
            get { return _autoAppendDelay; }
            set { SetValueProperty(ref _autoAppendDelay, value); }
        }



        private bool _displayScannedImagesForQA;
        public bool DisplayScannedImagesForQA
        {
            get { return _displayScannedImagesForQA; }
            set { SetValueProperty(ref _displayScannedImagesForQA, value); }
        }





        /// <summary>
        /// UseUiSettings and EnableUiSettingsGroup are independent: turning this on does not enable
        /// the group, which keeps whatever the owner last set.
        /// </summary>
        private bool _useUiSettings;
        public bool UseUiSettings
        {
            get { return _useUiSettings; }
            set { SetValueProperty(ref _useUiSettings, value); }
        }


        private bool _enableUiSettingsGroup;
        public bool EnableUiSettingsGroup
        {
            get { return _enableUiSettingsGroup; }
            set { SetValueProperty(ref _enableUiSettingsGroup, value); }
        }


        /// <summary>
        /// Stored as a decimal with no rounding or lower bound here, so 0 or 2.5 is kept exactly as
        /// given.
        /// </summary>
        private decimal _everyNthImage;
        public decimal EveryNthImage
        {
            get { return _everyNthImage; }
            set { SetValueProperty(ref _everyNthImage, value); }
        }

        private bool _fastRender;
        public bool FastRender
        {
            get { return _fastRender; }
            set { SetValueProperty(ref _fastRender, value); }
        }








        private bool _useAdf;
        public bool UseAdf
        {
            get { return _useAdf; }
            set { SetValueProperty(ref _useAdf, value); }
        }

        private bool _useDuplex;
        public bool UseDuplex
        {
            get { return _useDuplex; }
            set { SetValueProperty(ref _useDuplex, value); }
        }


        /// <summary>
        /// Stored even while UseDuplex is false; the class does not tie the two flags together.
        /// </summary>
        private bool _flipRearPage;
        public bool FlipRearPage
        {
            get { return _flipRearPage; }
            set { SetValueProperty(ref _flipRearPage, value); }
        }






        private bool _useLandscape;
        public bool UseLandscape
        {
            get { return _useLandscape; }
            set { SetValueProperty(ref _useLandscape, value); }
        }


        /// <summary>
        /// Settable, but the constructor fills it with the five shared instances from
        /// ALL_COLOUR_OPTIONS in a fixed order: Black, GrayScale, Colour, AutoDetectColour,
        /// AutoDetectGrayscale. Replacing it with a shorter list does not change
        /// SelectedColourOption.
        /// </summary>
        private List<ScanColourValue> _colourOptions;
        public List<ScanColourValue> ColourOptions
        {
            get { return _colourOptions;  }
            set { SetProperty(ref _colourOptions, value);}
        }

        /// <summary>
        /// One wrapper per colour mode, keyed by the mode it carries, so each entry's Value equals
        /// its key; for example, the GrayScale key maps to Name Grayscale and Value GrayScale.
        /// Because the instances are static, every view model's ColourOptions holds these same
        /// objects rather than its own.
        /// </summary>
        public static readonly Dictionary<ScanColourModes, ScanColourValue> ALL_COLOUR_OPTIONS = 
            new Dictionary<ScanColourModes, ScanColourValue>
            {
                { ScanColourModes.Black, new ScanColourValue{ Name = "Black & White", Value = ScanColourModes.Black} },
                { ScanColourModes.GrayScale, new ScanColourValue{ Name = "Grayscale", Value = ScanColourModes.GrayScale} },
                { ScanColourModes.Colour, new ScanColourValue{ Name = "Colour (24 Bit)", Value = ScanColourModes.Colour} },
                { ScanColourModes.AutoDetectColour, new ScanColourValue{ Name = "Auto Colour", Value = ScanColourModes.AutoDetectColour} },
                { ScanColourModes.AutoDetectGrayscale, new ScanColourValue{ Name = "Auto Grayscale", Value = ScanColourModes.AutoDetectGrayscale} }
            };




        /// <summary>
        /// Stores the enum rather than the wrapper and starts at default(ScanColourModes); nothing
        /// here checks that it matches an entry in ColourOptions.
        /// </summary>
        private ScanColourModes _selectedColourOption;
        public ScanColourModes SelectedColourOption
        {
            get { return _selectedColourOption; }
            set { SetValueProperty(ref _selectedColourOption, value); }
        }





        /// <summary>
        /// Get-only, so only the constructor can assign it, which it does from
        /// ApplicationConstants.SUPPORTED_DPIS; SelectedResolutionOption below starts at 0 and is
        /// not checked against this list.
        /// </summary>
        public IReadOnlyList<int> ResolutionOptions { get; }

        private int _selectedResolutionOption;
        public int SelectedResolutionOption
        {
            get { return _selectedResolutionOption; }
            set { SetValueProperty(ref _selectedResolutionOption, value); }
        }


        /// <summary>
        /// Assigned once in the constructor; SelectedPaperSizeOption starts null and is not checked
        /// against it.
        /// </summary>
        public IReadOnlyList<string> PaperSizeOptions { get; }

        private string _selectedPaperSizeOption;
        public string SelectedPaperSizeOption
        {
            get { return _selectedPaperSizeOption; }
            set { SetProperty(ref _selectedPaperSizeOption, value); }
        }


        /// <summary>
        /// PaperDimensionsVisible and CustomPaperDimensionsVisible are set separately; neither is
        /// derived from SelectedPaperSizeOption here.
        /// </summary>
        private bool _paperDimensionsVisible;
        public bool PaperDimensionsVisible
        {
            get { return _paperDimensionsVisible; }
            set { SetValueProperty(ref _paperDimensionsVisible, value); }
        }


        /// <summary>
        /// The standard dimensions are decimal while the custom ones below are double, so copying a
        /// value between them needs an explicit cast between decimal and double.
        /// </summary>
        private decimal _paperHeight;
        public decimal PaperHeight
        {
            get { return _paperHeight; }
            set { SetValueProperty(ref _paperHeight, value); }
        }


        private decimal _paperWidth;
        public decimal PaperWidth
        {
            get { return _paperWidth; }
            set { SetValueProperty(ref _paperWidth, value); }
        }


        private bool _customPaperDimensionsVisible;
        public bool CustomPaperDimensionsVisible
        {
            get { return _customPaperDimensionsVisible; }
            set { SetValueProperty(ref _customPaperDimensionsVisible, value); }
        }


        private double _customPaperHeight;
        public double CustomPaperHeight
        {
            get { return _customPaperHeight; }
            set { SetValueProperty(ref _customPaperHeight, value); }
        }


        private double _customPaperWidth;
        public double CustomPaperWidth
        {
            get { return _customPaperWidth; }
            set { SetValueProperty(ref _customPaperWidth, value); }
        }



        /// <summary>
        /// Offsets are stored as given, negatives included.
        /// </summary>
        private double _customPaperXOffset;
        public double CustomPaperXOffset
        {
            get { return _customPaperXOffset; }
            set { SetValueProperty(ref _customPaperXOffset, value); }
        }


        private double _customPaperYOffset;
        public double CustomPaperYOffset
        {
            get { return _customPaperYOffset; }
            set { SetValueProperty(ref _customPaperYOffset, value); }
        }



        /// <summary>
        /// The constructor assigns a new empty list, so this starts non-null with no entries until
        /// the owner fills or replaces it; AllowsHalftone is set separately.
        /// </summary>
        private List<string> _halfToneOptions;
        public List<string> HalfToneOptions
        {
            get { return _halfToneOptions; }
            set { SetProperty(ref _halfToneOptions, value); }
        }

        private string _selectedHalfToneOption;
        public string SelectedHalfToneOption
        {
            get { return _selectedHalfToneOption; }
            set { SetProperty(ref _selectedHalfToneOption, value); }
        }


        private bool _allowsHalftone;
        public bool AllowsHalftone
        {
            get { return _allowsHalftone; }
            set { SetValueProperty(ref _allowsHalftone, value); }
        }

        /// <summary>
        /// Get-only and assigned once in the constructor, like ResolutionOptions and
        /// PaperSizeOptions; SelectedDropoutOption starts null.
        /// </summary>
        public IReadOnlyList<string> DropoutOptions { get; }

        private string _selectedDropoutOption;
        public string SelectedDropoutOption
        {
            get { return _selectedDropoutOption; }
            set { SetProperty(ref _selectedDropoutOption, value); }
        }

        private bool _allowsDropout;
        public bool AllowsDropout
        {
            get { return _allowsDropout; }
            set { SetValueProperty(ref _allowsDropout, value); }
        }


        /// <summary>
        /// Like Brightness and Contrast, an unbounded decimal stored beside its Allows flag;
        /// turning the flag off keeps the value.
        /// </summary>
        private decimal _threshold;
        public decimal Threshold
        {
            get { return _threshold; }
            set { SetValueProperty(ref _threshold, value); }
        }

        private bool _allowsThreshold;
        public bool AllowsThreshold
        {
            get { return _allowsThreshold; }
            set { SetValueProperty(ref _allowsThreshold, value); }
        }





        private decimal _brightness;
        public decimal Brightness
        {
            get { return _brightness; }
            set { SetValueProperty(ref _brightness, value); }
        }

        private bool _allowsBrightness;
        public bool AllowsBrightness
        {
            get { return _allowsBrightness; }
            set { SetValueProperty(ref _allowsBrightness, value); }
        }





        private decimal _contrast;
        public decimal Contrast
        {
            get { return _contrast; }
            set { SetValueProperty(ref _contrast, value); }
        }

        private bool _allowsContrast;
        public bool AllowsContrast
        {
            get { return _allowsContrast; }
            set { SetValueProperty(ref _allowsContrast, value); }
        }



        private bool _scanAhead;
        public bool ScanAhead
        {
            get { return _scanAhead; }
            set { SetValueProperty(ref _scanAhead, value); }
        }

        /// <summary>
        /// Four values from 1 to 4; the constructor assigns this same array to IsisSpeedOptions, so
        /// both refer to one array object.
        /// </summary>
        public static readonly int[] ALL_ISIS_SCANNER_SPEED_OPTIONS = { 1, 2, 3, 4 };

        public IReadOnlyList<int> IsisSpeedOptions { get; }

        /// <summary>
        /// Starts at 0, which is not one of the four listed speeds, until the owner sets it.
        /// </summary>
        private int _selectedIsisSpeed;
        public int SelectedIsisSpeed
        {
            get { return _selectedIsisSpeed; }
            set { SetValueProperty(ref _selectedIsisSpeed, value); }
        }

        private bool _allowsIsisSpeed;
        public bool AllowsIsisSpeed
        {
            get { return _allowsIsisSpeed; }
            set { SetValueProperty(ref _allowsIsisSpeed, value); }
        }






        /// <summary>
        /// Independent of Threshold; both can hold values at once.
        /// </summary>
        private bool _dynamicThreshold;
        public bool DynamicThreshold
        {
            get { return _dynamicThreshold; }
            set { SetValueProperty(ref _dynamicThreshold, value); }
        }

        private bool _allowsDynamicThreshold;
        public bool AllowsDynamicThreshold
        {
            get { return _allowsDynamicThreshold; }
            set { SetValueProperty(ref _allowsDynamicThreshold, value); }
        }



        private bool _jpegTransfer;
        public bool JpegTransfer
        {
            get { return _jpegTransfer; }
            set { SetValueProperty(ref _jpegTransfer, value); }
        }

        private bool _allowsJpegTransfer;
        public bool AllowsJpegTransfer
        {
            get { return _allowsJpegTransfer; }
            set { SetValueProperty(ref _allowsJpegTransfer, value); }
        }




        /// <summary>
        /// Accepts any int, 0 and negatives included; no range applies here, and it is stored
        /// whether or not JpegTransfer is on.
        /// </summary>
        private int _jpegQuality;
        public int JpegQuality
        {
            get { return _jpegQuality; }
            set { SetValueProperty(ref _jpegQuality, value); }
        }

        private bool _allowsJpegQuality;
        public bool AllowsJpegQuality
        {
            get { return _allowsJpegQuality; }
            set { SetValueProperty(ref _allowsJpegQuality, value); }
        }

        public IDelegateCommand AdvancedSettingsCommand { get; set; }


        /// <summary>
        /// Set independently of AdvancedSettingsSummary; the summary text is not rebuilt here when
        /// this flag changes.
        /// </summary>
        private bool _usingAdvancedSettings;
        public bool UsingAdvancedSettings
        {
            get { return _usingAdvancedSettings; }
            set { SetValueProperty(ref _usingAdvancedSettings, value); }
        }

        private string _advancedSettingsSummary;
        public string AdvancedSettingsSummary
        {
            get { return _advancedSettingsSummary; }
            set { SetProperty(ref _advancedSettingsSummary, value); }
        }


        /// <summary>
        /// Starts as mm from the constructor, but it is only a label string: changing it converts
        /// none of the stored paper dimensions.
        /// </summary>
        private string _paperSizeUnit;
        public string PaperSizeUnit
        {
            get { return _paperSizeUnit; }
            set { SetProperty(ref _paperSizeUnit, value); }
        }

        /// <summary>
        /// Fills the colour, dropout, halftone, speed, paper size and resolution lists.
        /// ColourOptions goes through its setter, while the get-only lists can only be assigned
        /// here, at construction.
        /// </summary>
        public JobEditorScanViewModel()
        {
            ColourOptions = new List<ScanColourValue>
            {
                ALL_COLOUR_OPTIONS[ScanColourModes.Black],
                ALL_COLOUR_OPTIONS[ScanColourModes.GrayScale],
                ALL_COLOUR_OPTIONS[ScanColourModes.Colour],
                ALL_COLOUR_OPTIONS[ScanColourModes.AutoDetectColour],
                ALL_COLOUR_OPTIONS[ScanColourModes.AutoDetectGrayscale]
            };
            DropoutOptions = ApplicationConstants.DROPOUT_OPTIONS;
            HalfToneOptions = new List<string>();
            IsisSpeedOptions = ALL_ISIS_SCANNER_SPEED_OPTIONS;
            PaperSizeOptions = ApplicationConstants.PAPER_SIZE_OPTIONS;
            ResolutionOptions = ApplicationConstants.SUPPORTED_DPIS;
            PaperSizeUnit = "mm";
            // Overrides the false default, so a new instance starts with restricted options shown.
            ShowRestrictedOptions = true;
        }
    }
}
