/*
 * Holds the image-enhancement tab's settings for the job editor as bindable properties. These
 * cover profile selection, border cropping and erasing, rotation, binarisation, deskew,
 * brightness, despeckle, blank-page deletion, splitting and page reordering. Four static arrays
 * pair each dropdown caption with its enum value, and the constructor points the instance's
 * read-only option lists at them. Selections are stored as raw enum values, while the profile,
 * resize and split commands are assigned by whoever builds the model. Nothing here links fields
 * together, so dependent flags such as AllowsRotateToFromPage must be set from outside.
 */
using System.Collections.Generic;
using System.Windows;
using PriraTor.Configuration.Models;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;

internal class JobEditorEnhancementViewModel : ObservableObject
{
    /// <summary>
    /// Holds ten caption/value entries in a fixed order; the list bound through RotationOptions
    /// sees them in this same sequence.
    /// </summary>
    public static readonly RotationValue[] ALL_ROTATION_OPTIONS =
    [
        new() { Name = "(None)", Value = RotationMethods.None },
        new() { Name = "Right 90", Value = RotationMethods.Right90 },
        new() { Name = "180", Value = RotationMethods.Rotate180 },
        new() { Name = "Left 90", Value = RotationMethods.Left90 },
        new() { Name = "Portrait Left", Value = RotationMethods.PortraitLeft },
        new() { Name = "Portrait Right", Value = RotationMethods.PortraitRight },
        new() { Name = "Landscape Left", Value = RotationMethods.LandscapeLeft },
        new() { Name = "Landscape Right", Value = RotationMethods.LandscapeRight },
        new() { Name = "Using OCR", Value = RotationMethods.UsingOcr },
        new() { Name = "Using BCR", Value = RotationMethods.UsingBcr }
    ];

    /// <summary>
    /// Holds four binarisation entries; SelectedBinariseOption holds the chosen Value, not the
    /// entry itself.
    /// </summary>
    public static readonly BinariseValue[] ALL_BINARISE_OPTIONS =
    [
        new() { Name = "(None)", Value = BinariseOption.None },
        new() { Name = "Auto", Value = BinariseOption.Auto },
        new() { Name = "Force Bitonal", Value = BinariseOption.ForceBitonal },
        new() { Name = "Force Grayscale", Value = BinariseOption.ForceGrayscale }
    ];

    /// <summary>
    /// Holds three deskew entries, starting with the "(None)" choice.
    /// </summary>
    public static readonly DeskewValue[] ALL_DESKEW_OPTIONS =
    [
        new() { Name = "(None)", Value = DeskewTypes.None },
        new() { Name = "Normal", Value = DeskewTypes.Normal },
        new() { Name = "Fax", Value = DeskewTypes.Fax }
    ];

    /// <summary>
    /// Holds four page reordering entries, exposed through ReorderingPageOptions.
    /// </summary>
    public static readonly PageOrderValue[] ALL_REORDERING_PAGE_OPTIONS =
    [
        new() { Name = "(none)", Value = PageOrderTypes.None },
        new() { Name = "Reverse pages", Value = PageOrderTypes.Reverse },
        new() { Name = "Booklet sort", Value = PageOrderTypes.Booklet },
        new() { Name = "Simple booklet (last page only)", Value = PageOrderTypes.SimpleBooklet }
    ];

    private bool _tabVisible;

    /// <summary>
    /// Assigns the static arrays by reference, so every instance exposes the same array objects.
    /// The option lists have no setter, so they are fixed once construction ends.
    /// </summary>
    public JobEditorEnhancementViewModel()
    {
        BinariseOptions = ALL_BINARISE_OPTIONS;
        DeskewOptions = ALL_DESKEW_OPTIONS;
        ReorderingPageOptions = ALL_REORDERING_PAGE_OPTIONS;
        RotationOptions = ALL_ROTATION_OPTIONS;
    }

