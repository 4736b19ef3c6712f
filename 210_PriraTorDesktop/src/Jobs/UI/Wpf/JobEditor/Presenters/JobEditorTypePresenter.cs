/*
 * Presents one job's settings for editing and works on a deep copy of the job, so nothing changes
 * the caller's configuration object until the copy is saved elsewhere. The constructor copies the
 * job into the main view model and the per-tab view models, then sets up the tab buttons as
 * commands. Save writes the tabs back into the copy in a fixed order and stops at the first tab
 * that fails, sending the editor to that tab. Each Append, Insert and Replace action keeps its own
 * pages-to-scan count, which is swapped in and out when the action changes. The buttons validate
 * and save through the parent editor and then close its window with a matching action.
 */
namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.Presenters
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.IO;
	using System.Windows.Forms;
	using PriraTor.Configuration.Models;
	using PriraTor.Core.Abstractions.Progress;
	using PriraTor.Desktop.Common;
	using PriraTor.Desktop.Common.Identity;
	using PriraTor.Desktop.Common.Progress;
	using PriraTor.Desktop.Dialogs;
	using PriraTor.Desktop.IoC;
	using PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels;
	using PriraTor.Desktop.UI;
	using PriraTor.Desktop.UI.Comparers;
	using FluentResults;
	using Microsoft.Extensions.Logging;

	internal partial class JobEditorTypePresenter : PriraTor.UI.Wpf.Framework.PresenterBaseDeprecated<JobTypeViewModel, System.Windows.Controls.UserControl>, IJobEditorTypePresenter
	{
		#region Fields

		private readonly PriraTor.Core.Common.AppContext _appContext;
		private readonly ILogger _logger;
		private readonly IJobEditorPresenter _jobEditor;
		private readonly PriraTor.Core.Abstractions.IMemoryServices _memoryServices;
		private readonly IUserWaitableTaskExecutor _userWaitableTaskExecutor;
		/// <summary>
		/// Working copy made with DeepClone. Save writes tab values into it, and
		/// SettingsHaveChanged compares it with the stored job that has the same Uid.
		/// </summary>
		private readonly JobConfiguration _job;
		private Dictionary<string, PriraTor.Configuration.Models.EnhanceProfileConfiguration> _enhancementProfiles;
		private PriraTor.Configuration.Models.EnhanceProfileConfiguration _currentEnhancementProfile;
		/// <summary>
		/// While true, a change to SelectedEnhancementProfile does not call
		/// SelectEnhancementProfile. The same holds for the refreshing flag below.
		/// </summary>
		private bool _selectingEnhancementProfile;
		private bool _refreshingEnhamcentProfileLists;
		private ResizeSettings _currentResizeSettings;
		private List<decimal> _rowSplits;
		private List<decimal> _columnSplits;
		private PriraTor.Core.Integrations.IIntegrationWrapper _outputIntegration;
		private PriraTor.Core.Integrations.IIntegrationJobImportProvider _legacyImportProvider;
		private PriraTor.Core.Integrations.IIntegrationJobOutputProvider _outputActionProvider;
		private PriraTor.Core.Integrations.IIntegrationSettings _connectionProfileSettings;
		private PriraTor.Core.Integrations.IIntegrationSettings _localConnectionSettings;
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

		private string _previousImageBaseFilename;

		private const string DEFAULT_SCANNER_TOOLTIP = "A default scanner is set in Workstation Options and is overriding any scanner selection for this job";
		private const string NO_SCAN_PROFILES_TOOLTIP = "Scan profiles let you save and re-use different scanner settings with a job. You can enable scan profiles on the Jobs tab of the Workstation Options form";

		private bool _usingDefaultScanner;
		private bool _useScanProfiles;
		private Dictionary<string, ScanProfileConfiguration> _scanProfiles;
		private ScanProfileConfiguration _currentScanProfile;
		private bool _selectingScanProfile;
		private PriraTor.Scanning.ScannerDetails _currentScannerDetails;

		/// <summary>
		/// One pages-to-scan count per document action. Load sets them from the job, replacing -1,
		/// and SavePagesToScan and LoadPagesToScan move values between them and
		/// ViewModel.PagesToScan.
		/// </summary>
		private int _pagesToScanAppend = -1;
		private int _pagesToScanInsert = -1;
		private int _pagesToScanReplace = -1;

		private string _previousScannerAndMode = string.Empty;
		private int _previousADFPagesToScan = -1;

		#endregion Fields

		#region Properties

		public PriraTor.Configuration.Models.JobConfiguration PendingJob
		{
			get { return _job; }
		}

		public JobEditorEmailViewModel EmailViewModel { get; } = new JobEditorEmailViewModel();

		public JobEditorEnhancementViewModel EnhancementViewModel { get; } = new JobEditorEnhancementViewModel();

		public JobEditorIdentifiersViewModel IdentifiersViewModel { get; } = new JobEditorIdentifiersViewModel();

		public JobEditorImportViewModel ImportViewModel { get; } = new JobEditorImportViewModel();

		public JobEditorIntegrationViewModel IntegrationViewModel { get; } = new JobEditorIntegrationViewModel();

		public JobEditorOcrViewModel OcrViewModel { get; } = new JobEditorOcrViewModel();

		public JobEditorOutputViewModel OutputViewModel { get; } = new JobEditorOutputViewModel();

		public JobEditorProfilingViewModel ProfilingViewModel { get; } = new JobEditorProfilingViewModel();

		public JobEditorScanViewModel ScanViewModel { get; } = new JobEditorScanViewModel();

		#endregion Properties

		#region Constructors

		/// <summary>
		/// ViewModel must exist before Load because Load writes into it. Load also builds the
		/// commands, so they exist by the time AttachViewModelEvents runs.
		/// </summary>
		public JobEditorTypePresenter(PriraTor.Core.Common.AppContext app_context, JobConfiguration job, IJobEditorPresenter job_editor, PriraTor.Core.Abstractions.IMemoryServices memory_services, ILogger logger, IUserWaitableTaskExecutor user_waitable_task_executor)
		{
			_appContext = app_context;
			// The job is cloned so that edits that are never saved leave the passed-in
			// configuration untouched.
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

		#endregion Constructors

		#region Methods

		private void Load()
		{
			ViewModel.Name = _job.Name;
			ViewModel.HideJobDetailsByDefault = _job.HideDetails;

			// Details show only when the job does not hide them and job access needs no login. The
			// saved setting itself is kept in HideJobDetailsByDefault.
			ViewModel.ShowJobDetails = !_job.HideDetails && !UserSession.Instance.LoginRequired(AccessTypes.Jobs, _appContext.AppConfig);

			// Store job pages to scan.
			_pagesToScanAppend = _job.PagesToScan;
			// Each action keeps its own stored count, so switching the action can restore the last
			// count entered for it.
			_pagesToScanInsert = _job.PagesToScanInsert;
			_pagesToScanReplace = _job.PagesToScanReplace;

			_logger.LogDebug($"Pages to scan: Append {_pagesToScanAppend}, Insert {_pagesToScanInsert}, Replace {_pagesToScanReplace}");

			// Load settings for init. controls.
			ViewModel.StartingPageMaximum = _jobEditor.SetupParams.BatchPageCount;
			// Both page pickers are capped at the batch's page count.
			ViewModel.ReplaceToPageMaximum = _jobEditor.SetupParams.BatchPageCount;

			// A positive starting page is clamped to the batch size; for example, 12 with an
			// 8-page batch gives 8. Zero or a negative value leaves StartingPage as it was.
			if (_jobEditor.SetupParams.ScanStartingPage > 0)
			{
				ViewModel.StartingPage = Math.Min(_jobEditor.SetupParams.ScanStartingPage, ViewModel.StartingPageMaximum);
			}

			// Only APPEND can enable the other actions, and only when a batch is loaded.
			// APPEND_LOCKED, INSERT and REPLACE each enable just their own action, and any other
			// value sets neither flags nor DocumentAction.
			switch (_jobEditor.SetupParams.BatchPageAction)
			{
				case PriraTor.Documents.BatchPageActions.APPEND:
					ViewModel.AppendPagesActionEnabled = true;
					ViewModel.InsertPagesActionEnabled = _jobEditor.BatchIsLoaded;
					ViewModel.ReplacePagesActionEnabled = _jobEditor.BatchIsLoaded;
					ViewModel.DocumentAction = DocumentActions.Append;
					break;

				case PriraTor.Documents.BatchPageActions.APPEND_LOCKED:
					ViewModel.AppendPagesActionEnabled = true;
					ViewModel.DocumentAction = DocumentActions.Append;
					break;

				case PriraTor.Documents.BatchPageActions.INSERT:
					ViewModel.InsertPagesActionEnabled = true;
					ViewModel.DocumentAction = DocumentActions.Insert;
					break;

				case PriraTor.Documents.BatchPageActions.REPLACE:
					ViewModel.ReplacePagesActionEnabled = true;
					ViewModel.DocumentAction = DocumentActions.Replace;
					break;
			}

			// Runs after DocumentAction is chosen so PagesToScan shows that action's stored count.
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
			// Called after the tabs load so the starting-page and replace-to-page fields match the
			// chosen action.
			UpdateDocumentActionOptions();
			UpdateProfilingOptions();

			// In embedded kiosk mode the commit, load and import commands can never run.
			// CanEnableReloadBatch checks the same mode for reload.
			bool embedded_kiosk_mode = _appContext.AppConfig.KioskMode == KioskModes.EmbeddedKioskMode;

			// Setup tab button command-enabled delegates.
			ViewModel.CommitCommand = Register(new PriraTor.UI.Wpf.Framework.DelegateCommand(CommitFiles, () => !embedded_kiosk_mode && ViewModel.CommitEnabled), nameof(ViewModel.FolderImportEnabled));

			ViewModel.EditNotesCommand = new PriraTor.UI.Wpf.Framework.DelegateCommand(() => EditNotes());
			// Load can run if either file import or folder import is enabled.
			ViewModel.LoadCommand = Register(new PriraTor.UI.Wpf.Framework.DelegateCommand(() => LoadDocuments(), () => !embedded_kiosk_mode && (ViewModel.FileImportEnabled || ViewModel.FolderImportEnabled)), nameof(ViewModel.FileImportEnabled), nameof(ViewModel.FolderImportEnabled));
			ViewModel.FileImportCommand = Register(new PriraTor.UI.Wpf.Framework.DelegateCommand(() => ImporFile(), () => !embedded_kiosk_mode && ViewModel.FileImportEnabled), nameof(ViewModel.FileImportEnabled));
			ViewModel.FolderImportCommand = Register(new PriraTor.UI.Wpf.Framework.DelegateCommand(() => ImportFolder(), () => !embedded_kiosk_mode && ViewModel.FolderImportEnabled), nameof(ViewModel.FolderImportEnabled));
			// Reload is listed against all three enable flags because CanEnableReloadBatch builds
			// its candidate job from exactly those flags.
			ViewModel.ReloadCommand = Register(new PriraTor.UI.Wpf.Framework.DelegateCommand(() => ReloadDocument(), () => CanEnableReloadBatch()), nameof(ViewModel.FileImportEnabled), nameof(ViewModel.FolderImportEnabled), nameof(ViewModel.ScanEnabled));
			ViewModel.ScanCommand = Register(new PriraTor.UI.Wpf.Framework.DelegateCommand(() => ScanBatch(), () => ViewModel.ScanEnabled), nameof(ViewModel.ScanEnabled));
		}

		/// <summary>
		/// Sets initial focus.
		/// </summary>
		public void SetInitialFocus()
		{
			// Each focus flag is set and then cleared at once. This leaves it false, so a later
			// call can set it to true again. The order of preference is scan, then folder import,
			// then file import.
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
		/// Builds a throwaway clone that carries the view model's current enable flags, so the
		/// check sees unsaved checkbox state without changing _job. It returns false in embedded
		/// kiosk mode or when no batch is loaded.
		/// </summary>
		private bool CanEnableReloadBatch()
		{
			if (_appContext.AppConfig.KioskMode != KioskModes.EmbeddedKioskMode && _jobEditor.BatchIsLoaded)
			{
				var candidate_job = _job.DeepClone();

				candidate_job.EnableImportFileProcessing = ViewModel.FileImportEnabled;
				candidate_job.EnableInputQueuePolling = ViewModel.FolderImportEnabled;
				candidate_job.EnableScannerProcessing = ViewModel.ScanEnabled;

				return PriraTor.Desktop.Jobs.Managers.JobManager.CanReloadBatchWithJob(_jobEditor.CurrentBatch, candidate_job, _logger);
			}

			return false;
		}

		/// <summary>
		/// Routes main view model changes. A change of action swaps the pages-to-scan count, and
		/// page-range edits recompute the replace summary.
		/// </summary>
		protected override void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnViewModelPropertyChanged(sender, e);

			switch (e.PropertyName)
			{
				case nameof(ViewModel.DocumentAction):
					OnDocumentActionChanged();
					break;

				case nameof(ViewModel.PagesToScan):
					OnPagesToScanChanged();
					break;

				case nameof(ViewModel.StartingPage):
				case nameof(ViewModel.ReplaceToPage):
					UpdateDocumentActionOptions();
					break;
			}
		}

		private void OnPagesToScanChanged()
		{
			SavePagesToScan();
		}

		/// <summary>
		/// Stores the edited count under whichever action is current, so counts for the other
		/// actions are kept.
		/// </summary>
		private void SavePagesToScan()
		{
			switch (ViewModel.DocumentAction)
			{
				case DocumentActions.Append: _pagesToScanAppend = ViewModel.PagesToScan; break;
				case DocumentActions.Insert: _pagesToScanInsert = ViewModel.PagesToScan; break;
				case DocumentActions.Replace: _pagesToScanReplace = ViewModel.PagesToScan; break;
			}
		}

		private void LoadPagesToScan()
		{
			switch (ViewModel.DocumentAction)
			{
				case DocumentActions.Append: ViewModel.PagesToScan = _pagesToScanAppend; break;
				case DocumentActions.Insert: ViewModel.PagesToScan = _pagesToScanInsert; break;
				case DocumentActions.Replace: ViewModel.PagesToScan = _pagesToScanReplace; break;
			}
		}

		/// <summary>
		/// By this point DocumentAction already holds the new action, so LoadPagesToScan restores
		/// the new action's count. The count for the old action was stored as it was edited.
		/// </summary>
		private void OnDocumentActionChanged()
		{
			_logger.LogInformation($"Document action changed to {ViewModel.DocumentAction}");
			_logger.LogDebug($"Pages to scan: Append {_pagesToScanAppend}, Insert {_pagesToScanInsert}, Replace {_pagesToScanReplace}");

			LoadPagesToScan();
			UpdateDocumentActionOptions();
		}

		/// <summary>
		/// For Replace, ReplaceToPage is raised to StartingPage when it is lower, so the count is
		/// never below 1. For example, pages 3 to 5 show "(3 pages)" and 4 to 4 shows "(1 page)".
		/// </summary>
		private void UpdateDocumentActionOptions()
		{
			switch (ViewModel.DocumentAction)
			{
				case DocumentActions.Append:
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
					{
						ViewModel.ReplaceToPage = ViewModel.StartingPage;
					}

					var replace_count = (ViewModel.ReplaceToPage - ViewModel.StartingPage + 1);
					ViewModel.ReplacePageCount = $"({replace_count} page{(replace_count > 1 ? "s" : string.Empty)})";
					break;
			}
		}

		/// <summary>
		/// Checks run in this order: Replace with zero pages, then the folders if requested, then
		/// every tab in a fixed order. A failing tab sends the editor to that tab and returns
		/// false, but tabs saved before it have already written into _job.
		/// </summary>
		public bool Save(bool perform_folder_validation)
		{
			ViewModel.ErrorsClear();

			// Check Replace pages (without specific page count/range).
			if ((ViewModel.DocumentAction == DocumentActions.Replace) && (ViewModel.PagesToScan == 0))
			{
				// In Replace mode a count of zero is rejected because an exact page count is
				// needed. The error is logged, shown to the user and attached to the PagesToScan
				// field.
				string message = "Pages to scan must not be zero in Replace mode. Please specify exact page count.";
				Logging.LoggingNotification.LogWarningAndShowUser(message, "Invalid Pages to Scan");

				ViewModel.ErrorRaise(nameof(ViewModel.PagesToScan), message);

				return false;
			}

			if (perform_folder_validation)
			{
				string import_folder = ImportViewModel.ImportFolder;
				bool import_enabled = ImportViewModel.ImportFileProcessingEnabled || ImportViewModel.ImportFolderProcessingEnabled;

				string output_folder = OutputViewModel.OutputFolder;

				// The folder check receives both the raw paths and the paths with placeholders
				// resolved from the current working copy.
				var replacer = JobUtil.JobPlaceholderReplacer(_job, _appContext, _logger);

				if (!ScanImportUtil.JobFoldersAreValid(_appContext, import_folder, replacer.Replace(import_folder), import_enabled, output_folder, replacer.Replace(output_folder), _logger))
				{
					return false;
				}
			}

			// Main
			_job.HideDetails = ViewModel.HideJobDetailsByDefault;

			// Scan
			if (!SaveScanTabSettings())
			{
				_jobEditor.GoToTab(JobEditorTabs.Scan);
				return false;
			}

			// Import
			if (!SaveImportTabSettings())
			{
				_jobEditor.GoToTab(JobEditorTabs.Import);
				return false;
			}

			// Enhancement
			if (!SaveEnhancementTabSettings())
			{
				_jobEditor.GoToTab(JobEditorTabs.Enhancement);
				return false;
			}

			// Profiling
			if (!SaveProfilingTabSettings())
			{
				_jobEditor.GoToTab(JobEditorTabs.Profiling);
				return false;
			}

			// Output
			if (!SaveOutputTabSettings())
			{
				_jobEditor.GoToTab(JobEditorTabs.Output);
				return false;
			}

			// OCR
			if (!SaveOcrTabSettings())
			{
				_jobEditor.GoToTab(JobEditorTabs.OCR);
				return false;
			}

			// Email
			if (!SaveEmailTabSettings())
			{
				_jobEditor.GoToTab(JobEditorTabs.Email);
				return false;
			}

			// Identifiers
			if (!SaveIdentifiersTabSettings())
			{
				_jobEditor.GoToTab(JobEditorTabs.Identifiers);
				return false;
			}

			// Integration
			if (!SaveIntegrationTabSettings())
			{
				_jobEditor.GoToTab(JobEditorTabs.Integration);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Calls Save without folder validation and ignores its result, so view state is written
		/// into _job before the comparison. Nulls count as empty, so a null and an empty value do
		/// not register as a change. A non-null result holds the first setting that differs, and it
		/// is logged.
		/// </summary>
		public bool SettingsHaveChanged()
		{
			Save(false);

			var settings_comparer_options = new PriraTor.Core.Settings.SettingsModelComparerOptions
			{
				TreatNullsAsEmpty = true
			};

			var original_job = _appContext.AppConfig.Jobs.ItemByUid(_job.Meta.Uid);
			var comparison = PriraTor.Core.Settings.SettingsModelComparer.CompareModels(settings_comparer_options, original_job, _job);
			if (comparison != null)
			{
				_logger.LogInformation($"Found uncommitted Job settings changes. First modified setting = {comparison.Value}");
				return true;
			}

			return false;
		}

		/// <summary>
		/// Commits only after the editor has validated and saved the job. The progress factory is
		/// wrapped for the editor's window handle, and the working copy is committed.
		/// </summary>
		private void CommitFiles()
		{
			_logger.LogDebug("Commit button clicked.");

			if (_jobEditor.ValidateAndSaveJob())
			{
				IWin32Window window_handle = _jobEditor.GetWindowHandle();

				// The job context's progress factory is either wrapped for WinForms with the
				// window handle or passed through as it is.
				IItemProgressFactory item_progress_factory = WinFormsItemProgressFactory.WrapWinFormsOrPassThrough(_jobEditor.SetupParams.JobContext.ItemProgressFactory, window_handle.Handle, _logger);

				CommitFilesAction.Execute(_appContext, _job, item_progress_factory, window_handle, _logger);
			}
		}

		/// <summary>
		/// The notes are passed by ref and copied back only when the dialog returns OK, so
		/// cancelling keeps the earlier notes. The result changes only the working copy.
		/// </summary>
		private void EditNotes()
		{
			_logger.LogDebug("Showing Notes Editor Dialog");

			using (var notes_editor = new PriraTor.Desktop.Dialogs.NotesEditor_Dialog(_appContext, _logger))
			{
				var notes = _job.Notes;

				if (notes_editor.ShowNotesEditor(_jobEditor.GetWindowHandle(), _job.Name, ref notes) == DialogResult.OK)
				{
					_job.Notes = notes;
				}
			}
		}

		/// <summary>
		/// The five button handlers follow one pattern: if validating and saving fails, the window
		/// stays open; otherwise it closes with the action for that button.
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
		/// Built fresh from _job on each call, so placeholders reflect the working copy's current
		/// values.
		/// </summary>
		private Placeholders.PlaceholderReplacer MakePlaceholderReplacer()
		{
			return JobUtil.JobPlaceholderReplacer(_job, _appContext, _logger);
		}

		private void ResetImportAndOutputFolder()
		{
			ResetImportFolder();
			ResetOutputFolder();
		}

		#endregion Methods

		#region IJobEditorTypePresenter members

		/// <summary>
		/// Explicit interface members that delegate to the private replacer and to the parent
		/// editor's window handle.
		/// </summary>
		Placeholders.PlaceholderReplacer IJobEditorTypePresenter.MakePlaceholderReplacer()
		{
			return MakePlaceholderReplacer();
		}

		IWin32Window IJobEditorTypePresenter.GetWindowHandle()
		{
			return _jobEditor.GetWindowHandle();
		}

		#endregion IJobEditorTypePresenter members

		#region Email Tab

		/// <summary>
		/// A stored Outlook type is turned into SMTP here, so the next save writes SMTP. Any
		/// exception is logged and swallowed, so a failure leaves the tab partly filled instead of
		/// stopping the constructor.
		/// </summary>
		private void LoadEmailTabSettings()
		{
			try
			{
				switch (_job.EmailClientType)
				{
					case EmailClientTypes.SMTP:
					case EmailClientTypes.Default:
						// Keep
						EmailViewModel.ClientType = _job.EmailClientType;
						break;

					case EmailClientTypes.Outlook:
						// Discontinued, update
						_logger.LogWarning($"Outlook email client type is no longer supported, defaulting to SMTP");
						EmailViewModel.ClientType = EmailClientTypes.SMTP;
						break;
				}

				EmailViewModel.To = _job.EmailTo;
				EmailViewModel.Cc = _job.EmailCC;
				EmailViewModel.Subject = _job.EmailSubject;
				EmailViewModel.Message = _job.EmailBody;
				EmailViewModel.AutoSendWithDefaults = _job.AutoSendEmail;

				EmailViewModel.CloseCommand = new PriraTor.UI.Wpf.Framework.DelegateCommand(() => CloseEmailTab());
			}
			catch (Exception e)
			{
				_logger.LogError(e, $"{e}");
			}
		}

		/// <summary>
		/// Any exception makes this return false, which makes Save send the editor to the Email
		/// tab.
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
			catch (Exception e)
			{
				_logger.LogError(e, $"{e}");
			}

			return false;
		}

		/// <summary>
		/// Makes the Email tab visible and moves the editor onto it.
		/// </summary>
		private void ShowEmailTab()
		{
			_logger.LogDebug("Showing Email Tab");

			EmailViewModel.TabVisible = true;
			_jobEditor.GoToTab(JobEditorTabs.Email);
		}

		/// <summary>
		/// Hides the Email tab and returns the editor to the Output tab.
		/// </summary>
		private void CloseEmailTab()
		{
			_logger.LogDebug("Closing email tab");

			EmailViewModel.TabVisible = false;
			_jobEditor.GoToTab(JobEditorTabs.Output);
		}

		#endregion

		#region Enhancement Tab

		/// <summary>
		/// This calls the base handler directly, not the class's own override, so the
		/// document-action routing never runs for enhancement changes. The switch then refreshes
		/// whichever command's can-execute depends on the property that changed.
		/// </summary>
		private void EnhancementViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnViewModelPropertyChanged(sender, e);

			switch (e.PropertyName)
			{
				case nameof(EnhancementViewModel.EnhancementProfiles):
					EnhancementViewModel.DeleteCommand.RaiseCanExecuteChanged();
					break;

				case nameof(EnhancementViewModel.ResizeImages):
					EnhancementViewModel.ResizeImagesCommand.RaiseCanExecuteChanged();
					break;

				case nameof(EnhancementViewModel.SplitPages):
					EnhancementViewModel.SplitSettingsCommand.RaiseCanExecuteChanged();
					break;

				case nameof(EnhancementViewModel.SelectedEnhancementProfile):
					// The selected name is used as a key into _enhancementProfiles, so only a
					// change made by the user while no selection or refresh is under way switches
					// the current profile.
					if (!_selectingEnhancementProfile && !_refreshingEnhamcentProfileLists)
						// change the current profile IF the combo was changed and it wasn't a result of selecting in refresh
						SelectEnhancementProfile(_enhancementProfiles[EnhancementViewModel.SelectedEnhancementProfile]);
					break;

				case nameof(EnhancementViewModel.SelectedRotationOption):
				case nameof(EnhancementViewModel.RotationSubOption):
					UpdateEnhancementProfileOptions();
					break;
			}
		}

		/// <summary>
		/// Deleting is allowed only when more than one profile exists, so at least one always
		/// remains. A change to EnhancementProfiles re-evaluates this through DeleteCommand.
		/// </summary>
		private bool CanDeleteEnhancementProfile()
		{
			return EnhancementViewModel.EnhancementProfiles.Count > 1;
		}

		/// <summary>
		/// Resize settings can be edited only while ResizeImages is on, and toggling it refreshes
		/// ResizeImagesCommand.
		/// </summary>
		private bool CanEditResizeSettings()
		{
			return EnhancementViewModel.ResizeImages;
		}

		/// <summary>
		/// Split settings can be edited only while SplitPages is on, and toggling it refreshes
		/// SplitSettingsCommand.
		/// </summary>
		private bool CanEditSplitSettings()
		{
			return EnhancementViewModel.SplitPages;
		}

		#endregion
	}
}
