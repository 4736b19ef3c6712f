/*
 * Holds the bindable state for the job-type part of the job editor. It covers the job name, which
 * import, commit and scan actions are enabled, the chosen DocumentAction and which page actions
 * are allowed, page numbers with their maximums and visibility, flags for which button should take
 * focus, and the commands the editor runs. Setters route through the base class, strings via
 * SetProperty and value types via SetValueProperty. ShowJobDetails and ShowScanSummary are the
 * only linked pair and are kept opposite; every other property is independent. The commands start
 * as null! placeholders and have to be assigned by whoever builds the view model.
 */
using System.Windows;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Configuration;
using PriraTor.Desktop.Kernel.UI.Wpf.ProcessingSteps.ProcessingStepSelection;
using PriraTor.Desktop.UI.Validation;
using PriraTor.UI.Wpf.Framework;
using NodaTime;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;

internal class JobTypeViewModel : JobEditorBaseViewModel
{
    private string _name = string.Empty;
    /// <summary>
    /// Starts true while _showScanSummary starts false, so the pair is opposite before any setter
    /// runs.
    /// </summary>
    private bool _showJobDetails = true;
    private bool _showScanSummary;
    private bool _hideJobDetailsByDefault;

    public bool ShowScanSummary
    {
        get => _showScanSummary;
        // Private, so only the ShowJobDetails setter changes it, which keeps the two opposite.
        private set => SetValueProperty(ref _showScanSummary, value);
    }

    public bool ShowJobDetails
    {
        get => _showJobDetails;
        set
        {
            // The field is updated first and ShowScanSummary is then set from it, so setting
            // ShowJobDetails to false makes ShowScanSummary true, and setting it true makes it
            // false.
            SetValueProperty(ref _showJobDetails, value);
            ShowScanSummary = !_showJobDetails;
        }
    }

    /// <summary>
    /// Not tied to ShowJobDetails in this class; setting it changes no other property.
    /// </summary>
    public bool HideJobDetailsByDefault
    {
        get => _hideJobDetailsByDefault;
        set => SetValueProperty(ref _hideJobDetailsByDefault, value);
    }

    public string Name
    {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    public bool _fileImportEnabled;

    public bool FileImportEnabled
    {
        get => _fileImportEnabled;
        set => SetValueProperty(ref _fileImportEnabled, value);
    }

    public bool _folderImportEnabled;

    public bool FolderImportEnabled
    {
        get => _folderImportEnabled;
        set => SetValueProperty(ref _folderImportEnabled, value);
    }

    public bool _commitEnabled;

    public bool CommitEnabled
    {
        get => _commitEnabled;
        set => SetValueProperty(ref _commitEnabled, value);
    }

    public bool _scanEnabled;

    public bool ScanEnabled
    {
        get => _scanEnabled;
        set => SetValueProperty(ref _scanEnabled, value);
    }

    private DocumentActions _documentAction;

    /// <summary>
    /// None of the page-action flags below is derived from this value; each is set separately.
    /// </summary>
    public DocumentActions DocumentAction
    {
        get => _documentAction;
        set => SetValueProperty(ref _documentAction, value);
    }

    private bool _batchIsLoaded;

    public bool BatchIsLoaded
    {
        get => _batchIsLoaded;
        set => SetValueProperty(ref _batchIsLoaded, value);
    }

    private bool _appendPagesActionEnabled;

    public bool AppendPagesActionEnabled
    {
        get => _appendPagesActionEnabled;
        set => SetValueProperty(ref _appendPagesActionEnabled, value);
    }

    private bool _insertPagesActionEnabled;

    public bool InsertPagesActionEnabled
    {
        get => _insertPagesActionEnabled;
        set => SetValueProperty(ref _insertPagesActionEnabled, value);
    }

    private bool _replacePagesActionEnabled;

    public bool ReplacePagesActionEnabled
    {
        get => _replacePagesActionEnabled;
        set => SetValueProperty(ref _replacePagesActionEnabled, value);
    }

    private int _pagesToScan;

    public int PagesToScan
    {
        get => _pagesToScan;
        set => SetValueProperty(ref _pagesToScan, value);
    }

    /// <summary>
    /// StartingPage is not checked against StartingPageMaximum here, so keeping it in range falls
    /// to whoever sets both.
    /// </summary>
    private int _startingPage;

    public int StartingPage
    {
        get => _startingPage;
        set => SetValueProperty(ref _startingPage, value);
    }

    private int _startingPageMaximum;

    public int StartingPageMaximum
    {
        get => _startingPageMaximum;
        set => SetValueProperty(ref _startingPageMaximum, value);
    }

    private bool _startingPageVisible;

    public bool StartingPageVisible
    {
        get => _startingPageVisible;
        set => SetValueProperty(ref _startingPageVisible, value);
    }

    /// <summary>
    /// ReplaceToPage is likewise not limited to ReplaceToPageMaximum in this class.
    /// </summary>
    private int _replaceToPage;

    public int ReplaceToPage
    {
        get => _replaceToPage;
        set => SetValueProperty(ref _replaceToPage, value);
    }

    private int _replaceToPageMaximum;

    public int ReplaceToPageMaximum
    {
        get => _replaceToPageMaximum;
        set => SetValueProperty(ref _replaceToPageMaximum, value);
    }

    private bool _replaceToPageVisible;

    public bool ReplaceToPageVisible
    {
        get => _replaceToPageVisible;
        set => SetValueProperty(ref _replaceToPageVisible, value);
    }

    /// <summary>
    /// Held as a string, unlike the page numbers, so it goes through SetProperty rather than
    /// SetValueProperty.
    /// </summary>
    private string _replacePageCount = string.Empty;

    public string ReplacePageCount
    {
        get => _replacePageCount;
        set => SetProperty(ref _replacePageCount, value);
    }

    public bool _focusOnScanButton;

    /// <summary>
    /// Setting one focus flag does not clear the other two; nothing here keeps them exclusive.
    /// </summary>
    public bool FocusOnScanButton
    {
        get => _focusOnScanButton;
        set => SetValueProperty(ref _focusOnScanButton, value);
    }

    public bool _focusOnFileImportButton;

    public bool FocusOnFileImportButton
    {
        get => _focusOnFileImportButton;
        set => SetValueProperty(ref _focusOnFileImportButton, value);
    }

    public bool _focusOnFolderImportButton;

    public bool FocusOnFolderImportButton
    {
        get => _focusOnFolderImportButton;
        set => SetValueProperty(ref _focusOnFolderImportButton, value);
    }

    /// <summary>
    /// Set to null! so the property can be non-nullable without a real command; reading it before
    /// it is assigned yields null.
    /// </summary>
    public IDelegateCommand EditNotesCommand { get; set; } = null!;

    public IDelegateCommand FileImportCommand { get; set; } = null!;

    public IDelegateCommand FolderImportCommand { get; set; } = null!;

    public IDelegateCommand CommitCommand { get; set; } = null!;

    public IDelegateCommand LoadCommand { get; set; } = null!;

    public IDelegateCommand ReloadCommand { get; set; } = null!;

    public IDelegateCommand ScanCommand { get; set; } = null!;

}
