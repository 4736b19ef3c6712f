/*
 * Backs the job editor's image enhancement settings, each a bindable property whose setter
 * notifies through ObservableObject. Choice lists come from four static arrays that pair display
 * text with enum values; the constructor points the instance lists at those arrays, while the
 * selections are stored as bare enums. Commands, the profile list and the Allows flags are filled
 * in from outside. Nothing here links one property to another, so the owner keeps any dependent
 * state in step.
 */
using System.Collections.Generic;
using PriraTor.Configuration.Models;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels;

/// <summary>
/// Each of these four subclasses closes the generic wrapper over one enum, giving the option arrays
/// below a concrete element type; they add no members.
/// </summary>
internal class RotationValue : JobEditorEnumWrapper<RotationMethods>
{
}

internal class BinariseValue : JobEditorEnumWrapper<BinariseOption>
{
}

internal class PageOrderValue : JobEditorEnumWrapper<PageOrderTypes>
{
}

internal class DeskewValue : JobEditorEnumWrapper<DeskewTypes>
{
}

internal class JobEditorEnhancementViewModel : ObservableObject
{
    /// <summary>
    /// Order here is the display order of any list bound to RotationOptions, and the first entry is
    /// the None choice. The list is not built from the enum, so offering a new RotationMethods
    /// value in the editor means adding an entry here.
    /// </summary>
    public static readonly RotationValue[] ALL_ROTATION_OPTIONS =
    {
        new()
        {
            Name = "(None)",
            Value = RotationMethods.None
        },
        new()
        {
            Name = "Right 90",
            Value = RotationMethods.Right90
        },
        new()
        {
            Name = "180",
            Value = RotationMethods.Right180
        },
        new()
        {
            Name = "Left 90",
            Value = RotationMethods.Left90
        },
        new()
        {
            Name = "Portrait Left",
            Value = RotationMethods.PortraitLeft
        },
        new()
        {
            Name = "Portrait Right",
            Value = RotationMethods.PortraitRight
        },
        new()
        {
            Name = "Landscape Left",
            Value = RotationMethods.LandscapeLeft
        },
        new()
        {
            Name = "Landscape Right",
            Value = RotationMethods.LandscapeRight
        },
        new()
        {
            Name = "Using OCR",
            Value = RotationMethods.UsingOCR
        },
        new()
        {
            Name = "Using BCR",
            Value = RotationMethods.UsingBarcodeReader
        }
    };

    /// <summary>
    /// Shared by every instance through BinariseOptions; Name is the text shown, while Value is the
    /// enum form that SelectedBinariseOption holds.
    /// </summary>
    public static readonly BinariseValue[] ALL_BINARISE_OPTIONS =
    {
        new()
        {
            Name = "(None)",
            Value = BinariseOption.None
        },
        new()
        {
            Name = "Auto",
            Value = BinariseOption.Auto
        },
        new()
        {
            Name = "Force Bitonal",
            Value = BinariseOption.ForceBitonal
        },
        new()
        {
            Name = "Force Grayscale",
            Value = BinariseOption.ForceGrayscale
        }
    };

    /// <summary>
    /// Only these three deskew choices are offered; a DeskewTypes value missing from this array has
    /// no list entry to show as selected.
    /// </summary>
    public static readonly DeskewValue[] ALL_DESKEW_OPTIONS =
    {
        new()
        {
            Name = "(None)",
            Value = DeskewTypes.None
        },
        new()
        {
            Name = "Normal",
            Value = DeskewTypes.Normal
        },
        new()
        {
            Name = "Fax",
            Value = DeskewTypes.Fax
        }
    };

    /// <summary>
    /// To relabel an option, change its Name and leave Value alone, so the enum value it selects
    /// stays the same.
    /// </summary>
    public static readonly PageOrderValue[] ALL_REORDERING_PAGE_OPTIONS =
    {
        new()
        {
            Name = "(none)",
            Value = PageOrderTypes.None
        },
        new()
        {
            Name = "Reverse pages",
            Value = PageOrderTypes.ReversePages
        },
        new()
        {
            Name = "Booklet sort",
            Value = PageOrderTypes.BookletSort
        },
        new()
        {
            Name = "Simple booklet (last page only)",
            Value = PageOrderTypes.SimpleBookletSortMergeLastPageOnly
        }
    };

    /// <summary>
    /// The lists are assigned once here and have no setters, so every instance exposes the same
    /// static arrays and cannot swap them later.
    /// </summary>
    public JobEditorEnhancementViewModel()
    {
        BinariseOptions = ALL_BINARISE_OPTIONS;
        DeskewOptions = ALL_DESKEW_OPTIONS;
        ReorderingPageOptions = ALL_REORDERING_PAGE_OPTIONS;
        RotationOptions = ALL_ROTATION_OPTIONS;
    }

