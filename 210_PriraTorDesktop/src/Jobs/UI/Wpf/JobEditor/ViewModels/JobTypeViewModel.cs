/*
 * Holds the bindable state for the job-type part of the job editor. That state covers which
 * import, commit and scan actions are enabled, the document action and page-range fields, which
 * button should take focus, and the commands bound to them. The value properties follow one
 * pattern: a backing field written through SetValueProperty with the property name, or through
 * SetProperty for the two strings. The only coupling between properties is that setting
 * ShowJobDetails also sets ShowScanSummary to its opposite. Everything else, including the
 * commands, is set from outside this class.
 */
using PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.Presenters;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Coordinates;
using PriraTor.Core.Documents.Pages;
using PriraTor.Core.Jobs;
using PriraTor.Core.Jobs.Env;
using PriraTor.Core.Settings;
using PriraTor.Core.Resources;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Core.Batches;
using PriraTor.Core.Scanning;
using PriraTor.Desktop.Jobs.UI.Wpf.Models;


namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels{
    internal class JobTypeViewModel : JobEditorBaseViewModel
    {
        /// <summary>
        /// Starts true while _showScanSummary starts false, so the pair is already complementary
        /// before ShowJobDetails is first set.
        /// </summary>
        private bool _showJobDetails = true;
        private bool _showScanSummary;
        private bool _hideJobDetailsByDefault;
        /// <summary>
        /// The private setter is written only by the ShowJobDetails setter, which keeps it the
        /// inverse of ShowJobDetails.
        /// </summary>
        public bool ShowScanSummary
        {
            get { return _showScanSummary; }
            private set { SetValueProperty(ref _showScanSummary, value, nameof(ShowScanSummary)); }
        }

        public bool ShowJobDetails
        {
            get { return _showJobDetails; }
            set {
                SetValueProperty(ref _showJobDetails, value, nameof(ShowJobDetails));
                // Runs after the field is stored, so it uses the new value; for example, setting
                // ShowJobDetails to false makes ShowScanSummary true.
                ShowScanSummary = !_showJobDetails;
            }
        }

        /// <summary>
        /// Only stored and exposed; nothing in this class reads it to change ShowJobDetails.
        /// </summary>
        public bool HideJobDetailsByDefault
        {
            get { return _hideJobDetailsByDefault; }
            set { SetValueProperty(ref _hideJobDetailsByDefault, value, nameof(HideJobDetailsByDefault)); }
        }


        private string _name;
        /// <summary>
        /// The string properties, Name and ReplacePageCount, go through SetProperty without an
        /// explicit property name, unlike the value-type properties.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        public bool _fileImportEnabled;
        /// <summary>
        /// FileImportCommand is a separate property, so this flag and the command are not linked in
        /// this class.
        /// </summary>
        public bool FileImportEnabled
        {
            get { return _fileImportEnabled; }
            set { SetValueProperty(ref _fileImportEnabled, value, nameof(FileImportEnabled)); }
        }

        public bool _folderImportEnabled;
        public bool FolderImportEnabled
        {
            get { return _folderImportEnabled; }
            set { SetValueProperty(ref _folderImportEnabled, value, nameof(FolderImportEnabled)); }
        }

        public bool _commitEnabled;
        public bool CommitEnabled
        {
            get { return _commitEnabled; }
            set { SetValueProperty(ref _commitEnabled, value, nameof(CommitEnabled)); }
        }

        public bool _scanEnabled;
        public bool ScanEnabled
        {
            get { return _scanEnabled; }
            set { SetValueProperty(ref _scanEnabled, value, nameof(ScanEnabled)); }
        }

        private DocumentActions _documentAction;
        /// <summary>
        /// The Append, Insert and ReplacePagesActionEnabled flags below are separate properties and
        /// are not checked against this value here.
        /// </summary>
        public DocumentActions DocumentAction
        {
            get { return _documentAction; }
            set { SetValueProperty(ref _documentAction, value, nameof(DocumentAction)); }
        }

        private bool _batchIsLoaded;

        public bool BatchIsLoaded
        {
            get { return _batchIsLoaded; }
            set { SetValueProperty(ref _batchIsLoaded, value, nameof(BatchIsLoaded)); }
        }

        private bool _appendPagesActionEnabled;
        public bool AppendPagesActionEnabled
        {
            get { return _appendPagesActionEnabled; }
            set { SetValueProperty(ref _appendPagesActionEnabled, value, nameof(AppendPagesActionEnabled)); }
        }

        private bool _insertPagesActionEnabled;
        public bool InsertPagesActionEnabled
        {
            get { return _insertPagesActionEnabled; }
            set { SetValueProperty(ref _insertPagesActionEnabled, value, nameof(InsertPagesActionEnabled)); }
        }

        private bool _replacePagesActionEnabled;
        public bool ReplacePagesActionEnabled
        {
            get { return _replacePagesActionEnabled; }
            set { SetValueProperty(ref _replacePagesActionEnabled, value, nameof(ReplacePagesActionEnabled)); }
        }

        private int _pagesToScan;
        /// <summary>
        /// Stored as given; this class does not check it against zero or negative values.
        /// </summary>
        public int PagesToScan
        {
            get { return _pagesToScan; }
            set { SetValueProperty(ref _pagesToScan, value, nameof(PagesToScan)); }
        }

        private int _startingPage;
        /// <summary>
        /// The setter stores the value unchanged. It is not clamped to StartingPageMaximum, and
        /// changing the maximum does not adjust it.
        /// </summary>
        public int StartingPage
        {
            get { return _startingPage; }
            set { SetValueProperty(ref _startingPage, value, nameof(StartingPage)); }
        }

        private int _startingPageMaximum;
        public int StartingPageMaximum
        {
            get { return _startingPageMaximum; }
            set { SetValueProperty(ref _startingPageMaximum, value, nameof(StartingPageMaximum)); }
        }

        private bool _startingPageVisible;
        public bool StartingPageVisible
        {
            get { return _startingPageVisible; }
            set { SetValueProperty(ref _startingPageVisible, value, nameof(StartingPageVisible)); }
        }

        private int _replaceToPage;
        /// <summary>
        /// Like StartingPage, this is not clamped to ReplaceToPageMaximum, and the visibility flag
        /// below is set independently.
        /// </summary>
        public int ReplaceToPage
        {
            get { return _replaceToPage; }
            set { SetValueProperty(ref _replaceToPage, value, nameof(ReplaceToPage)); }
        }

        private int _replaceToPageMaximum;
        public int ReplaceToPageMaximum
        {
            get { return _replaceToPageMaximum; }
            set { SetValueProperty(ref _replaceToPageMaximum, value, nameof(ReplaceToPageMaximum)); }
        }

        private bool _replaceToPageVisible;
        public bool ReplaceToPageVisible
        {
            get { return _replaceToPageVisible; }
            set { SetValueProperty(ref _replaceToPageVisible, value, nameof(ReplaceToPageVisible)); }
        }

        private string _replacePageCount;
        /// <summary>
        /// Held as text rather than a number, so it carries whatever string the caller supplies.
        /// </summary>
        public string ReplacePageCount
        {
            get { return _replacePageCount; }
            set { SetProperty(ref _replacePageCount, value); }
        }

        public bool _focusOnScanButton;
        /// <summary>
        /// The three focus flags are independent, so nothing here stops more than one of them from
        /// being true at once.
        /// </summary>
        public bool FocusOnScanButton
        {
            get { return _focusOnScanButton; }
            set { SetValueProperty(ref _focusOnScanButton, value, nameof(FocusOnScanButton));}
        }

        public bool _focusOnFileImportButton;
        public bool FocusOnFileImportButton
        {
            get { return _focusOnFileImportButton; }
            set { SetValueProperty(ref _focusOnFileImportButton, value, nameof(FocusOnFileImportButton)); }
        }

        public bool _focusOnFolderImportButton;
        public bool FocusOnFolderImportButton
        {
            get { return _focusOnFolderImportButton; }
            set { SetValueProperty(ref _focusOnFolderImportButton, value, nameof(FocusOnFolderImportButton)); }
        }

        /// <summary>
        /// The commands are auto-properties with public setters, and nothing in this class assigns
        /// them, so each stays null until set from outside.
        /// </summary>
        public IDelegateCommand EditNotesCommand { get; set; }
        public IDelegateCommand FileImportCommand { get; set; }
        public IDelegateCommand FolderImportCommand { get; set; }
        public IDelegateCommand CommitCommand { get; set; }
        public IDelegateCommand LoadCommand { get; set; }
        public IDelegateCommand ReloadCommand { get; set; }
        public IDelegateCommand ScanCommand { get; set; }

    }
}