    /// <summary>
    /// Plain flag with no logic here; it starts false until the owner sets it.
    /// </summary>
    public bool TabVisible
    {
        get { return _tabVisible; }
        set { SetValueProperty(ref _tabVisible, value); }
    }

    private IReadOnlyList<string> _enhancementProfiles = [];

    /// <summary>
    /// Notifies only when the whole list reference is replaced; the list's contents are not
    /// observed here, so new profiles must arrive as a new list.
    /// </summary>
    public IReadOnlyList<string> EnhancementProfiles
    {
        get { return _enhancementProfiles; }
        set { SetProperty(ref _enhancementProfiles, value); }
    }

    private string _selectedEnhancementProfile = string.Empty;

    /// <summary>
    /// Not checked against EnhancementProfiles, so any string, including one missing from the list,
    /// is stored as given.
    /// </summary>
    public string SelectedEnhancementProfile
    {
        get { return _selectedEnhancementProfile; }
        set { SetProperty(ref _selectedEnhancementProfile, value); }
    }

    /// <summary>
    /// These four commands have no initializer and are not set in this class, so each is null until
    /// assigned from outside.
    /// </summary>
    public IDelegateCommand NewCommand { get; set; }

    public IDelegateCommand CopyCommand { get; set; }

    public IDelegateCommand RenameCommand { get; set; }

    public IDelegateCommand DeleteCommand { get; set; }

    private bool _cropBorder;

    /// <summary>
    /// Stored independently of CropBorderPixels; turning this off leaves the pixel count unchanged.
    /// </summary>
    public bool CropBorder
    {
        get { return _cropBorder; }
        set { SetValueProperty(ref _cropBorder, value); }
    }

    private int _cropBorderPixels;

    /// <summary>
    /// No range is enforced here, so zero or negative values are stored as given.
    /// </summary>
    public int CropBorderPixels
    {
        get { return _cropBorderPixels; }
        set { SetValueProperty(ref _cropBorderPixels, value); }
    }

    public IReadOnlyList<RotationValue> RotationOptions { get; }

    private RotationMethods _selectedRotationOption;

    /// <summary>
    /// Stores the enum value rather than a RotationValue entry, so loading it from a job needs no
    /// lookup in RotationOptions.
    /// </summary>
    public RotationMethods SelectedRotationOption
    {
        get { return _selectedRotationOption; }
        set { SetValueProperty(ref _selectedRotationOption, value); }
    }

    private EnhancePagesRanges _rotationSubOption;

    /// <summary>
    /// Kept separately from the rotation choice; changing SelectedRotationOption does not reset it.
    /// </summary>
    public EnhancePagesRanges RotationSubOption
    {
        get { return _rotationSubOption; }
        set { SetValueProperty(ref _rotationSubOption, value); }
    }

    private bool _allowsRotationPageOptions;

    /// <summary>
    /// Not derived from SelectedRotationOption in this class; it must be updated by whoever changes
    /// the rotation choice.
    /// </summary>
    public bool AllowsRotationPageOptions
    {
        get { return _allowsRotationPageOptions; }
        set { SetValueProperty(ref _allowsRotationPageOptions, value); }
    }

    private int _rotateToFromPage;

    /// <summary>
    /// No range check here; a page number of zero or below is stored as given.
    /// </summary>
    public int RotateToFromPage
    {
        get { return _rotateToFromPage; }
        set { SetValueProperty(ref _rotateToFromPage, value); }
    }

    private bool _allowsRotateToFromPage;

    /// <summary>
    /// Like AllowsRotationPageOptions, this is a stored flag set from outside, not computed from
    /// other fields.
    /// </summary>
    public bool AllowsRotateToFromPage
    {
        get { return _allowsRotateToFromPage; }
        set { SetValueProperty(ref _allowsRotateToFromPage, value); }
    }

    private decimal _minimumBorderFill;

