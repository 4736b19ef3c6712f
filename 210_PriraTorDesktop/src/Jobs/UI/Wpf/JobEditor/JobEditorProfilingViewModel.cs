/*
 * Holds the profiling-tab settings of the job editor as bindable properties on an
 * ObservableObject, and does nothing beyond storing them. Each property reads a private field and
 * writes it through a base-class helper: SetValueProperty for the bool, enum, decimal and int
 * values, and SetProperty for the list and string values. No setter validates, clamps or updates
 * another property, so ranges and pairings are left to the caller. The four command properties are
 * plain auto-properties filled in from outside.
 */
using System.Collections.Generic;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;

class JobEditorProfilingViewModel : ObservableObject
{
    #region Fields

    private bool _tabVisible;
    private bool _useBatchProfiling;
    private BatchDocumentDetectionMethods _batchDocumentDetectionMethod;
    private decimal _whitePercentage;
    private decimal _searchPercentage;
    private int _fixedPageCount;
    private bool _promptForPageCount;
    private bool _barcode1Configured;
    private bool _barcode2Configured;
    private bool _batchConfigured;

    private bool _startProfilingOnScanning;
    private bool _allowsStartProfilingOnScanning;
    private bool _startProfilingOnImportingFiles;
    private bool _allowsStartProfilingOnImportingFiles;
    private bool _startProfilingOnImportingFolders;
    private bool _allowsStartProfilingOnImportingFolders;

    private bool _useAutoProfiling;
    private bool _suppressProfileMessages;
    private bool _combineBatchIntoOneOutputFile;
    private bool _operatorMustQABeforeProfiling;
    private bool _enableAnnotationToolsDuringProfiling;

    private bool _showThisJobInKFIRouteList;
    private bool _updateAuditDatabase;

    private bool _returnToOperatorActionForm;

    private bool _disableDeleting;
    private bool _disablePrinting;
    private bool _disableSaving;

    private bool _runAuditReport;
    /// <summary>
    /// The reference-typed fields start as empty collections or empty strings, so a view that reads
    /// them before any assignment gets empty values rather than null. The setters below still
    /// accept a later null.
    /// </summary>
    private List<string> _auditReports = [];
    private string _selectedAuditReport = string.Empty;

    /// <summary>
    /// Typed as IReadOnlyList, unlike AuditReports, so code holding this property cannot add or
    /// remove entries through it. A new list has to be assigned through the setter instead.
    /// </summary>
    private IReadOnlyList<string> _viewerEnhancementProfiles = [];
    private string _selectedViewerEnhancementProfile = string.Empty;

    private bool _isEvaluation;

    #endregion @ Fields

    #region Constructors

    /// <summary>
    /// The constructor sets nothing. The bool, enum and numeric fields start at false, the enum's
    /// zero value and 0, and the command properties stay null until assigned.
    /// </summary>
    public JobEditorProfilingViewModel()
    {
    }

    #endregion @ Constructors

    #region Properties

    public bool TabVisible
    {
        get => _tabVisible;
        set => SetValueProperty(ref _tabVisible, value);
    }

    public bool UseBatchProfiling
    {
        get => _useBatchProfiling;
        set => SetValueProperty(ref _useBatchProfiling, value);
    }

    public BatchDocumentDetectionMethods BatchDocumentDetectionMethod
    {
        get => _batchDocumentDetectionMethod;
        set => SetValueProperty(ref _batchDocumentDetectionMethod, value);
    }

    /// <summary>
    /// Stored as a decimal with no bounds check. Nothing here keeps it within 0 to 100 or relates
    /// it to SearchPercentage.
    /// </summary>
    public decimal WhitePercentage
    {
        get => _whitePercentage;
        set => SetValueProperty(ref _whitePercentage, value);
    }

    public decimal SearchPercentage
    {
        get => _searchPercentage;
        set => SetValueProperty(ref _searchPercentage, value);
    }

    /// <summary>
    /// No lower bound is enforced, so zero or negative counts are stored as given.
    /// PromptForPageCount is a separate flag and does not change this value.
    /// </summary>
    public int FixedPageCount
    {
        get => _fixedPageCount;
        set => SetValueProperty(ref _fixedPageCount, value);
    }

    public bool PromptForPageCount
    {
        get => _promptForPageCount;
        set => SetValueProperty(ref _promptForPageCount, value);
    }

    /// <summary>
    /// Each barcode or batch command sits beside a Configured flag, but the two are independent
    /// here. Setting one never updates the other.
    /// </summary>
    public IDelegateCommand Barcode1Command { get; set; }
    public bool Barcode1Configured
    {
        get => _barcode1Configured;
        set => SetValueProperty(ref _barcode1Configured, value);
    }

    public IDelegateCommand Barcode2Command { get; set; }
    public bool Barcode2Configured
    {
        get => _barcode2Configured;
        set => SetValueProperty(ref _barcode2Configured, value);
    }

    public IDelegateCommand BatchCommand { get; set; }
    public bool BatchConfigured
    {
        get => _batchConfigured;
        set => SetValueProperty(ref _batchConfigured, value);
    }