    private bool _tabVisible;

    public bool TabVisible
    {
        get => _tabVisible;
        set => SetValueProperty(ref _tabVisible, value);
    }

    private IReadOnlyList<string> _enhancementProfiles;

    /// <summary>
    /// Replaced as a whole by the owner; edits made inside an already assigned list bypass this
    /// setter and raise no notification from it.
    /// </summary>
    public IReadOnlyList<string> EnhancementProfiles
    {
        get => _enhancementProfiles;
        set => SetProperty(ref _enhancementProfiles, value);
    }

    private string _selectedEnhancementProfile;

    /// <summary>
    /// Not checked against EnhancementProfiles; any string, including null, is stored.
    /// </summary>
    public string SelectedEnhancementProfile
    {
        get => _selectedEnhancementProfile;
        set => SetProperty(ref _selectedEnhancementProfile, value);
    }

    /// <summary>
    /// Settable so the owner can attach handlers after construction; each stays null until
    /// assigned.
    /// </summary>
    public IDelegateCommand NewCommand { get; set; }
    public IDelegateCommand CopyCommand { get; set; }
    public IDelegateCommand RenameCommand { get; set; }
    public IDelegateCommand DeleteCommand { get; set; }

    /// <summary>
    /// Plain flag; this class does not act on it.
    /// </summary>
    private bool _updateViewerDuringEnhancements;

    public bool UpdateViewerDuringEnhancements
    {
        get => _updateViewerDuringEnhancements;
        set => SetValueProperty(ref _updateViewerDuringEnhancements, value);
    }

    private bool _cropBorder;

    public bool CropBorder
    {
        get => _cropBorder;
        set => SetValueProperty(ref _cropBorder, value);
    }

    /// <summary>
    /// Pixel counts, thresholds and adjustments are stored as given, with no range or sign check
    /// here, so any limits come from the view or the owner.
    /// </summary>
    private int _cropBorderPixels;

    public int CropBorderPixels
    {
        get => _cropBorderPixels;
        set => SetValueProperty(ref _cropBorderPixels, value);
    }

    public IReadOnlyList<RotationValue> RotationOptions { get; }

    private RotationMethods _selectedRotationOption;

    /// <summary>
    /// Holds the bare enum rather than a RotationValue, so a list item matches the selection by its
    /// Value, not by reference.
    /// </summary>
    public RotationMethods SelectedRotationOption
    {
        get => _selectedRotationOption;
        set => SetValueProperty(ref _selectedRotationOption, value);
    }

    private EnhancePagesRanges _rotationSubOption;

    public EnhancePagesRanges RotationSubOption
    {
        get => _rotationSubOption;
        set => SetValueProperty(ref _rotationSubOption, value);
    }

    /// <summary>
    /// Like the other Allows flags, this is not derived from the selected option in this class;
    /// whoever changes SelectedRotationOption updates it.
    /// </summary>
    private bool _allowsRotationPageOptions;

    public bool AllowsRotationPageOptions
    {
        get => _allowsRotationPageOptions;
        set => SetValueProperty(ref _allowsRotationPageOptions, value);
    }

    private int _rotateToFromPage;

    public int RotateToFromPage
    {
        get => _rotateToFromPage;
        set => SetValueProperty(ref _rotateToFromPage, value);
    }

    private bool _allowsRotateToFromPage;

    public bool AllowsRotateToFromPage
    {
        get => _allowsRotateToFromPage;
        set => SetValueProperty(ref _allowsRotateToFromPage, value);
    }

    /// <summary>
    /// Decimal, unlike the int pixel fields, so fractional amounts are kept.
    /// </summary>
    private decimal _minimumBorderFill;

    public decimal MinimumBorderFill
    {
        get => _minimumBorderFill;
        set => SetValueProperty(ref _minimumBorderFill, value);
    }

    private bool _useEnhancedDetection;

    public bool UseEnhancedDetection
    {
        get => _useEnhancedDetection;
        set => SetValueProperty(ref _useEnhancedDetection, value);
    }

    private bool _allowsUseEnhancedDetection;

    public bool AllowsUseEnhancedDetection
    {
        get => _allowsUseEnhancedDetection;
        set => SetValueProperty(ref _allowsUseEnhancedDetection, value);
    }

    private bool _eraseBorder;

    public bool EraseBorder
    {
        get => _eraseBorder;
        set => SetValueProperty(ref _eraseBorder, value);
    }

    private int _eraseBorderPixels;

    public int EraseBorderPixels
    {
        get => _eraseBorderPixels;
        set => SetValueProperty(ref _eraseBorderPixels, value);
    }

    public IReadOnlyList<BinariseValue> BinariseOptions { get; }

