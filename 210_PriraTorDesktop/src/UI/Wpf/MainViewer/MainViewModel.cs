/*
 * Holds the bindable state of the main viewer window: busy and startup flags, window and licence
 * text, the viewed page and its position, scanner and layout switches, permission flags and a
 * large set of command slots. Most properties keep a private backing field and route assignments
 * through the ObservableObject helpers, with SetValueProperty for value types and SetProperty for
 * reference types. Several setters keep a derived flag in step with another value, such as
 * BatchIsLoaded with PageCount, ImageToolIsSelected with CurrentImageTool and each kiosk flag with
 * its opposite. The command properties are plain slots that this class never fills or calls
 * itself.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using PriraTor.Configuration.Models;
using PriraTor.Connectors.Manifest.Connectivity;
using PriraTor.Core.Documents;
using PriraTor.Desktop.UI.Wpf.AnnotationTools;
using PriraTor.Desktop.UI.Wpf.Controls;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.MainViewer;

/// <summary>
/// View model for the main viewer. Its only logic lives in setters that keep derived flags
/// consistent, skip redundant updates or convert between page index and page number.
/// </summary>
internal class MainViewModel : ObservableObject
{
    /// <summary>
    /// Backing fields for the first group of properties. The string fields start as string.Empty,
    /// so a binding reads an empty string rather than null before anything is assigned.
    /// </summary>
    private bool _isBusy;
    private bool _appStarting;
    private bool _showSplashScreen;
    private string _copyright = string.Empty;
    private bool _enableConfigOverview;
    private string _licenseMessage = string.Empty;
    private string _majorAndMinorVersion = string.Empty;
    /// <summary>
    /// Starts at its type's default value until KfiPanelDock is set.
    /// </summary>
    private KfiPanelDock _kfiPanelDock;

    public bool IsBusy
    {
        get => _isBusy;
        // Value-type properties go through SetValueProperty and reference-type ones through
        // SetProperty; new properties here follow the same pairing.
        set => SetValueProperty(ref _isBusy, value);
    }

    public bool AppStarting
    {
        get => _appStarting;
        set => SetValueProperty(ref _appStarting, value);
    }

    public bool ShowSplashScreen
    {
        get => _showSplashScreen;
        set => SetValueProperty(ref _showSplashScreen, value);

    }

    public string Copyright
    {
        get => _copyright;
        set => SetProperty(ref _copyright, value);
    }

    public bool EnableConfigOverview
    {
        get => _enableConfigOverview;
        set => SetValueProperty(ref _enableConfigOverview, value);
    }

    public string LicenseMessage
    {
        get => _licenseMessage;
        set => SetProperty(ref _licenseMessage, value);
    }
    
    public string MajorAndMinorVersion
    {
        get => _majorAndMinorVersion;
        set => SetProperty(ref _majorAndMinorVersion, value);
    }

    /// <summary>
    /// Command slots are auto-properties. This class only stores them: nothing here creates,
    /// enables or executes a command, and a slot that is never assigned stays null.
    /// </summary>
    public IDelegateCommand LogOutUser { get; set; }

    /// <summary>
    /// Derived from the backing array, not stored. CopiedPages raises the change for this name,
    /// because nothing else updates it. It is false at start, since _copiedPages begins as an empty
    /// array.
    /// </summary>
    public bool HasCopiedPages => _copiedPages.Length != 0;

    public IDelegateCommand ExitApplication { get; set; }

    public IDelegateCommand AcquireNewBatch { get; set; }

    public IDelegateCommand AcquireNewBatchOrAppendPages { get; set; }

    public IDelegateCommand AppendPages { get; set; }

    public IDelegateCommand InsertPages { get; set; }

    public IDelegateCommand ReplacePages { get; set; }

    public IDelegateCommand OpenFile { get; set; }

    public IDelegateCommand SaveFileAs { get; set; }

    public IDelegateCommand ImportAdditionalDocument { get; set; }

    public IDelegateCommand RunJobs { get; set; }

    public IDelegateCommand RunUpload { get; set; }

    public IDelegateCommand RunRouting { get; set; }

    public IDelegateCommand KeepBatch { get; set; }

    public IDelegateCommand CloseBatch { get; set; }

    public IDelegateCommand Delete { get; set; }

    public IDelegateCommand Print { get; set; }

    public IDelegateCommand PrintBarcode { get; set; }

    public IDelegateCommand PrintSetup { get; set; }

    public IDelegateCommand RotateLeft90 { get; set; }

    public IDelegateCommand RotateRight90 { get; set; }

    public IDelegateCommand Rotate180 { get; set; }

    public IDelegateCommand RotateOther { get; set; }

    public IDelegateCommand RotateUsingOcr { get; set; }

    public IDelegateCommand Deskew { get; set; }

    public IDelegateCommand DespeckleFine { get; set; }

    public IDelegateCommand DespeckleRough { get; set; }

    public IDelegateCommand Negate { get; set; }

    public IDelegateCommand Mirror { get; set; }

    public IDelegateCommand CopyPageToClipboard { get; set; }

    public IDelegateCommand CopyDisplayAreaToClipboard { get; set; }

    public IDelegateCommand PasteImageFromClipboard { get; set; }

    public IDelegateCommand Undo { get; set; }

    public IDelegateCommand Redo { get; set; }

    public IDelegateCommand UndoAll { get; set; }

    public IDelegateCommand RedoAll { get; set; }

    public IDelegateCommand AnnotationTools { get; set; }

    public IDelegateCommand PreviousPage { get; set; }

    public IDelegateCommand NextPage { get; set; }

    public IDelegateCommand FirstPage { get; set; }

    public IDelegateCommand LastPage { get; set; }

    public IDelegateCommand ZoomIn { get; set; }

    public IDelegateCommand ZoomOut { get; set; }

    public IDelegateCommand ZoomBestFit { get; set; }

    public IDelegateCommand ZoomFitToWidth { get; set; }

    public IDelegateCommand DisplayNextImageCorner { get; set; }

    public IDelegateCommand ProfileDocument { get; set; }

    public IDelegateCommand EmailDocument { get; set; }

    public IDelegateCommand AdhocOcr { get; set; }

    public IDelegateCommand SelectImageTool { get; set; }

    public IDelegateCommand BinariseDocument { get; set; }

    public IDelegateCommand BinariseAuto { get; set; }

    public IDelegateCommand BinariseGrayscale { get; set; }

    public IDelegateCommand BinariseBitonal { get; set; }

    public IDelegateCommand AdjustBrightnessAndColourLevelOfPages { get; set; }

    public IDelegateCommand EraseBorder { get; set; }

    public IDelegateCommand CropBorder { get; set; }

    public IDelegateCommand ApplyEnhancements { get; set; }

    public IDelegateCommand DuplicatePage { get; set; }

    public IDelegateCommand DuplicatePages { get; set; }

    public IDelegateCommand CopyPages { get; set; }

    public IDelegateCommand PastePagesBefore { get; set; }

    public IDelegateCommand PastePagesAfter { get; set; }

    public IDelegateCommand RefreshImage { get; set; }

    public IDelegateCommand Resize { get; set; }

    public IDelegateCommand MovePages { get; set; }

    public IDelegateCommand ReversePages { get; set; }

    public IDelegateCommand DeletePages { get; set; }

    public IDelegateCommand DeleteViewedPageOrSelectedPages { get; set; }

    public IDelegateCommand DeleteDocument { get; set; }

    public IDelegateCommand DeleteRemainingPages { get; set; }

    public IDelegateCommand DeleteBlankPages { get; set; }

    public IDelegateCommand InsertSeparatorBefore { get; set; }

    public IDelegateCommand InsertSeparatorAfter { get; set; }

    public IDelegateCommand AppendSeparator { get; set; }

    public IDelegateCommand ReplaceSeparator { get; set; }

    public IDelegateCommand ToggleSeparatorState { get; set; }

    public IDelegateCommand SaveAsSeparator { get; set; }

    public IDelegateCommand InsertBarcodeSeparatorBefore { get; set; }

    public IDelegateCommand InsertBarcodeSeparatorAfter { get; set; }

    public IDelegateCommand AppendBarcodeSeparator { get; set; }

    public IDelegateCommand SaveAsBarcodeSeparator { get; set; }

    public IDelegateCommand SendPageTo2ndViewer { get; set; }

    public IDelegateCommand SetZoomPercentage25 { get; set; }

    public IDelegateCommand SetZoomPercentage50 { get; set; }

    public IDelegateCommand SetZoomPercentage66 { get; set; }

    public IDelegateCommand SetZoomPercentage100 { get; set; }

    public IDelegateCommand SetZoomPercentage200 { get; set; }

    public IDelegateCommand SetZoomPercentageOther { get; set; }

    public IDelegateCommand SetLastPageForFirstDocument { get; set; }

    public IDelegateCommand IncludeAllPages { get; set; }

    public IDelegateCommand ClearManualSeparators { get; set; }

    public IDelegateCommand DocumentProperties { get; set; }

    public IDelegateCommand CreateDebugImage { get; set; }

    public IDelegateCommand CreateKfiTemplateImage { get; set; }

    public IDelegateCommand ShowRegistraionPointInfo { get; set; }

    public IDelegateCommand ShowJobForm { get; set; }

    public IDelegateCommand ShowKfiForm { get; set; }

    public IDelegateCommand ShowUploadForm { get; set; }

    public IDelegateCommand ShowRoutingForm { get; set; }

    public IDelegateCommand ShowBatchManagerForm { get; set; }

    public IDelegateCommand ExportSettings { get; set; }

    public IDelegateCommand ImportSettings { get; set; }

    public IDelegateCommand ShowConfigManager { get; set; }

    public IDelegateCommand ShowWorkstationOptions { get; set; }

    public IDelegateCommand ShowAuditReports { get; set; }

    public IDelegateCommand EditKfiLookups { get; set; }

    public IDelegateCommand EditSpellingDictionaries { get; set; }

    public IDelegateCommand ShowLicensingForm { get; set; }

    public IDelegateCommand ShowAboutForm { get; set; }

    public IDelegateCommand LaunchAnotherApplication { get; set; }

    public IDelegateCommand LaunchLicenseAgreement { get; set; }

    public IDelegateCommand LaunchShortcutKeys { get; set; }

    public IDelegateCommand LaunchMainUserGuide { get; set; }

    public IDelegateCommand LaunchKfiUserGuide { get; set; }

    public IDelegateCommand LaunchUploadUserGuide { get; set; }

    public IDelegateCommand LaunchServerUserGuide { get; set; }

    public IDelegateCommand LaunchCustomisedUserGuide { get; set; }

    public IDelegateCommand LaunchLineItemsUserGuide { get; set; }

    public IDelegateCommand LaunchHowToArticles { get; set; }

    public IDelegateCommand LaunchDownloads { get; set; }

    public IDelegateCommand LaunchFAQs { get; set; }

    public IDelegateCommand LaunchRemoteAssistanceInfo { get; set; }

    public IDelegateCommand StartLogging { get; set; }

    public IDelegateCommand ExploreLogs { get; set; }

    public IDelegateCommand CreateSupportBundle { get; set; }

    public IDelegateCommand SetThumbnailPanelDock { get; set; }

    public IDelegateCommand AnnotationsChanged { get; set; }

    public IDelegateCommand ChangeStampText { get; set; }

    public IDelegateCommand ZoomRectangleSelected { get; set; }

    public IDelegateCommand BrandCurrentImage { get; set; }

    public IDelegateCommand ImageToolItemAdded { get; set; }

    /// <summary>
    /// Dock position of the KFI panel, stored separately from ThumbnailPanelDock and from the
    /// ShowKfiPanel visibility flag.
    /// </summary>
    public KfiPanelDock KfiPanelDock
    {
        get => _kfiPanelDock;
        set => SetValueProperty(ref _kfiPanelDock, value);
    }

    private ImageOverlayHandler _currentImageOverlayHandler;
    /// <summary>
    /// Reference type, so it goes through SetProperty. It is null until assigned.
    /// </summary>
    public ImageOverlayHandler CurrentImageOverlayHandler

    {
        get => _currentImageOverlayHandler;
        set => SetProperty(ref _currentImageOverlayHandler, value);
    }

    private bool _hasAnnotations;
    public bool HasAnnotations
    {
        get => _hasAnnotations;
        set => SetValueProperty(ref _hasAnnotations, value);
    }

    private bool _annotationToolbarEnabled;
    public bool AnnotationToolbarEnabled
    {
        get => _annotationToolbarEnabled;
        set => SetValueProperty(ref _annotationToolbarEnabled, value);
    }

    private bool _annotationToolbarVisible;
    public bool AnnotationToolbarVisible
    {
        get => _annotationToolbarVisible;
        set => SetValueProperty(ref _annotationToolbarVisible, value);
    }

    /// <summary>
    /// Currently selected image tool. ImageTools.None means no tool, and ImageToolIsSelected
    /// follows from that.
    /// </summary>
    private ImageTools _currentImageTool;
    public ImageTools CurrentImageTool
    {
        get => _currentImageTool;
        set
        {
            // Equal values return early, so neither CurrentImageTool nor ImageToolIsSelected is
            // re-raised when the tool does not change.
            if (value != _currentImageTool)
            {
                _currentImageTool = value;
                // Raised by hand because the setter assigns the field directly instead of using a
                // helper.
                NotifyPropertyChanged(nameof(CurrentImageTool));

                // Keeps the derived flag in step. For example, switching from None to any tool
                // sets it true, and switching back to None sets it false.
                ImageToolIsSelected = value != ImageTools.None;
            }
        }
    }

    private bool _imageToolIsSelected;
    public bool ImageToolIsSelected
    {
        get => _imageToolIsSelected;
        // Private so that the flag can only change through CurrentImageTool and cannot drift from
        // it.
        private set => SetValueProperty(ref _imageToolIsSelected, value);
    }

    private IAnnotationTool _currentAnnotationTool;
    public IAnnotationTool CurrentAnnotationTool
    {
        get => _currentAnnotationTool;
        set => SetProperty(ref _currentAnnotationTool, value);
    }

    private bool _showKfiPanel;
    public bool ShowKfiPanel
    {
        get => _showKfiPanel;
        set => SetValueProperty(ref _showKfiPanel, value);
    }

    private bool _userCanLogOut;
    public bool UserCanLogOut
    {
        get => _userCanLogOut;
        set => SetValueProperty(ref _userCanLogOut, value);
    }

    /// <summary>
    /// Page shown in the viewer. It is null until the first assignment.
    /// </summary>
    private ImageViewPage _viewedImage;

    public ImageViewPage ViewedImage
    {
        get => _viewedImage;

        set
        {
            // Treats the incoming page as the same page when page number, path and annotation
            // bytes all match. In that case the old instance is kept and nothing is raised, even
            // though value is a different object. Null AnnotationData counts as an empty sequence,
            // so null and a zero-length array compare equal. SequenceEqual compares the bytes one
            // by one.
            if (
                (_viewedImage != null)
                && (value != null)
                && _viewedImage.PageNumber == value.PageNumber
                && _viewedImage.Path == value.Path
                && (_viewedImage.AnnotationData ?? Enumerable.Empty<byte>()).SequenceEqual(value.AnnotationData ?? Enumerable.Empty<byte>()))
            {
                // Example: the current page is number 3 of a given path with no annotations, and a
                // new object for page 3 of the same path arrives with an empty annotation array.
                // It is ignored here.
                return;
            }
            
            // Reached when either side is null or any of the three parts differs. Assigning null
            // always gets here.
            SetProperty(ref _viewedImage, value);

        }
    }

    /// <summary>
    /// Replaces the viewed page without the duplicate check and without any notification. Later
    /// ViewedImage assignments compare against the page stored here, so an identical page set
    /// afterwards through ViewedImage is skipped.
    /// </summary>
    public void SetViewedImageWithoutNotification(ImageViewPage viewed_image)
    {
        _viewedImage = viewed_image;
    }

    /// <summary>
    /// Zero-based index of the viewed page. ViewedPageNumber exposes the same value one-based.
    /// </summary>
    private int _viewedPageIndex;
    public int ViewedPageIndex
    {
        get => _viewedPageIndex;
        set
        {
            // The guard limits the extra ViewedPageNumber notification to real changes.
            if (_viewedPageIndex != value)
            {
                SetValueProperty(ref _viewedPageIndex, value);

                // ViewedPageNumber has no field of its own, so its change has to be raised here
                // whenever the index moves.
                NotifyPropertyChanged(nameof(ViewedPageNumber));
            }
        }
    }

    public int ViewedPageNumber
    {
        // Example: index 0 reads as page 1. Neither direction checks the range against PageCount.
        get => _viewedPageIndex + 1;
        // Setting page 5 stores index 4. Setting 0 would store index -1, because nothing clamps
        // the value.
        set => ViewedPageIndex = value - 1;
    }

    /// <summary>
    /// SolleVik and ActualSolleVik have separate fields, and neither setter touches the other.
    /// </summary>
    private SolleVik _solleVik;

    public SolleVik SolleVik
    {
        get => _solleVik;
        set => SetValueProperty(ref _solleVik, value);
    }

    private SolleVik _actualSolleVik;
    public SolleVik ActualSolleVik
    {
        get => _actualSolleVik;
        set => SetValueProperty(ref _actualSolleVik, value);
    }

    private ScrollTarget _scrollTarget;
    public ScrollTarget ScrollTarget
    {
        get => _scrollTarget;
        set => SetValueProperty(ref _scrollTarget, value);
    }

    /// <summary>
    /// System.Drawing.Rectangle, a struct, so it goes through SetValueProperty.
    /// </summary>
    private Rectangle _imageDisplayRectangle;
    public Rectangle ImageDisplayRectangle
    {
        get => _imageDisplayRectangle;
        set => SetValueProperty(ref _imageDisplayRectangle, value);
    }

    private int _pageCount;
    public int PageCount
    {
        get => _pageCount;
        // Runs both steps on every assignment, including an unchanged count.
        set
        {
            SetValueProperty(ref _pageCount, value);

            // Derives the loaded flag from the count. For example, 0 gives false and 12 gives
            // true; a negative count also gives false.
            BatchIsLoaded = _pageCount > 0;
        }
    }

    /// <summary>
    /// Page navigation starts visible. It is the only navigation-related flag here whose default is
    /// true.
    /// </summary>
    private bool _pageNavigationVisible = true;
    public bool PageNavigationVisible
    {
        get => _pageNavigationVisible;
        set => SetValueProperty(ref _pageNavigationVisible, value);
    }

    private string _batchSourceText = string.Empty;
    public string BatchSourceText
    {
        get => _batchSourceText;
        set => SetProperty(ref _batchSourceText, value);
    }

    private bool _batchIsLoaded;
    public bool BatchIsLoaded
    {
        get => _batchIsLoaded;
        // Private, so the flag only changes through PageCount.
        private set => SetValueProperty(ref _batchIsLoaded, value);
    }

    private bool _licenseIsValid;
    public bool LicenseIsValid
    {
        get => _licenseIsValid;
        set => SetValueProperty(ref _licenseIsValid, value);
    }

    /// <summary>
    /// Null until assigned. HasConnectorUserGuides treats null the same as an empty collection.
    /// </summary>
    private ObservableCollection<UserGuide> _connectorUserGuides;

    public ObservableCollection<UserGuide> ConnectorUserGuides
    {
        get => _connectorUserGuides;

        set
        {
            // Replacing the whole collection is what refreshes HasConnectorUserGuides. Adding
            // items to the current collection does not run this setter, so it does not change the
            // flag.
            SetProperty(ref _connectorUserGuides, value);

            // Example: null gives 0, so false; a collection with two guides gives true.
            HasConnectorUserGuides = (_connectorUserGuides?.Count ?? 0) > 0;
        }
    }
    
    private bool _hasConnectorUserGuides;
    public bool HasConnectorUserGuides
    {
        get => _hasConnectorUserGuides;
        // Public, unlike the other derived flags, so it can also be set independently of
        // ConnectorUserGuides.
        set => SetValueProperty(ref _hasConnectorUserGuides, value);
    }

    private bool _canUndo;
    public bool CanUndo
    {
        get => _canUndo;
        set => SetValueProperty(ref _canUndo, value);
    }

    private bool _canRedo;
    public bool CanRedo
    {
        get => _canRedo;
        set => SetValueProperty(ref _canRedo, value);
    }

    private bool _canShowJobButtons;
    public bool CanShowJobButtons
    {
        get => _canShowJobButtons;
        set => SetValueProperty(ref _canShowJobButtons, value);
    }

    private ThumbnailPanelDock _thumbnailPanelDock;
    public ThumbnailPanelDock ThumbnailPanelDock
    {
        get => _thumbnailPanelDock;
        set => SetValueProperty(ref _thumbnailPanelDock, value);
    }

    /// <summary>
    /// Starts as an empty array, so HasCopiedPages can read Length before any copy. Assigning null
    /// would make that read throw.
    /// </summary>
    DocumentPage[] _copiedPages = Array.Empty<DocumentPage>();
    public DocumentPage[] CopiedPages
    {
        get => _copiedPages;
        // Stores the array as passed and does not check whether it changed.
        set
        {
            _copiedPages = value;
            // Only HasCopiedPages is raised here; no notification for the CopiedPages name itself
            // is raised by this setter.
            NotifyPropertyChanged(nameof(HasCopiedPages));
        }
    }

    private string _windowText = string.Empty;
    /// <summary>
    /// Starts as string.Empty, like the other text properties.
    /// </summary>
    public string WindowText {
        get => _windowText;
        set => SetProperty(ref _windowText, value);
    }

    private bool _isScanning;
    public bool IsScanning
    {
        get => _isScanning;
        set => SetValueProperty(ref _isScanning, value);
    }


    private bool _scannerSelected;
    public bool ScannerSelected
    {
        get => _scannerSelected;
        set => SetValueProperty(ref _scannerSelected, value);
    }

    private string _scannerName = String.Empty;
    public string ScannerName
    {
        get => _scannerName;
        set => SetProperty(ref _scannerName, value);
    }

    /// <summary>
    /// A reference type, stored through SetProperty, and null until assigned.
    /// </summary>
    private ScanViewerLayout _scanViewerLayout;

    public ScanViewerLayout ScanViewerLayout
    {
        get => _scanViewerLayout;
        set => SetProperty(ref _scanViewerLayout, value);
    }

    /// <summary>
    /// Null until assigned. Replacing the collection is what goes through SetProperty.
    /// </summary>
    private ObservableCollection<ScanViewPageModel> _scannedPagesForQA;

    public ObservableCollection<ScanViewPageModel> ScannedPagesForQA
    {
        get => _scannedPagesForQA;
        set => SetProperty(ref _scannedPagesForQA , value);
    }

    private bool _hasRegoPointWarning;
    public bool HasRegoPointWarning
    {
        get => _hasRegoPointWarning;
        private set => SetValueProperty(ref _hasRegoPointWarning, value);
    }

    private RegoPointWarningViewModel _regoPointWarning;

    public RegoPointWarningViewModel RegoPointWarning
    {
        get => _regoPointWarning;
        // Setting a warning view model also decides whether a warning is present.
        set
        {
            SetProperty(ref _regoPointWarning, value);

            // Non-null means a warning is present and null clears it. HasRegoPointWarning has a
            // private setter, so this is the only way it changes.
            HasRegoPointWarning = value != null;
        }
    }

    private bool _kfiEnabled;

    public bool KfiEnabled
    {
        get => _kfiEnabled;
        set => SetValueProperty(ref _kfiEnabled , value);
    }

    private bool _uploadEnabled;

    public bool UploadEnabled
    {
        get => _uploadEnabled;
        set => SetValueProperty(ref _uploadEnabled , value);
    }

    private bool _routingEnabled;

    public bool RoutingEnabled
    {
        get => _routingEnabled;
        set => SetValueProperty(ref _routingEnabled , value);
    }

    /// <summary>
    /// Starts true to match _useKioskLayout starting false, so the pair is consistent before any
    /// assignment.
    /// </summary>
    private bool _useRegularLayout = true;

    public bool UseRegularLayout
    {
        get => _useRegularLayout;
        // Private, so only UseKioskLayout changes it.
        private set => SetValueProperty(ref _useRegularLayout, value);
    }

    private bool _useKioskLayout;

    public bool UseKioskLayout
    {
        get => _useKioskLayout;
        set
        {
            SetValueProperty(ref _useKioskLayout , value);

           // Keeps the two layout flags as opposites: setting kiosk true makes regular false, and
           // the reverse.
           UseRegularLayout = !_useKioskLayout;
        }
    }

    /// <summary>
    /// Starts true to match _isEmbeddedKiosk starting false.
    /// </summary>
    private bool _notEmbeddedKiosk = true;

    public bool NotEmbeddedKiosk
    {
        get => _notEmbeddedKiosk;
        private set => SetValueProperty(ref _notEmbeddedKiosk, value);
    }

    private bool _isEmbeddedKiosk;

    public bool IsEmbeddedKiosk
    {
        get => _isEmbeddedKiosk;
        set
        {
            SetValueProperty(ref _isEmbeddedKiosk , value);

            // Keeps NotEmbeddedKiosk as the negation of IsEmbeddedKiosk. Its private setter leaves
            // this line as the only writer.
            NotEmbeddedKiosk = !_isEmbeddedKiosk;
        }
    }

    private bool _menusVisible;
    public bool MenusVisible
    {
        get => _menusVisible;
        set => SetValueProperty(ref _menusVisible, value);
    }

    /// <summary>
    /// The Allow flags are independent: no setter derives one from another, and each starts false.
    /// </summary>
    private bool _allowJobCommands;
    public bool AllowJobCommands
    {
        get => _allowJobCommands;
        set => SetValueProperty(ref _allowJobCommands, value);
    }

    private bool _allowNonJobCommands;
    public bool AllowNonJobCommands
    {
        get => _allowNonJobCommands;
        set => SetValueProperty(ref _allowNonJobCommands, value);
    }

    private bool _allowInsertingSeparators;
    public bool AllowInsertingSeparators
    {
        get => _allowInsertingSeparators;
        set => SetValueProperty(ref _allowInsertingSeparators, value);
    }

    private bool _allowSeparatorCommands;
    public bool AllowSeparatorCommands
    {
        get => _allowSeparatorCommands;
        set => SetValueProperty(ref _allowSeparatorCommands, value);
    }


    private bool _allowInsertingBarcodeSeparators;
    public bool AllowInsertingBarcodeSeparators
    {
        get => _allowInsertingBarcodeSeparators;
        set => SetValueProperty(ref _allowInsertingBarcodeSeparators, value);
    }


    /// <summary>
    /// Null until assigned, and stored through SetProperty because it is a view model reference.
    /// </summary>
    private ImportFolderStatusViewModel _importFolderStatus;
    public ImportFolderStatusViewModel ImportFolderStatus
    {
        get => _importFolderStatus;
        set => SetProperty(ref _importFolderStatus, value);
    }
}