    public bool StartProfilingOnScanning
    {
        get => _startProfilingOnScanning;
        set => SetValueProperty(ref _startProfilingOnScanning, value);
    }

    /// <summary>
    /// Stored separately from StartProfilingOnScanning. Neither setter reads the other, so the
    /// start flag can be true while this one is false unless the caller keeps them in step.
    /// </summary>
    public bool AllowsStartProfilingOnScanning
    {
        get => _allowsStartProfilingOnScanning;
        set => SetValueProperty(ref _allowsStartProfilingOnScanning, value);
    }

    public bool StartProfilingOnImportingFiles
    {
        get => _startProfilingOnImportingFiles;
        set => SetValueProperty(ref _startProfilingOnImportingFiles, value);
    }

    /// <summary>
    /// This has the same independent pairing as the scanning flags, here for importing files.
    /// </summary>
    public bool AllowsStartProfilingOnImportingFiles
    {
        get => _allowsStartProfilingOnImportingFiles;
        set => SetValueProperty(ref _allowsStartProfilingOnImportingFiles, value);
    }

    public bool StartProfilingOnImportingFolders
    {
        get => _startProfilingOnImportingFolders;
        set => SetValueProperty(ref _startProfilingOnImportingFolders, value);
    }

    public bool AllowsStartProfilingOnImportingFolders
    {
        get => _allowsStartProfilingOnImportingFolders;
        set => SetValueProperty(ref _allowsStartProfilingOnImportingFolders, value);
    }

    public bool UseAutoProfiling
    {
        get => _useAutoProfiling;
        set => SetValueProperty(ref _useAutoProfiling, value);
    }

    public bool SuppressProfileMessages
    {
        get => _suppressProfileMessages;
        set => SetValueProperty(ref _suppressProfileMessages, value);
    }

    public bool CombineBatchIntoOneOutputFile
    {
        get => _combineBatchIntoOneOutputFile;
        set => SetValueProperty(ref _combineBatchIntoOneOutputFile, value);
    }

    public bool OperatorMustQABeforeProfiling
    {
        get => _operatorMustQABeforeProfiling;
        set => SetValueProperty(ref _operatorMustQABeforeProfiling, value);
    }

    public bool EnableAnnotationToolsDuringProfiling
    {
        get => _enableAnnotationToolsDuringProfiling;
        set => SetValueProperty(ref _enableAnnotationToolsDuringProfiling, value);
    }

    public bool ShowThisJobInKFIRouteList
    {
        get => _showThisJobInKFIRouteList;
        set => SetValueProperty(ref _showThisJobInKFIRouteList, value);
    }

    public bool UpdateAuditDatabase
    {
        get => _updateAuditDatabase;
        set => SetValueProperty(ref _updateAuditDatabase, value);
    }

    public bool ReturnToOperatorActionForm
    {
        get => _returnToOperatorActionForm;
        set => SetValueProperty(ref _returnToOperatorActionForm, value);
    }

    public bool DisableDeleting
    {
        get => _disableDeleting;
        set => SetValueProperty(ref _disableDeleting, value);
    }

    public bool DisablePrinting
    {
        get => _disablePrinting;
        set => SetValueProperty(ref _disablePrinting, value);
    }

    public bool DisableSaving
    {
        get => _disableSaving;
        set => SetValueProperty(ref _disableSaving, value);
    }

    public bool RunAuditReport
    {
        get => _runAuditReport;
        set => SetValueProperty(ref _runAuditReport, value);
    }

    /// <summary>
    /// Assigning a new list goes through SetProperty. Adding to or removing from the current list
    /// bypasses this setter and changes no property.
    /// </summary>
    public List<string> AuditReports
    {
        get => _auditReports;
        set => SetProperty(ref _auditReports, value);
    }

    /// <summary>
    /// Nothing ties the selection to the entries of AuditReports. It may hold a name the list does
    /// not contain, or stay empty.
    /// </summary>
    public string SelectedAuditReport
    {
        get => _selectedAuditReport;
        set => SetProperty(ref _selectedAuditReport, value);
    }

    public IReadOnlyList<string> ViewerEnhancementProfiles
    {
        get => _viewerEnhancementProfiles;
        set => SetProperty(ref _viewerEnhancementProfiles, value);
    }

    /// <summary>
    /// Like SelectedAuditReport, this is not checked against ViewerEnhancementProfiles.
    /// </summary>
    public string SelectedViewerEnhancementProfile
    {
        get => _selectedViewerEnhancementProfile;
        set => SetProperty(ref _selectedViewerEnhancementProfile, value);
    }

    /// <summary>
    /// It is only stored here, and no other member of this class reads it.
    /// </summary>
    public bool IsEvaluation
    {
        get => _isEvaluation;
        set => SetValueProperty(ref _isEvaluation, value);
    }

    #endregion @ Properties

    #region Commands

    /// <summary>
    /// Like the barcode and batch commands, this stays null until something outside assigns it.
    /// </summary>
    public IDelegateCommand EditCommand { get; set; }

    #endregion @ Commands
}