    private BinariseOption _selectedBinariseOption;

    public BinariseOption SelectedBinariseOption
    {
        get => _selectedBinariseOption;
        set => SetValueProperty(ref _selectedBinariseOption, value);
    }

    private int _binariseThreshold;

    public int BinariseThreshold
    {
        get => _binariseThreshold;
        set => SetValueProperty(ref _binariseThreshold, value);
    }

    public IReadOnlyList<DeskewValue> DeskewOptions { get; }

    private DeskewTypes _selectedDeskewOption;

    public DeskewTypes SelectedDeskewOption
    {
        get => _selectedDeskewOption;
        set => SetValueProperty(ref _selectedDeskewOption, value);
    }

    private int _brightnessAdjustment;

    public int BrightnessAdjustment
    {
        get => _brightnessAdjustment;
        set => SetValueProperty(ref _brightnessAdjustment, value);
    }

    private bool _despeckle1x1;

    public bool Despeckle1x1
    {
        get => _despeckle1x1;
        set => SetValueProperty(ref _despeckle1x1, value);
    }

    private bool _negateInvert;

    public bool NegateInvert
    {
        get => _negateInvert;
        set => SetValueProperty(ref _negateInvert, value);
    }

    private bool _resizeImages;

    public bool ResizeImages
    {
        get => _resizeImages;
        set => SetValueProperty(ref _resizeImages, value);
    }

    private bool _despeckle3x3;

    public bool Despeckle3x3
    {
        get => _despeckle3x3;
        set => SetValueProperty(ref _despeckle3x3, value);
    }

    private bool _mirror;

    public bool Mirror
    {
        get => _mirror;
        set => SetValueProperty(ref _mirror, value);
    }

    public IDelegateCommand ResizeImagesCommand { get; set; }

    /// <summary>
    /// Starts as the fixed text below and keeps it until the owner assigns another.
    /// </summary>
    private string _resizeStatus = "No resizing";

    public string ResizeStatus
    {
        get => _resizeStatus;
        set => SetProperty(ref _resizeStatus, value);
    }

    private bool _despeckleBwPagesOnly;

    public bool DespeckleBwPagesOnly
    {
        get => _despeckleBwPagesOnly;
        set => SetValueProperty(ref _despeckleBwPagesOnly, value);
    }

    private bool _removeExtraSeparators;

    public bool RemoveExtraSeparators
    {
        get => _removeExtraSeparators;
        set => SetValueProperty(ref _removeExtraSeparators, value);
    }

    private bool _deleteBlankPages;

    public bool DeleteBlankPages
    {
        get => _deleteBlankPages;
        set => SetValueProperty(ref _deleteBlankPages, value);
    }

    /// <summary>
    /// Stored independently of DeleteBlankPages; this class does not clear it when blank-page
    /// deletion is switched off.
    /// </summary>
    private bool _alsoDeleteEmptyColouredPages;

    public bool AlsoDeleteEmptyColouredPages
    {
        get => _alsoDeleteEmptyColouredPages;
        set => SetValueProperty(ref _alsoDeleteEmptyColouredPages, value);
    }

    /// <summary>
    /// The three percentages are plain decimals; nothing here keeps them between 0 and 100 or ties
    /// them to DeleteBlankPages.
    /// </summary>
    private decimal _whitePercentage;

    public decimal WhitePercentage
    {
        get => _whitePercentage;
        set => SetValueProperty(ref _whitePercentage, value);
    }

    private decimal _verticalAreaPercentage;

    public decimal VerticalAreaPercentage
    {
        get => _verticalAreaPercentage;
        set => SetValueProperty(ref _verticalAreaPercentage, value);
    }

    private decimal _horizontalAreaPercentage;

    public decimal HorizontalAreaPercentage
    {
        get => _horizontalAreaPercentage;
        set => SetValueProperty(ref _horizontalAreaPercentage, value);
    }

    private bool _splitPages;

    public bool SplitPages
    {
        get => _splitPages;
        set => SetValueProperty(ref _splitPages, value);
    }

    /// <summary>
    /// Like ResizeImagesCommand, set from outside; SplitPages only records the flag and does not
    /// run this command.
    /// </summary>
    public IDelegateCommand SplitSettingsCommand { get; set; }

    public IReadOnlyList<PageOrderValue> ReorderingPageOptions { get; }

    private PageOrderTypes _selectedReorderingPageOption;

    /// <summary>
    /// Holds the enum value of the chosen ReorderingPageOptions entry; until assigned it is the
    /// enum's default value.
    /// </summary>
    public PageOrderTypes SelectedReorderingPageOption
    {
        get => _selectedReorderingPageOption;
        set => SetValueProperty(ref _selectedReorderingPageOption, value);
    }
}
