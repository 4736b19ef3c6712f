/*
 * Drives one numbered job button. Load turns the button's JobButtonConfiguration into the view
 * model's image, colour, caption, description and file-count flag. The click command either runs
 * the button through the runner or, in edit mode, opens the editor dialog. Editing goes BeginEdit,
 * then any editor changes or Clear, then CommitChanges or CancelChanges, which restores the clone
 * BeginEdit took. Each change to the configuration is followed by Load so the view model matches
 * it, and each edit-mode switch re-raises the command's can-execute check. UpdateFileCount is
 * public and separate from Load, and refreshes the import-folder file count shown on job buttons.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Controls;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Dialogs;
using PriraTor.Desktop.Extensions;
using PriraTor.Desktop.IO;
using PriraTor.Desktop.JobButtons;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Desktop.UI.Wpf.Extensions;
using PriraTor.Extensions;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.UI.Wpf.JobButtons
{
	internal class JobButtonPresenter : PresenterBaseDeprecated<JobButtonViewModel, UserControl>
	{
		#region Constants
		private const string DEFAULT_BUTTON_COLOUR = "#DEDEDE";
		/// <summary>
		/// Caption format is the button number, a dot and the text; for example, Number 4 with
		/// alias "Scan" gives "4. Scan".
		/// </summary>
		private const string BUTTON_TEXT_FORMAT = "{0}. {1}";

		// It is possible that for the commit and load job buttons that the user has not yet configured yet
		private const string BUTTON_NO_JOB_TEXT = "< Select a job >";
		/// <summary>
		/// Prefixes used for commit and load captions when no alias is set, followed by the job
		/// name or BUTTON_NO_JOB_TEXT.
		/// </summary>
		private const string COMMIT_BUTTON_TEXT = "Commit: ";
		private const string LOAD_BUTTON_TEXT = "Load: ";
		#endregion

		#region Member Variables
		private readonly AppContext _appContext;
		private readonly ILogger _logger;
		private readonly JobButtonsManager _jobButtonsManager;
		private readonly IJobButtonRunner _jobButtonRunner;

		/// <summary>
		/// Current configuration that Load reads; the editor dialog is given this same object.
		/// </summary>
		private JobButtonConfiguration _jobButton;
		/// <summary>
		/// Snapshot taken by BeginEdit and restored by CancelChanges; it is set to null once
		/// editing ends either way.
		/// </summary>
		private JobButtonConfiguration _jobButtonCopy;
		#endregion

		/// <summary>
		/// Zero-based position handed to the runner, one less than Number.
		/// </summary>
		public int Index
		{
			get;
		}

		public int Number
		{
			get;
		}

		public bool IsInEditMode
		{
			get;
			private set;
		}

		/// <summary>
		/// True only when the last Load found a Job button with ShowFileCount set.
		/// </summary>
		public bool RequiresFileCountUpdates
		{
			get;
			private set;
		}

		#region Construction/Destruction
		internal JobButtonPresenter(AppContext app_context, JobButtonsManager job_buttons_manager, IJobButtonRunner job_button_runner, int button_number, JobButtonConfiguration job_button, ILogger logger)
		{
			_appContext = app_context ?? throw new ArgumentNullException(nameof(app_context));
			_jobButtonsManager = job_buttons_manager ?? throw new ArgumentNullException(nameof(job_buttons_manager));
			_jobButtonRunner = job_button_runner ?? throw new ArgumentNullException(nameof(job_button_runner));
			_jobButton = job_button ?? throw new ArgumentNullException(nameof(job_button));
			_logger = logger;

			// button_number is one-based, so for button 3 Index is 2 while captions show 3.
			Index = button_number - 1;
			Number = button_number;

			ViewModel = new JobButtonViewModel
			{
				FontSize = _jobButtonsManager.ButtonFontSize,
				Click = new AsyncDelegateCommand(JobButtonClick, CanClick)
			};
			// Load writes into ViewModel, so it must run after the view model exists; the command
			// state is then refreshed to match the loaded ButtonType.
			Load();

			ViewModel.Click.RaiseCanExecuteChanged();

			AttachViewModelEvents();
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// In edit mode every button is clickable, so an empty slot can still open the editor;
		/// outside edit mode a button of type None cannot be clicked.
		/// </summary>
		private bool CanClick()
		{
			if (IsInEditMode)
			{
				return true;
			}

			if (_jobButton.ButtonType == JobButtonTypes.None)
			{
				return false;
			}
			return true;
		}

		private void Load()
		{
			// Reset first; only the Job branch below turns it back on.
			RequiresFileCountUpdates = false;

			// An unconfigured button is blanked and returns early, so the caption and description
			// logic below never sees it.
			if (_jobButton.ButtonType == JobButtonTypes.None)
			{
				ViewModel.ButtonImage = JobButtonImages.None;
				ViewModel.Colour = DEFAULT_BUTTON_COLOUR;
				ViewModel.Description = null;
				ViewModel.Name = null;
				ViewModel.ShowDescription = false;
				ViewModel.ShowFileCount = false;
				return;
			}

			ViewModel.ShowFileCount = false;
			ViewModel.Colour = _jobButton.Colour;
			// A missing colour falls back to the neutral default.
			if (string.IsNullOrEmpty(ViewModel.Colour))
			{
				ViewModel.Colour = DEFAULT_BUTTON_COLOUR;
			}

			switch (_jobButton.ButtonType)
			{
				case JobButtonTypes.None:
					ViewModel.ButtonImage = JobButtonImages.None;
					break;
				case JobButtonTypes.AuditReport:
					ViewModel.ButtonImage = JobButtonImages.AuditReport;
					break;
				case JobButtonTypes.Barcode:
					ViewModel.ButtonImage = JobButtonImages.Barcode;
					break;
				case JobButtonTypes.CommandLine:
					ViewModel.ButtonImage = JobButtonImages.CommandLine;
					break;
				case JobButtonTypes.Commit:
					ViewModel.ButtonImage = JobButtonImages.Commit;
					break;
				case JobButtonTypes.Job:
					// When no action is set, the default is written back into the configuration
					// itself, so Save and later Loads see it; a null name is passed as an empty
					// string.
					if (_jobButton.ButtonType == JobButtonTypes.Job && _jobButton.JobAction == DocumentSources.None)
					{
						// Job buttons now have a default job action
						_jobButton.JobAction = ScanImportUtil.GetJobDefaultSource(_jobButton.Name ?? string.Empty, _appContext, _logger);
					}
					// The lookup can return null when no job has this name; the EDRMS and email
					// checks then fall back to the plain import images.
					var config = _appContext.AppConfig.Jobs.ItemOrNullByName(_jobButton.Name);
					switch (_jobButton.JobAction)
					{
						case DocumentSources.PickUpAndDrop:
							ViewModel.ButtonImage = JobButtonImages.ScanBatch;
							break;
						case DocumentSources.EdrmsImport:
							if (config != null && JobUtil.ImportFromEdrmsEnabled(config, _appContext, _logger))
							{
								ViewModel.ButtonImage = JobButtonImages.ImportFileFromEdrms;
							}
							else
							{
								ViewModel.ButtonImage = JobButtonImages.ImportFile;
							}
							break;
						case DocumentSources.WatchSingleFolder:
							if (config != null && JobUtil.JobImportsFromEmailSource(config))
							{
								ViewModel.ButtonImage = JobButtonImages.ImportFolderFromEmail;
							}
							else
							{
								ViewModel.ButtonImage = JobButtonImages.ImportFolder;
							}
							break;
					}
					// Only job buttons can show a file count, and this also flags the presenter
					// for UpdateFileCount.
					if (_jobButton.ShowFileCount)
					{
						RequiresFileCountUpdates = true;
						ViewModel.ShowFileCount = true;
					}
					break;
				case JobButtonTypes.HotKeys:
					ViewModel.ButtonImage = JobButtonImages.HotKeys;
					break;
				case JobButtonTypes.KeptBatches:
					ViewModel.ButtonImage = JobButtonImages.KeptBatches;
					break;
				case JobButtonTypes.Load:
					ViewModel.ButtonImage = JobButtonImages.LoadDirectory;
					break;
				case JobButtonTypes.LookupKfi:
					ViewModel.ButtonImage = JobButtonImages.KfiLookup;
					break;
				case JobButtonTypes.Upload:
					ViewModel.ButtonImage = JobButtonImages.UploadEdrms;
					break;
				case JobButtonTypes.Route:
					ViewModel.ButtonImage = JobButtonImages.RunRoute;
					break;
				case JobButtonTypes.OpenUrl:
					ViewModel.ButtonImage = JobButtonImages.OpenUrl;
					break;
			}

			// The description is shown only when it is non-empty.
			ViewModel.ShowDescription = !string.IsNullOrEmpty(_jobButton.Description);
			ViewModel.Description = _jobButton.Description;

			// Caption precedence is alias, then type prefix plus job name, then a placeholder. For
			// example, Commit button 2 with no alias and name "Invoices" gives "2. Commit:
			// Invoices", and with no name either it gives "2. Commit: < Select a job >".
			switch (_jobButton.ButtonType)
			{
				case JobButtonTypes.Commit:
					if (!string.IsNullOrEmpty(_jobButton.ButtonAlias))
					{
						ViewModel.Name = string.Format(BUTTON_TEXT_FORMAT, Number, _jobButton.ButtonAlias);
					}
					else if (!string.IsNullOrEmpty(_jobButton.Name))
					{
						ViewModel.Name = string.Format(BUTTON_TEXT_FORMAT, Number, COMMIT_BUTTON_TEXT + _jobButton.Name);
					}
					else
					{
						ViewModel.Name = string.Format(BUTTON_TEXT_FORMAT, Number, COMMIT_BUTTON_TEXT + BUTTON_NO_JOB_TEXT);
					}
					break;
				case JobButtonTypes.Load:
					if (!string.IsNullOrEmpty(_jobButton.ButtonAlias))
					{
						ViewModel.Name = string.Format(BUTTON_TEXT_FORMAT, Number, _jobButton.ButtonAlias);
					}
					else if (!string.IsNullOrEmpty(_jobButton.Name))
					{
						ViewModel.Name = string.Format(BUTTON_TEXT_FORMAT, Number, LOAD_BUTTON_TEXT + _jobButton.Name);
					}
					else
					{
						ViewModel.Name = string.Format(BUTTON_TEXT_FORMAT, Number, LOAD_BUTTON_TEXT + BUTTON_NO_JOB_TEXT);
					}
					break;
				// Other types use the bare name and end with no caption when neither alias nor
				// name is set.
				default:
					if (!string.IsNullOrEmpty(_jobButton.ButtonAlias))
					{
						ViewModel.Name = string.Format(BUTTON_TEXT_FORMAT, Number, _jobButton.ButtonAlias);
					}
					else if (!string.IsNullOrEmpty(_jobButton.Name))
					{
						ViewModel.Name = string.Format(BUTTON_TEXT_FORMAT, Number, _jobButton.Name);
					}
					else
					{
						ViewModel.Name = null;
					}
					break;
			}
		}

		/// <summary>
		/// Hands back DeepClone of the current configuration, including any default job action Load
		/// filled in.
		/// </summary>
		public JobButtonConfiguration Save()
		{
			return _jobButton.DeepClone();
		}

		/// <summary>
		/// Snapshots the configuration so CancelChanges can restore it; raising CanExecuteChanged
		/// lets None buttons be clicked for editing.
		/// </summary>
		public void BeginEdit()
		{
			_jobButtonCopy = _jobButton.DeepClone();
			IsInEditMode = true;
			ViewModel.Click.RaiseCanExecuteChanged();
		}

		private void ThrowIfNotInEditMode()
		{
			if (!IsInEditMode)
			{
				throw new InvalidOperationException("Job Button is not in edit mode");
			}
		}

		/// <summary>
		/// Restores the snapshot, reloads the view model and leaves edit mode; calling it outside
		/// edit mode throws.
		/// </summary>
		public void CancelChanges()
		{
			ThrowIfNotInEditMode();

			// Undo the changes
			_jobButton = _jobButtonCopy;
			_jobButtonCopy = null;

			Load();

			IsInEditMode = false;
			ViewModel.Click.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Keeps the edited configuration and drops only the snapshot; no reload is needed because
		/// editor property changes and Clear already ran Load.
		/// </summary>
		public void CommitChanges()
		{
			ThrowIfNotInEditMode();

			_jobButtonCopy = null;
			IsInEditMode = false;
			ViewModel.Click.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Replaces the configuration with a new instance and reloads it; the BeginEdit snapshot is
		/// kept, so CancelChanges still restores the pre-edit button.
		/// </summary>
		public void Clear()
		{
			ThrowIfNotInEditMode();

			_jobButton = new JobButtonConfiguration();
			Load();
		}

		/// <summary>
		/// Target of the click command: in edit mode it opens the editor, otherwise it passes the
		/// zero-based Index to the runner and awaits it.
		/// </summary>
		private async System.Threading.Tasks.Task JobButtonClick()
		{
			if (IsInEditMode)
			{
				DisplayEditor();
			}
			else
			{
				_logger.LogDebug($"Job buttons: selected '{Index}'");
				await _jobButtonRunner.RunAsync(Index);
			}
		}

		private void DisplayEditor()
		{
			// Clone taken before the dialog opens, so a non-OK close can discard whatever the
			// editor wrote into _jobButton.
			var original_config = _jobButton.DeepClone();

			var view_model = new JobButtonEditorViewModel(_jobButton, Number);
			// Each editor property change reloads this button's view model, giving a live preview.
			view_model.PropertyChanged += PropertyChangedInEditor;

			try
			{
				var colours = _jobButtonsManager.ColourPickerColours.ToList();

				using (var form = new JobButtonEditor_Form(_appContext, view_model, colours, _logger))
				{
					if (form.ShowDialog(this.GetOwnerWindow()) == System.Windows.Forms.DialogResult.OK)
					{
						// OK keeps the edited object as the current configuration.
						return;
					}

					_jobButton = original_config;
					Load();
				}
			}
			finally
			{
				// Unhooked in every case, including exceptions, so later changes on this editor
				// view model no longer reload the button.
				view_model.PropertyChanged -= PropertyChangedInEditor;
			}
		}

		private void PropertyChangedInEditor(object sender, PropertyChangedEventArgs e)
		{
			Load();
		}

		public void UpdateFileCount()
		{
			// Only Job buttons with ShowFileCount are counted; any other button returns at once.
			if (_jobButton.ButtonType == JobButtonTypes.Job && _jobButton.ShowFileCount)
			{
				var stopwatch = new Stopwatch();
				stopwatch.Start();
				try
				{
					var config = _appContext.AppConfig.Jobs.ItemOrNullByName(_jobButton.Name);
					if (config != null)
					{
						var import_dir = config.GetDefInputDirectoryOrDefault(_appContext);
						// Placeholders in the default input directory are resolved before
						// counting.
						import_dir = JobUtil.JobPlaceholderReplacer(config, _appContext, _logger).Replace(import_dir); // Resolve placeholders
						// The count is applied only when counting reports success; otherwise
						// FileCount keeps its last value.
						if (FileSystemEnumerator.CountFilesToProcess(config, import_dir, out var file_count, _logger))
						{
							_logger.LogInformation($"Updating Job button {Index} '{ViewModel.Name}', Import folder file count = {file_count}");
							ViewModel.FileCount = file_count;
						}
					}
				}
				finally
				{
					// The timer is stopped in finally, but the timing line below is logged only
					// when counting did not throw; a missing job config still logs a timing.
					stopwatch.Stop();
				}
				_logger.LogDebug($"Job button {Index} name {ViewModel.Name} updated in {stopwatch.ElapsedMilliseconds}ms");
			}
		}
		#endregion
	}
}