    /// <summary>
    /// Any decimal, including a negative one, is accepted; no bounds are applied here.
    /// </summary>
    public decimal MinimumBorderFill
    {
        get { return _minimumBorderFill; }
        set { SetValueProperty(ref _minimumBorderFill, value); }
    }

    private bool _useEnhancedDetection;

    /// <summary>
    /// Independent of AllowsUseEnhancedDetection here; the value is kept even when that flag is
    /// false.
    /// </summary>
    public bool UseEnhancedDetection
    {
        get { return _useEnhancedDetection; }
        set { SetValueProperty(ref _useEnhancedDetection, value); }
    }

    private bool _allowsUseEnhancedDetection;

    /// <summary>
    /// Stored flag set from outside; nothing here ties it to another setting.
    /// </summary>
    public bool AllowsUseEnhancedDetection
    {
        get { return _allowsUseEnhancedDetection; }
        set { SetValueProperty(ref _allowsUseEnhancedDetection, value); }
    }

    private bool _eraseBorder;

    public bool EraseBorder
    {
        // Stored independently of EraseBorderPixels, in the same way as CropBorder and
        // CropBorderPixels.
        get { return _eraseBorder; }
        set { SetValueProperty(ref _eraseBorder, value); }
    }

    private int _eraseBorderPixels;

    public int EraseBorderPixels
    {
        // No range is enforced here; zero or negative values are stored as given.
        get { return _eraseBorderPixels; }
        set { SetValueProperty(ref _eraseBorderPixels, value); }
    }
    /// <summary>
    /// Points at ALL_BINARISE_OPTIONS, which the constructor assigns.
    /// </summary>
    public IReadOnlyList<BinariseValue> BinariseOptions { get; }

    private BinariseOption _selectedBinariseOption;

    /// <summary>
    /// Holds the chosen BinariseOption value; BinariseThreshold is kept whatever is chosen here.
    /// </summary>
    public BinariseOption SelectedBinariseOption
    {
        get { return _selectedBinariseOption; }
        set { SetValueProperty(ref _selectedBinariseOption, value); }
    }

    private int _binariseThreshold;

    /// <summary>
    /// No range check here; the value is stored exactly as set.
    /// </summary>
    public int BinariseThreshold
    {
        get { return _binariseThreshold; }
        set { SetValueProperty(ref _binariseThreshold, value); }
    }

    /// <summary>
    /// Points at ALL_DESKEW_OPTIONS, which the constructor assigns.
    /// </summary>
    public IReadOnlyList<DeskewValue> DeskewOptions { get; }

    private DeskewTypes _selectedDeskewOption;

    public DeskewTypes SelectedDeskewOption
    {
        get { return _selectedDeskewOption; }
        set { SetValueProperty(ref _selectedDeskewOption, value); }
    }

    private int _brightnessAdjustment;

    /// <summary>
    /// Signed int with no bounds here, so both negative and positive adjustments are stored.
    /// </summary>
    public int BrightnessAdjustment
    {
        get { return _brightnessAdjustment; }
        set { SetValueProperty(ref _brightnessAdjustment, value); }
    }

    private bool _despeckle1x1;

    /// <summary>
    /// Independent of Despeckle3x3 here; both flags can be on at once.
    /// </summary>
    public bool Despeckle1x1
    {
        get { return _despeckle1x1; }
        set { SetValueProperty(ref _despeckle1x1, value); }
    }

    private bool _negateInvert;

    public bool NegateInvert
    {
        get { return _negateInvert; }
        set { SetValueProperty(ref _negateInvert, value); }
    }

    private bool _resizeImages;

    /// <summary>
    /// Changing this flag does not update ResizeStatus or run ResizeImagesCommand; those are
    /// handled from outside.
    /// </summary>
    public bool ResizeImages
    {
        get { return _resizeImages; }
        set { SetValueProperty(ref _resizeImages, value); }
    }

    private bool _despeckle3x3;

