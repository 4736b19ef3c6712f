/*
 * Holds a job's profiling settings as bindable properties with no logic of its own. Each setting
 * is a private backing field whose setter goes through the ObservableObject base: SetValueProperty
 * for bools, enums and numbers, and SetProperty for lists and strings. Many settings come in
 * pairs, an option beside an Allows flag or a command beside a Configured flag, but the class
 * never links the two halves, so the code that fills and reads this view model must keep them
 * consistent. Commands are plain settable properties that stay null until assigned from outside.
 */
using System.Collections.Generic;
using PriraTor.Core.Common;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels
{
    /// <summary>
    /// Derives from ObservableObject directly, whereas the scan tab view model derives from
    /// JobEditorBaseViewModel.
    /// </summary>
    internal class JobEditorProfilingViewModel : ObservableObject
    {
        /// <summary>
        /// Nothing in this class sets it, so the tab flag is false until the owner assigns it.
        /// </summary>
        private bool _tabVisible;
        public bool TabVisible
        {
            get { return _tabVisible; }
            set { SetValueProperty(ref _tabVisible, value); }
        }

        private bool _useBatchProfiling;
        public bool UseBatchProfiling
        {
            get { return _useBatchProfiling; }
            set { SetValueProperty(ref _useBatchProfiling, value); }
        }


        /// <summary>
        /// Kept independently of UseBatchProfiling, so a chosen detection method stays stored while
        /// batch profiling is switched off and is still there when it is switched back on.
        /// </summary>
        private BatchDocumentDetectionMethods _batchDocumentDetectionMethod;
        public BatchDocumentDetectionMethods BatchDocumentDetectionMethod
        {
            get { return _batchDocumentDetectionMethod; }
            set { SetValueProperty(ref _batchDocumentDetectionMethod, value); }
        }

        /// <summary>
        /// Accepts any decimal, negatives and values over 100 included; this class applies no range
        /// to either percentage.
        /// </summary>
        private decimal _whitePercentage;
        public decimal WhitePercentage
        {
            get { return _whitePercentage; }
            set { SetValueProperty(ref _whitePercentage, value); }
        }

        private decimal _searchPercentage;
        public decimal SearchPercentage
        {
            get { return _searchPercentage; }
            set { SetValueProperty(ref _searchPercentage, value); }
        }

        /// <summary>
        /// Accepts any int, including 0 or a negative count; PromptForPageCount is a separate flag,
        /// so both can be set at once.
        /// </summary>
        private int _fixedPageCount;
        public int FixedPageCount
        {
            get { return _fixedPageCount; }
            set { SetValueProperty(ref _fixedPageCount, value); }
        }

        private bool _promptForPageCount;
        public bool PromptForPageCount
        {
            get { return _promptForPageCount; }
            set { SetValueProperty(ref _promptForPageCount, value); }
        }


        /// <summary>
        /// Running this command does not update Barcode1Configured within this class; the owner has
        /// to set the flag itself.
        /// </summary>
        public IDelegateCommand Barcode1Command { get; set; }

        private bool _barcode1Configured;
        public bool Barcode1Configured
        {
            get { return _barcode1Configured; }
            set { SetValueProperty(ref _barcode1Configured, value); }
        }




        public IDelegateCommand Barcode2Command { get; set; }


        private bool _barcode2Configured;
        public bool Barcode2Configured
        {
            get { return _barcode2Configured; }
            set { SetValueProperty(ref _barcode2Configured, value); }
        }

        /// <summary>
        /// Same arrangement as the barcode commands: BatchConfigured beside it is a separate flag
        /// this class never updates.
        /// </summary>
        public IDelegateCommand BatchCommand { get; set; }

        private bool _batchConfigured;
        public bool BatchConfigured
        {
            get { return _batchConfigured; }
            set { SetValueProperty(ref _batchConfigured, value); }
        }


        /// <summary>
        /// The Allows flag below does not clamp this option: StartProfilingOnScanning can be true
        /// while AllowsStartProfilingOnScanning is false, so a reader must check both; the
        /// importing-files and importing-folders pairs work the same way.
        /// </summary>
        private bool _startProfilingOnScanning;
        public bool StartProfilingOnScanning
        {
            get { return _startProfilingOnScanning; }
            set { SetValueProperty(ref _startProfilingOnScanning, value); }
        }

        private bool _allowsStartProfilingOnScanning;
        public bool AllowsStartProfilingOnScanning
        {
            get { return _allowsStartProfilingOnScanning; }
            set { SetValueProperty(ref _allowsStartProfilingOnScanning, value); }
        }


        private bool _startProfilingOnImportingFiles;
        public bool StartProfilingOnImportingFiles
        {
            get { return _startProfilingOnImportingFiles; }
            set { SetValueProperty(ref _startProfilingOnImportingFiles, value); }
        }

        private bool _allowsStartProfilingOnImportingFiles;
        public bool AllowsStartProfilingOnImportingFiles
        {
            get { return _allowsStartProfilingOnImportingFiles; }
            set { SetValueProperty(ref _allowsStartProfilingOnImportingFiles, value); }
        }


        private bool _startProfilingOnImportingFolders;
        public bool StartProfilingOnImportingFolders
        {
            get { return _startProfilingOnImportingFolders; }
            set { SetValueProperty(ref _startProfilingOnImportingFolders, value); }
        }

        private bool _allowsStartProfilingOnImportingFolders;
        public bool AllowsStartProfilingOnImportingFolders
        {
            get { return _allowsStartProfilingOnImportingFolders; }
            set { SetValueProperty(ref _allowsStartProfilingOnImportingFolders, value); }
        }


        private bool _useAutoProfiling;
        public bool UseAutoProfiling
        {
            get { return _useAutoProfiling; }
            set { SetValueProperty(ref _useAutoProfiling, value); }
        }

        private bool _suppressProfileMessages;
        public bool SuppressProfileMessages
        {
            get { return _suppressProfileMessages; }
            set { SetValueProperty(ref _suppressProfileMessages, value); }
        }

        private bool _combineBatchIntoOneOutputFile;
        public bool CombineBatchIntoOneOutputFile
        {
            get { return _combineBatchIntoOneOutputFile; }
            set { SetValueProperty(ref _combineBatchIntoOneOutputFile, value); }
        }

        private bool _operatorMustQABeforeProfiling;
        public bool OperatorMustQABeforeProfiling
        {
            get { return _operatorMustQABeforeProfiling; }
            set { SetValueProperty(ref _operatorMustQABeforeProfiling, value); }
        }

        private bool _enableAnnotationToolsDuringProfiling;
        public bool EnableAnnotationToolsDuringProfiling
        {
            get { return _enableAnnotationToolsDuringProfiling; }
            set { SetValueProperty(ref _enableAnnotationToolsDuringProfiling, value); }
        }

        private bool _showThisJobInKFIRouteList;
        public bool ShowThisJobInKFIRouteList
        {
            get { return _showThisJobInKFIRouteList; }
            set { SetValueProperty(ref _showThisJobInKFIRouteList, value); }
        }

        private bool _updateAuditDatabase;
        public bool UpdateAuditDatabase
        {
            get { return _updateAuditDatabase; }
            set { SetValueProperty(ref _updateAuditDatabase, value); }
        }

        private bool _returnToOperatorActionForm;
        public bool ReturnToOperatorActionForm
        {
            get { return _returnToOperatorActionForm; }
            set { SetValueProperty(ref _returnToOperatorActionForm, value); }
        }


        /// <summary>
        /// Three independent flags; setting one leaves the other two unchanged.
        /// </summary>
        private bool _disableDeleting;
        public bool DisableDeleting
        {
            get { return _disableDeleting; }
            set { SetValueProperty(ref _disableDeleting, value); }
        }

        private bool _disablePrinting;
        public bool DisablePrinting
        {
            get { return _disablePrinting; }
            set { SetValueProperty(ref _disablePrinting, value); }
        }

        private bool _disableSaving;
        public bool DisableSaving
        {
            get { return _disableSaving; }
            set { SetValueProperty(ref _disableSaving, value); }
        }



        /// <summary>
        /// Independent of SelectedAuditReport, which keeps its value while this is false.
        /// </summary>
        private bool _runAuditReport;
        public bool RunAuditReport
        {
            get { return _runAuditReport; }
            set { SetValueProperty(ref _runAuditReport, value); }
        }

        /// <summary>
        /// Held by reference: adding to or removing from the current list does not pass through the
        /// setter, so assign a new list when the change has to go through SetProperty.
        /// </summary>
        private List<string> _auditReports;
        public List<string> AuditReports
        {
            get { return _auditReports; }
            set { SetProperty(ref _auditReports, value); }
        }

        /// <summary>
        /// Not checked against AuditReports, so it can be null or a name the list does not contain;
        /// the same holds for SelectedViewerEnhancementProfile and its list.
        /// </summary>
        private string _selectedAuditReport;
        public string SelectedAuditReport
        {
            get { return _selectedAuditReport; }
            set { SetProperty(ref _selectedAuditReport, value); }
        }



        /// <summary>
        /// The list type is read-only to its consumers, but the whole list can still be replaced
        /// through this setter.
        /// </summary>
        private IReadOnlyList<string> _viewerEnhancementProfiles;
        public IReadOnlyList<string> ViewerEnhancementProfiles
        {
            get { return _viewerEnhancementProfiles; }
            set { SetProperty(ref _viewerEnhancementProfiles, value); }
        }

        private string _selectedViewerEnhancementProfile;
        public string SelectedViewerEnhancementProfile
        {
            get { return _selectedViewerEnhancementProfile; }
            set { SetProperty(ref _selectedViewerEnhancementProfile, value); }
        }


        /// <summary>
        /// Stored like the other flags; this class does not change any other setting when it is
        /// true.
        /// </summary>
        private bool _isEvaluation;
        public bool IsEvaluation
        {
            get { return _isEvaluation; }
            set { SetValueProperty(ref _isEvaluation, value); }
        }

        /// <summary>
        /// Like the barcode and batch commands, settable and null until assigned.
        /// </summary>
        public IDelegateCommand EditCommand { get; set; }
    }
}
