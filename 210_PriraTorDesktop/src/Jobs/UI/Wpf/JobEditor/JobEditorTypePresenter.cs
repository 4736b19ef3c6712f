/*
 * Presenter for the job editor that edits a deep clone of the job rather than the caller's object.
 * Load copies the clone into the main view model and the per-tab view models, then creates the
 * commands. Property-change handlers keep a separate pages-to-scan count for each document action
 * and keep the page-range fields in step. Save writes the tabs back into the clone one at a time
 * and stops at the first failure. The commit, load, import, reload and scan commands all validate
 * and save the job through the owning editor first. Enhancement profiles are kept in a name-keyed
 * dictionary, and two flags stop selection changes from re-entering SelectEnhancementProfile.
 */
#nullable disable
using PriraTor.Core.Integrations.Wrappers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Drarivan.ImagXpress13.Net;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Configuration;
using PriraTor.Core.Connectors.Data.Models;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Model;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common.I18N;
using PriraTor.Core.Integrations.Jobs.Model;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Identity;
using PriraTor.Desktop.Common.Impl.Services;
using PriraTor.Desktop.Common.Mapping;
using PriraTor.Desktop.Common.Models;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Configuration;
using PriraTor.Desktop.Integrations;
using PriraTor.Desktop.IO;
using PriraTor.Desktop.Jobs.Impl.Commands.Input;
using PriraTor.Desktop.Jobs.UI.Wpf.Output.Connections;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Scanning.Impl.Providers;
using PriraTor.Desktop.Settings.Models;
using PriraTor.Desktop.Settings.Support;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.Support;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.Wpf.Extensions;
using PriraTor.Documents;
using PriraTor.Logging;
using PriraTor.Scanning;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using PriraTor.Placeholders;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor
{
    internal partial class JobEditorTypePresenter : PresenterBaseDeprecated<JobTypeViewModel, System.Windows.Controls.UserControl>, IJobEditorTypePresenter
    {
        private readonly AppContext _appContext;
        private readonly ILogger _logger;
        private readonly IJobEditorPresenter _jobEditor;
        private readonly IMemoryServices _memoryServices;
        private readonly IUserWaitableTaskExecutor _userWaitableTaskExecutor;
        /// <summary>
        /// Deep clone of the job made in the constructor. Every load and save works on this copy,
        /// PendingJob exposes it, and SettingsHaveChanged compares it with the stored job.
        /// </summary>
        private readonly JobConfiguration _job;
        private EnhanceProfileConfiguration _currentEnhancementProfile;
        /// <summary>
        /// When either of these flags is set, EnhancementViewModel_PropertyChanged ignores a change
        /// of SelectedEnhancementProfile instead of passing it to SelectEnhancementProfile.
        /// </summary>
        private bool _selectingEnhancementProfile;
        private bool _refreshingEnhancementProfileLists;

        private ResizeSettings _currentResizeSettings;

        private IIntegrationWrapper _outputIntegration;
        private IIntegrationJobImportProvider _legacyImportProvider;
        private IIntegrationJobOutputProvider _outputActionProvider;
        private IIntegrationSettings _connectionProfileSettings;
        private IIntegrationSettings _localConnectionSettings;
        private bool _selectingIntegration;
        private bool _selectingActionType;
        private readonly ConnectionProfilesUIHelper _connectionProfilesHelper;
        private const string FILE_TYPE_TIF = "TIF";
        private const string FILE_TYPE_PDF = "PDF";
        private const string FILE_TYPE_BMP = "BMP";
        private const string FILE_TYPE_GIF = "GIF";
        private const string FILE_TYPE_JPG = "JPG";
        private const string FILE_TYPE_JP2 = "JP2";
        private const string FILE_TYPE_PNG = "PNG";
        private const string FILE_TYPE_RTF = "RTF";
        private const string FILE_TYPE_TXT = "TXT";
        private const string FILE_TYPE_XLS = "XLS";
        private const string FILE_TYPE_XLSX = "XLSX";
        private const string FILE_TYPE_DOC = "DOC";
        private const string FILE_TYPE_DOCX = "DOCX";
        private const string DEFAULT_SCANNER_TOOLTIP = "A default scanner is set in Workstation Options and is overriding any scanner selection for this job";

        private const string NO_SCAN_PROFILES_TOOLTIP =
            "Scan profiles let you save and re-use different scanner settings with a job. You can enable scan profiles on the Jobs tab of the Workstation Options form";

        private bool _usingDefaultScanner;
        private bool _useScanProfiles;
        private ScanProfileConfiguration _currentScanProfile;
        private bool _selectingScanProfile;
        public JobEditorEmailViewModel EmailViewModel { get; } = new JobEditorEmailViewModel();
        public JobEditorEnhancementViewModel EnhancementViewModel { get; } = new JobEditorEnhancementViewModel();

        /// <summary>
        /// Profiles keyed by name. Because LoadEnhancementTabSettings fills this with ToDictionary,
        /// two profiles with the same name throw, and the surrounding catch only logs the error.
        /// </summary>
        private Dictionary<string, EnhanceProfileConfiguration> _enhancementProfiles =
            new Dictionary<string, EnhanceProfileConfiguration>();

        private List<decimal> _rowSplits = new List<decimal>();
        private List<decimal> _columnSplits = new List<decimal>();
        public JobEditorIdentifiersViewModel IdentifiersViewModel { get; } = new JobEditorIdentifiersViewModel();
        public JobEditorImportViewModel ImportViewModel { get; } = new JobEditorImportViewModel();
        public JobEditorIntegrationViewModel IntegrationViewModel { get; } = new JobEditorIntegrationViewModel();
        public JobEditorOcrViewModel OcrViewModel { get; } = new JobEditorOcrViewModel();
        public JobEditorOutputViewModel OutputViewModel { get; } = new JobEditorOutputViewModel();
        private string _previousImageBaseFilename = string.Empty;
        public JobEditorProfilingViewModel ProfilingViewModel { get; } = new JobEditorProfilingViewModel();

        private Dictionary<string, ScanProfileConfiguration> _scanProfiles =
            new Dictionary<string, ScanProfileConfiguration>();

        private ScannerDetails _currentScannerDetails = new ScannerDetails();
        private string _previousScannerAndMode = string.Empty;
        /// <summary>
        /// These hold -1 until Load copies the job's values in. Keeping one count per document
        /// action means switching the action restores the count last entered for that action,
        /// instead of one value being shared by all three.
        /// </summary>
        private int _pagesToScanAppend = -1;
        private int _pagesToScanInsert = -1;
        private int _pagesToScanReplace = -1;
        private int _previousADFPagesToScan = -1;
        public JobEditorScanViewModel ScanViewModel { get; } = new JobEditorScanViewModel();
        public JobConfiguration PendingJob => _job;

        /// <summary>
        /// ViewModel must be assigned before Load runs, because Load writes into it throughout. The
        /// deep clone keeps edits off the caller's job object.
        /// </summary>
        public JobEditorTypePresenter(AppContext app_context, JobConfiguration job, IJobEditorPresenter job_editor, IMemoryServices memory_services, ILogger logger, IUserWaitableTaskExecutor user_waitable_task_executor)
        {
            _appContext = app_context;
            _job = job.DeepClone();
            _jobEditor = job_editor;
            _memoryServices = memory_services;
            _logger = logger;
            _userWaitableTaskExecutor = user_waitable_task_executor;
            _connectionProfilesHelper = new ConnectionProfilesUIHelper(app_context);
            ViewModel = new JobTypeViewModel();
            Load();
            AttachViewModelEvents();
        }

        private void Load()
        {
            // Details are shown only when the job does not hide them and the session does not
            // require login for job access.
            ViewModel.Name = _job.Name;
            ViewModel.HideJobDetailsByDefault = _job.HideDetails;
            ViewModel.ShowJobDetails =
                !_job.HideDetails && !UserSession.Instance.LoginRequired(AccessTypes.Jobs, _appContext.AppConfig);

            // The job's three stored counts seed the per-action slots that LoadPagesToScan and
            // SavePagesToScan read and write.
            _pagesToScanAppend = _job.PagesToScan;
            _pagesToScanInsert = _job.PagesToScanInsert;
            _pagesToScanReplace = _job.PagesToScanReplace;
            _logger.LogDebug($"Pages to scan: Append {_pagesToScanAppend}, Insert {_pagesToScanInsert}, Replace {_pagesToScanReplace}");

            // Both page pickers are capped at the batch page count. A positive starting page from
            // setup is clamped to that cap: for example, starting page 12 in an 8-page batch gives
            // 8. A value of zero or less leaves the view-model default in place.
            ViewModel.StartingPageMaximum = _jobEditor.SetupParams.BatchPageCount;
            ViewModel.ReplaceToPageMaximum = _jobEditor.SetupParams.BatchPageCount;

            if (_jobEditor.SetupParams.ScanStartingPage > 0)
            {
                ViewModel.StartingPage = Math.Min(_jobEditor.SetupParams.ScanStartingPage, ViewModel.StartingPageMaximum);
            }

            // This switch enables only the actions the setup allows and picks the first one. With
            // Append, Insert and Replace are also offered, but only when a batch is loaded.
            // AppendOnly, Insert and Replace each enable just their own action. Any other value
            // leaves the flags and DocumentAction as they were.
            switch (_jobEditor.SetupParams.BatchPageAction)
            {
                case BatchPageActions.Append:
                    ViewModel.AppendPagesActionEnabled = true;
                    ViewModel.InsertPagesActionEnabled = _jobEditor.BatchIsLoaded;
                    ViewModel.ReplacePagesActionEnabled = _jobEditor.BatchIsLoaded;
                    ViewModel.DocumentAction = DocumentActions.Append;
                    break;
                case BatchPageActions.AppendOnly:
                    ViewModel.AppendPagesActionEnabled = true;
                    ViewModel.DocumentAction = DocumentActions.Append;
                    break;
                case BatchPageActions.Insert:
                    ViewModel.InsertPagesActionEnabled = true;
                    ViewModel.DocumentAction = DocumentActions.Insert;
                    break;
                case BatchPageActions.Replace:
                    ViewModel.ReplacePagesActionEnabled = true;
                    ViewModel.DocumentAction = DocumentActions.Replace;
                    break;
            }

            // This must follow the switch above, because it picks the stored count by the
            // DocumentAction that was just set.
            LoadPagesToScan();
            LoadScanTabSettings();
            LoadImportTabSettings();
            LoadEnhancementTabSettings();
            LoadProfilingTabSettings();
            LoadIntegrationTab();
            LoadOutputTabSettings();
            LoadOcrTabSettings();
            LoadEmailTabSettings();
            LoadIdentifiersTabSettings();
            // Runs after the tabs load, so the visibility of the starting-page and replace-to-page
            // fields and the replace count match the initial action.
            UpdateDocumentActionOptions();
            UpdateProfilingOptions();

            // In embedded desktop kiosk mode the commit, load, file-import and folder-import
            // commands can never execute. Scan has no such check, and reload is blocked by the
            // kiosk check inside CanEnableReloadBatch.
            bool embedded_kiosk_mode = _appContext.AppConfig.KioskMode == KioskModes.EmbeddedDesktop;
            ViewModel.CommitCommand = Register(new DelegateCommand(CommitFiles, () => !embedded_kiosk_mode && ViewModel.CommitEnabled), nameof(JobTypeViewModel.FolderImportEnabled));
            ViewModel.EditNotesCommand = new DelegateCommand(EditNotes);
            ViewModel.LoadCommand = Register(new DelegateCommand(LoadDocuments, () => !embedded_kiosk_mode && (ViewModel.FileImportEnabled || ViewModel.FolderImportEnabled)), nameof(JobTypeViewModel.FileImportEnabled), nameof(JobTypeViewModel.FolderImportEnabled));
            ViewModel.FileImportCommand = Register(new DelegateCommand(ImporFile, () => !embedded_kiosk_mode && ViewModel.FileImportEnabled), nameof(JobTypeViewModel.FileImportEnabled));
            ViewModel.FolderImportCommand = Register(new DelegateCommand(ImportFolder, () => !embedded_kiosk_mode && ViewModel.FolderImportEnabled), nameof(JobTypeViewModel.FolderImportEnabled));
            ViewModel.ReloadCommand = Register(new DelegateCommand(ReloadDocument, CanEnableReloadBatch), nameof(JobTypeViewModel.FileImportEnabled), nameof(JobTypeViewModel.FolderImportEnabled), nameof(JobTypeViewModel.ScanEnabled));
            ViewModel.ScanCommand = Register(new DelegateCommand(ScanBatch, () => ViewModel.ScanEnabled), nameof(JobTypeViewModel.ScanEnabled));
        }

        /// <summary>
        /// Scan gets focus first, then folder import, then file import. If none is enabled, nothing
        /// changes. Each focus flag is set and then cleared at once, so it ends false and a later
        /// call can raise it again.
        /// </summary>
        public void SetInitialFocus()
        {
            if (ViewModel.ScanEnabled)
            {
                ViewModel.FocusOnScanButton = true;
                ViewModel.FocusOnScanButton = false;
            }
            else if (ViewModel.FolderImportEnabled)
            {
                ViewModel.FocusOnFolderImportButton = true;
                ViewModel.FocusOnFolderImportButton = false;
            }
            else if (ViewModel.FileImportEnabled)
            {
                ViewModel.FocusOnFileImportButton = true;
                ViewModel.FocusOnFileImportButton = false;
            }
        }

        /// <summary>
        /// Reload is checked against a throwaway clone that carries the view model's current import
        /// and scan toggles. The answer therefore reflects unsaved edits without touching _job. It
        /// is false in embedded desktop kiosk mode or when no batch is loaded.
        /// </summary>
        private bool CanEnableReloadBatch()
        {
            if (_appContext.AppConfig.KioskMode != KioskModes.EmbeddedDesktop && _jobEditor.BatchIsLoaded)
            {
                JobConfiguration temp_job = _job.DeepClone();
                temp_job.EnableImportFileProcessing = ViewModel.FileImportEnabled;
                temp_job.EnableInputQueuePolling = ViewModel.FolderImportEnabled;
                temp_job.EnableScannerProcessing = ViewModel.ScanEnabled;
                return JobBatchReloadQuery.CanReloadBatchWithJob(_jobEditor.CurrentBatch, temp_job, _logger);
            }
            return false;
        }

        protected override void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnViewModelPropertyChanged(sender, e);

            // A DocumentAction change restores that action's page count and updates the field
            // visibility. A PagesToScan change stores the new count under the current action. A
            // StartingPage or ReplaceToPage change recomputes the replace range and its label.
            switch (e.PropertyName)
            {
                case nameof(JobTypeViewModel.DocumentAction):
                    OnDocumentActionChanged();
                    break;
                case nameof(JobTypeViewModel.PagesToScan):
                    OnPagesToScanChanged();
                    break;
                case nameof(JobTypeViewModel.StartingPage):
                case nameof(JobTypeViewModel.ReplaceToPage):
                    UpdateDocumentActionOptions();
                    break;
            }
        }

        private void OnPagesToScanChanged()
        {
            SavePagesToScan();
        }

        /// <summary>
        /// Stores the view-model count in the slot of the current action. An action other than the
        /// three listed leaves every slot unchanged.
        /// </summary>
        private void SavePagesToScan()
        {
            switch (ViewModel.DocumentAction)
            {
                case DocumentActions.Append:
                    _pagesToScanAppend = ViewModel.PagesToScan;
                    break;
                case DocumentActions.Insert:
                    _pagesToScanInsert = ViewModel.PagesToScan;
                    break;
                case DocumentActions.Replace:
                    _pagesToScanReplace = ViewModel.PagesToScan;
                    break;
            }
        }

        /// <summary>
        /// The counterpart of SavePagesToScan: it shows the stored count for the current action.
        /// For an unlisted action, PagesToScan keeps its current value.
        /// </summary>
        private void LoadPagesToScan()
        {
            switch (ViewModel.DocumentAction)
            {
                case DocumentActions.Append:
                    ViewModel.PagesToScan = _pagesToScanAppend;
                    break;
                case DocumentActions.Insert:
                    ViewModel.PagesToScan = _pagesToScanInsert;
                    break;
                case DocumentActions.Replace:
                    ViewModel.PagesToScan = _pagesToScanReplace;
                    break;
            }
        }

        /// <summary>
        /// Logs the new action along with all three stored counts, then shows that action's count
        /// and refreshes the page fields in that order.
        /// </summary>
        private void OnDocumentActionChanged()
        {
            _logger.LogInformation($"Document action changed to {ViewModel.DocumentAction}");
            _logger.LogDebug($"Pages to scan: Append {_pagesToScanAppend}, Insert {_pagesToScanInsert}, Replace {_pagesToScanReplace}");
            LoadPagesToScan();
            UpdateDocumentActionOptions();
        }

        /// <summary>
        /// Append, and any unlisted action, hide both page fields. Insert shows only the starting
        /// page. Replace shows both, raises ReplaceToPage to StartingPage if it lies below it, and
        /// then labels the inclusive count. For example, pages 3 to 5 give 5 - 3 + 1 = 3, shown as
        /// "(3 pages)", and pages 4 to 4 give "(1 page)".
        /// </summary>
        private void UpdateDocumentActionOptions()
        {
            switch (ViewModel.DocumentAction)
            {
                case DocumentActions.Append:
                default:
                    ViewModel.StartingPageVisible = false;
                    ViewModel.ReplaceToPageVisible = false;
                    break;
                case DocumentActions.Insert:
                    ViewModel.StartingPageVisible = true;
                    ViewModel.ReplaceToPageVisible = false;
                    break;
                case DocumentActions.Replace:
                    ViewModel.StartingPageVisible = true;
                    ViewModel.ReplaceToPageVisible = true;
                    if (ViewModel.StartingPage > ViewModel.ReplaceToPage)
                        ViewModel.ReplaceToPage = ViewModel.StartingPage;
                    int count = ViewModel.ReplaceToPage - ViewModel.StartingPage + 1;
                    ViewModel.ReplacePageCount = $"({count} page{(count > 1 ? "s" : string.Empty)})";
                    break;
            }
        }

        /// <summary>
        /// Returns false at the first failure. The checks run in this order: the Replace-mode
        /// check, the optional folder check, then the tab saves for scan, import, enhancement,
        /// profiling, output, OCR, email, identifiers and integration. A failing tab save moves the
        /// editor to that tab. Tabs saved before the failing one have already written into _job,
        /// and nothing rolls them back.
        /// </summary>
        public bool Save(bool perform_folder_validation)
        {
            ViewModel.ErrorsClear();

            // Show warning to have user enter Pages to Scan value
            if (ViewModel.DocumentAction == DocumentActions.Replace && ViewModel.PagesToScan == 0)
            {
                string message = "Pages to scan must not be zero in Replace mode. Please specify exact page count.";
                LoggingNotification.LogWarningAndShowUser(message, "Invalid Pages to Scan");
                ViewModel.ErrorRaise(nameof(JobTypeViewModel.PagesToScan), message);
                return false;
            }

            if (perform_folder_validation)
            {
                // Check specified folder paths are valid. If not, offer to create them as required. If the paths will not validate we should exit with a failure message
                string import_folder = ImportViewModel.ImportFolder;
                bool import_folder_used = ImportViewModel.ImportFileProcessingEnabled || ImportViewModel.ImportFolderProcessingEnabled;
                string output_folder = OutputViewModel.OutputFolder;

                // The folder check receives a placeholder replacer built from the job, plus a
                // missing-folder action factory bound to this editor's owner window.
                PlaceholderReplacer placeholder_replacer = JobUtil.JobPlaceholderReplacer(_job, _appContext, _logger);

                MissingFolderActionFactory missing_folder_action_factory = new MissingFolderActionFactory(_appContext, this.GetOwnerWindow(), _logger);

                // Validate folders and creat folder if required
                FluentResults.Result validate_result =
                    ScanImportUtil.JobFoldersAreValid(
                        _appContext,
                        import_folder,
                        import_folder_used,
                        output_folder,
                        missing_folder_action_factory, placeholder_replacer,
                        _logger);

                // Only the first error is shown. The method returns before any job field is
                // written.
                if (validate_result.IsFailed)
                {
                    System.Windows.MessageBox.Show(validate_result.Errors.First().Message, ApplicationInstance.ApplicationInfo.ApplicationInstanceName, MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }
            }

            // Written before the tab saves, so this value is kept even when a later tab save
            // fails.
            _job.HideDetails = ViewModel.HideJobDetailsByDefault;

            if (!SaveScanTabSettings())
            {
                _jobEditor.GoToTab(JobEditorTabs.Scan);
                return false;
            }

            if (!SaveImportTabSettings())
            {
                _jobEditor.GoToTab(JobEditorTabs.Import);
                return false;
            }

            if (!SaveEnhancementTabSettings())
            {
                _jobEditor.GoToTab(JobEditorTabs.Enhancement);
                return false;
            }

            if (!SaveProfilingTabSettings())
            {
                _jobEditor.GoToTab(JobEditorTabs.Profiling);
                return false;
            }

            if (!SaveOutputTabSettings())
            {
                _jobEditor.GoToTab(JobEditorTabs.Output);
                return false;
            }

            if (!SaveOcrTabSettings())
            {
                _jobEditor.GoToTab(JobEditorTabs.OCR);
                return false;
            }

            if (!SaveEmailTabSettings())
            {
                _jobEditor.GoToTab(JobEditorTabs.Email);
                return false;
            }

            if (!SaveIdentifiersTabSettings())
            {
                _jobEditor.GoToTab(JobEditorTabs.Identifiers);
                return false;
            }

            if (!SaveIntegrationTabSettings())
            {
                _jobEditor.GoToTab(JobEditorTabs.Integration);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Save(false) skips folder validation but can still warn about zero pages in Replace mode.
        /// Its result is ignored, so any tabs saved before a failure are still compared.
        /// CompareModels yields the first differing member path, or null when the models match, and
        /// only a non-null result counts as a change.
        /// </summary>
        public bool SettingsHaveChanged()
        {
            // Call our Save function to make sure any form data has been copied across before performing the comparison
            Save(false);

            SettingsModelComparerOptions options = new SettingsModelComparerOptions()
            {
                TreatNullsAsEmpty = true // This prevents false positive comparisons between settings collections that are null and those that are empty
            };

            // Always compare against the stored copy of the job (if it exists)
            JobConfiguration original_job = _appContext.AppConfig.Jobs.ItemByUid(_job.Meta.Uid);

            if (SettingsModelComparer.CompareModels(options, original_job, _job)
                is { } mismatched_member_path)
            {
                _logger.LogInformation(
                    $"Found uncommitted Job settings changes. First modified setting = {mismatched_member_path.Value}");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Nothing happens unless the editor validates and saves the job. The job's progress
        /// factory is then wrapped for the editor window's handle before the commit runs on _job.
        /// </summary>
        private void CommitFiles()
        {
            _logger.LogDebug("Commit button clicked.");
            if (_jobEditor.ValidateAndSaveJob())
            {
                IWin32Window window_handle = _jobEditor.GetWindowHandle();

                IItemProgressFactory wrapped_progress =
                    WinFormsItemProgressFactory.WrapWinFormsOrPassThrough(_jobEditor.SetupParams.Job.ItemProgressFactory,
                                                                          window_handle.Handle, _logger);

                CommitFilesAction.Execute(_appContext, _job, wrapped_progress, window_handle, _logger);
            }
        }

        /// <summary>
        /// The notes go into the dialog by ref. _job.Notes is replaced only when the result is OK,
        /// so a cancel keeps the old text. The using block disposes the dialog either way.
        /// </summary>
        private void EditNotes()
        {
            _logger.LogDebug("Showing Notes Editor Dialog");
            using (NotesEditor_Dialog edit_notes_dialog = new NotesEditor_Dialog(_appContext, _logger))
            {
                string job_notes = _job.Notes;

                if (edit_notes_dialog.ShowNotesEditor(_jobEditor.GetWindowHandle(), _job.Name, ref job_notes) ==
                    DialogResult.OK)
                {
                    _job.Notes = job_notes;
                }
            }
        }

        /// <summary>
        /// LoadDocuments, ReloadDocument, ImporFile, ImportFolder and ScanBatch share one shape:
        /// validate and save through the editor, then close it with the matching action. If
        /// validation fails, the window stays open.
        /// </summary>
        private void LoadDocuments()
        {
            _logger.LogDebug("Load button clicked.");
            if (_jobEditor.ValidateAndSaveJob())
            {
                _jobEditor.CloseWindow(JobEditorActions.LoadFolder);
            }
        }

        private void ReloadDocument()
        {
            _logger.LogDebug("Reload button clicked.");

            if (_jobEditor.ValidateAndSaveJob())
            {
                _jobEditor.CloseWindow(JobEditorActions.Reload);
            }
        }

        private void ImporFile()
        {
            _logger.LogDebug("Import File button clicked.");
            if (_jobEditor.ValidateAndSaveJob())
            {
                _jobEditor.CloseWindow(JobEditorActions.ImportFile);
            }
        }

        private void ImportFolder()
        {
            _logger.LogDebug("Import Folder button clicked.");
            if (_jobEditor.ValidateAndSaveJob())
            {
                _jobEditor.CloseWindow(JobEditorActions.ImportFolder);
            }
        }

        private void ScanBatch()
        {
            _logger.LogDebug("Scan button clicked.");
            if (_jobEditor.ValidateAndSaveJob())
            {
                _jobEditor.CloseWindow(JobEditorActions.Scan);
            }
        }

        /// <summary>
        /// Builds the replacer from the edited clone, so it reflects unsaved values already copied
        /// into _job.
        /// </summary>
        private PlaceholderReplacer MakePlaceholderReplacer()
        {
            return JobUtil.JobPlaceholderReplacer(_job, _appContext, _logger);
        }

        private void ResetImportAndOutputFolder()
        {
            ResetImportFolder();
            ResetOutputFolder();
        }

        /// <summary>
        /// These explicit interface members just forward to the private helper and to the editor.
        /// Callers reach them only through IJobEditorTypePresenter.
        /// </summary>
        PlaceholderReplacer IJobEditorTypePresenter.MakePlaceholderReplacer()
        {
            return MakePlaceholderReplacer();
        }

        IWin32Window IJobEditorTypePresenter.GetWindowHandle()
        {
            return _jobEditor.GetWindowHandle();
        }


        /// <summary>
        /// SMTP and MAPI pass through unchanged. Any client type not listed leaves
        /// EmailViewModel.ClientType at its default. An exception is logged and swallowed, which
        /// can leave the tab partly loaded and the close command unset.
        /// </summary>
        private void LoadEmailTabSettings()
        {
            try
            {
                switch (_job.EmailClientType)
                {
                    case EmailClientTypes.SMTP:
                    case EmailClientTypes.MAPI:
                        // Set initial VM value
                        EmailViewModel.ClientType = _job.EmailClientType;

                        break;
                    // Dead end - we no longer support hte Outlook client
                    case EmailClientTypes.OUTLOOK:
                        _logger.LogWarning(
                            "Outlook email client type is no longer supported, defaulting to SMTP");
                        // Change updated calue on VM to SMTP when we encounter an OUTLOOK setting
                        EmailViewModel.ClientType = EmailClientTypes.SMTP;

                        break;
                }

                EmailViewModel.To = _job.EmailTo;
                EmailViewModel.Cc = _job.EmailCC;
                EmailViewModel.Subject = _job.EmailSubject;
                EmailViewModel.Message = _job.EmailBody;
                EmailViewModel.AutoSendWithDefaults = _job.AutoSendEmail;

                EmailViewModel.CloseCommand = new DelegateCommand(CloseEmailTab);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Copies every field back, so a legacy client type remapped at load is stored as SMTP on
        /// the next save. Returns false only if an assignment throws.
        /// </summary>
        private bool SaveEmailTabSettings()
        {
            try
            {
                _job.EmailClientType = EmailViewModel.ClientType;
                _job.EmailTo = EmailViewModel.To;
                _job.EmailCC = EmailViewModel.Cc;
                _job.EmailSubject = EmailViewModel.Subject;
                _job.EmailBody = EmailViewModel.Message;
                _job.AutoSendEmail = EmailViewModel.AutoSendWithDefaults;

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// The tab is made visible before the editor switches to it. CloseEmailTab does the reverse
        /// and returns to the Output tab.
        /// </summary>
        private void ShowEmailTab()
        {
            _logger.LogDebug("Showing Email Tab");
            EmailViewModel.TabVisible = true;
            _jobEditor.GoToTab(JobEditorTabs.Email);
        }

        private void CloseEmailTab()
        {
            _logger.LogDebug("Closing email tab");
            EmailViewModel.TabVisible = false;
            _jobEditor.GoToTab(JobEditorTabs.Output);
        }

        /// <summary>
        /// Delete is allowed only while more than one profile exists, so this command cannot empty
        /// the list.
        /// </summary>
        private bool CanDeleteEnhancementProfile()
        {
            return EnhancementViewModel.EnhancementProfiles.Count > 1;
        }

        /// <summary>
        /// The resize and split commands are enabled only while the matching enhancement toggle is
        /// on.
        /// </summary>
        private bool CanEditResizeSettings()
        {
            return EnhancementViewModel.ResizeImages;
        }

        private bool CanEditSplitSettings()
        {
            return EnhancementViewModel.SplitPages;
        }

        /// <summary>
        /// Raises CanExecuteChanged on the command whose condition reads the property that changed.
        /// A newly selected profile name is looked up with the dictionary indexer, so it must be a
        /// key of _enhancementProfiles or the lookup throws. A rotation change refreshes the
        /// profile options.
        /// </summary>
        private void EnhancementViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnViewModelPropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case nameof(JobEditorEnhancementViewModel.EnhancementProfiles):
                    EnhancementViewModel.DeleteCommand.RaiseCanExecuteChanged();
                    break;
                case nameof(JobEditorEnhancementViewModel.ResizeImages):
                    EnhancementViewModel.ResizeImagesCommand.RaiseCanExecuteChanged();
                    break;
                case nameof(JobEditorEnhancementViewModel.SplitPages):
                    EnhancementViewModel.SplitSettingsCommand.RaiseCanExecuteChanged();
                    break;
                case nameof(JobEditorEnhancementViewModel.SelectedEnhancementProfile):
                    if (!_selectingEnhancementProfile && !_refreshingEnhancementProfileLists)
                    {
                        SelectEnhancementProfile(_enhancementProfiles[EnhancementViewModel.SelectedEnhancementProfile]);
                    }

                    break;
                case nameof(JobEditorEnhancementViewModel.SelectedRotationOption):
                case nameof(JobEditorEnhancementViewModel.RotationSubOption):
                    UpdateEnhancementProfileOptions();
                    break;
            }
        }

        /// <summary>
        /// The tab is hidden when setup restricts the editor to the scan tab. On failure the
        /// exception is logged and the rest of the load is skipped, including creating the
        /// commands.
        /// </summary>
        private void LoadEnhancementTabSettings()
        {
            try
            {
                EnhancementViewModel.TabVisible = !_jobEditor.SetupParams.OnlyShowRestrictedScanTab;
                // Each profile is deep cloned, so edits stay off the job's own list until the tab
                // is saved. A null list is treated as empty.
                _enhancementProfiles = (_job.EnhancementProfiles ?? new List<EnhanceProfileConfiguration>()).Select(p => p.DeepClone()).ToDictionary(p => p.Name);

                // An empty list gets one profile with the default name, so there is always at
                // least one profile to select.
                if (!_enhancementProfiles.Any())
                {
                    EnhanceProfileConfiguration new_profile = new EnhanceProfileConfiguration
                    {
                        Name = ApplicationConstants.DEFAULT_PROFILE_NAME
                    };
                    _enhancementProfiles.Add(new_profile.Name, new_profile);
                }

                // The default-named profile is selected if it exists. Otherwise the first entry in
                // the dictionary is used.
                if (!_enhancementProfiles.TryGetValue(ApplicationConstants.DEFAULT_PROFILE_NAME,
                                                      out EnhanceProfileConfiguration new_selected_profile))
                {
                    new_selected_profile = _enhancementProfiles.First().Value;
                }

                // The name lists are refreshed before the selection, so the chosen name is already
                // in the lists when it is selected.
                RefreshEnhancementProfileNamesLists();
                SelectEnhancementProfile(new_selected_profile);

                EnhancementViewModel.NewCommand = new DelegateCommand(AddNewEnhancementProfile);
                EnhancementViewModel.CopyCommand = new DelegateCommand(CopyEnhancementProfile);
                EnhancementViewModel.RenameCommand = new DelegateCommand(RenameEnhancementProfile);
                EnhancementViewModel.DeleteCommand = new DelegateCommand(DeleteEnhancementProfile, CanDeleteEnhancementProfile);
                EnhancementViewModel.ResizeImagesCommand = new DelegateCommand(EditResizeSettings, CanEditResizeSettings);
                EnhancementViewModel.SplitSettingsCommand = new DelegateCommand(EditSplitSettings, CanEditSplitSettings);
                // Subscribed last, so selection changes made above are not handled by
                // EnhancementViewModel_PropertyChanged.
                EnhancementViewModel.PropertyChanged += EnhancementViewModel_PropertyChanged;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }
    }
}