    public bool Despeckle3x3
    {
        get { return _despeckle3x3; }
        set { SetValueProperty(ref _despeckle3x3, value); }
    }

    private bool _mirror;

    public bool Mirror
    {
        get { return _mirror; }
        set { SetValueProperty(ref _mirror, value); }
    }

    /// <summary>
    /// Has no initializer and is not set in this class, so it is null until assigned from outside.
    /// </summary>
    public IDelegateCommand ResizeImagesCommand { get; set; }

    /// <summary>
    /// Starts as "No resizing" and changes only when ResizeStatus is set from outside.
    /// </summary>
    private string _resizeStatus = "No resizing";

    public string ResizeStatus
    {
        get { return _resizeStatus; }
        set { SetProperty(ref _resizeStatus, value); }
    }

    private bool _despeckleBwPagesOnly;

    /// <summary>
    /// Stored on its own; nothing here clears it when both despeckle flags are off.
    /// </summary>
    public bool DespeckleBwPagesOnly
    {
        get { return _despeckleBwPagesOnly; }
        set { SetValueProperty(ref _despeckleBwPagesOnly, value); }
    }

    private bool _removeExtraSeparators;

    public bool RemoveExtraSeparators
    {
        get { return _removeExtraSeparators; }
        set { SetValueProperty(ref _removeExtraSeparators, value); }
    }

    private bool _deleteBlankPages;

    /// <summary>
    /// Stored on its own; the percentage fields below are kept whether this is on or off.
    /// </summary>
    public bool DeleteBlankPages
    {
        get { return _deleteBlankPages; }
        set { SetValueProperty(ref _deleteBlankPages, value); }
    }

    private bool _alsoDeleteEmptyColouredPages;

    /// <summary>
    /// Not cleared when DeleteBlankPages is turned off; the two flags are stored independently.
    /// </summary>
    public bool AlsoDeleteEmptyColouredPages
    {
        get { return _alsoDeleteEmptyColouredPages; }
        set { SetValueProperty(ref _alsoDeleteEmptyColouredPages, value); }
    }

    private decimal _whitePercentage;

    /// <summary>
    /// This and the two area percentages below accept any decimal; no 0 to 100 bound is applied
    /// here.
    /// </summary>
    public decimal WhitePercentage
    {
        get { return _whitePercentage; }
        set { SetValueProperty(ref _whitePercentage, value); }
    }

    private decimal _verticalAreaPercentage;

    public decimal VerticalAreaPercentage
    {
        get { return _verticalAreaPercentage; }
        set { SetValueProperty(ref _verticalAreaPercentage, value); }
    }

    private decimal _horizontalAreaPercentage;

    public decimal HorizontalAreaPercentage
    {
        get { return _horizontalAreaPercentage; }
        set { SetValueProperty(ref _horizontalAreaPercentage, value); }
    }

    private bool _splitPages;

    /// <summary>
    /// Changing this flag does not run SplitSettingsCommand; the two are independent here.
    /// </summary>
    public bool SplitPages
    {
        get { return _splitPages; }
        set { SetValueProperty(ref _splitPages, value); }
    }

    /// <summary>
    /// Has no initializer and is not set in this class, so it is null until assigned from outside.
    /// </summary>
    public IDelegateCommand SplitSettingsCommand { get; set; }

    /// <summary>
    /// Points at ALL_REORDERING_PAGE_OPTIONS, which the constructor assigns.
    /// </summary>
    public IReadOnlyList<PageOrderValue> ReorderingPageOptions { get; }

    private PageOrderTypes _selectedReorderingPageOption;
    /// <summary>
    /// Stores the PageOrderTypes value itself, in the same way as the other Selected properties.
    /// </summary>
    public PageOrderTypes SelectedReorderingPageOption
    {
        get { return _selectedReorderingPageOption; }
        set { SetValueProperty(ref _selectedReorderingPageOption, value); }
    }
}
