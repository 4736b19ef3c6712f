/*
 * Moves job settings between the job model and the view models of a job editor's import and
 * integration tabs. LoadImportTabSettings copies job fields into ImportViewModel, builds one
 * presenter per file or folder connector profile, wires the commands and only then subscribes to
 * property changes. SaveImportTabSettings normalises a few values, writes them back and stops at
 * the first profile presenter that fails to save. On the integration side, LoadOutputIntegration
 * resets all shared integration state, then resolves the output integration, its connection
 * profiles and the settings to show. The _selectingIntegration flag keeps the profile-selection
 * handler from reloading settings while that load runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Data;
using PriraTor.Core.Db;
using PriraTor.Core.Integrations;
using PriraTor.Core.Settings;
using PriraTor.Core.Stats;
using PriraTor.Core.Traffic;
using PriraTor.Desktop.Integrations.UI.Wpf;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.Wpf.SearchAndRedact;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Placeholders;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows.Native;
using Microsoft.Extensions.Logging;
using UserControl = System.Windows.Controls.UserControl;
using RenderProfile_Form = PriraTor.Desktop.Dialogs.RenderProfile_Form;
using JobTypeImportViewModel = PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.JobEditorImportViewModel;
using JobTypeIntegrationViewModel = PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.JobEditorIntegrationViewModel;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor
{
	internal partial class JobEditorTypePresenter : PresenterBaseDeprecated<JobTypeViewModel, UserControl>, IJobEditorTypePresenter
	{
		#region Import State

		/// <summary>
		/// Routes view model changes. The two processing toggles recompute the import modes, and
		/// the index file type refreshes its options. Any change to which source list or profile is
		/// selected makes the four profile commands re-query their can-execute predicates, so the
		/// add, delete, up and down buttons follow the current selection.
		/// </summary>
		private void ImportViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(JobTypeImportViewModel.ImportFileProcessingEnabled):
				case nameof(JobTypeImportViewModel.ImportFolderProcessingEnabled):
					UpdateImportModes();
					break;

				case nameof(JobTypeImportViewModel.IndexFileType):
					UpdateIndexFileOptions();
					break;

				case nameof(JobTypeImportViewModel.ImportFolderSourcesSelected):
				case nameof(JobTypeImportViewModel.ImportFolderProfileSelected):
				case nameof(JobTypeImportViewModel.ImportFileSourcesSelected):
				case nameof(JobTypeImportViewModel.ImportFileProfileSelected):
					{
						// The commands are assigned in LoadImportTabSettings before this handler
						// is attached, so they exist whenever it runs.
						ImportViewModel.ImportProfileAddCommand.RaiseCanExecuteChanged();
						ImportViewModel.ImportProfileDeleteCommand.RaiseCanExecuteChanged();
						ImportViewModel.ImportProfileUpCommand.RaiseCanExecuteChanged();
						ImportViewModel.ImportProfileDownCommand.RaiseCanExecuteChanged();
						break;
					}
			}
		}

		/// <summary>
		/// Returns true once every field, profile list and command is set up. Any exception is
		/// logged and yields false. The view model is filled while this handler is still detached,
		/// so none of these assignments trigger it.
		/// </summary>
		private bool LoadImportTabSettings()
		{
			try
			{
				ImportViewModel.TabVisible = !_jobEditor.SetupParams.OnlyShowRestrictedScanTab;

				ImportViewModel.DeleteFileAfterImporting = _job.DeleteFileAfterImporting;
				ImportViewModel.DeleteFileAfterProfiling = _job.DeleteImportFileAfterProfiling;
				ImportViewModel.FileCacheLimit = _job.ImportFolderFileCacheLimit;
				ImportViewModel.ImportFileEnhancementProfile = _job.ImportFileEnhancementProfile;
				ImportViewModel.ImportFileProcessingEnabled = _job.EnableImportFileProcessing;
				ImportViewModel.ImportFileSortMode = _job.ImportFolderFileSortMode;
				// The job may store a collapsed or empty folder. It is expanded here for display,
				// and SaveImportTabSettings collapses it again, so the default folder round-trips
				// as empty.
				ImportViewModel.ImportFolder = new JobDefaultValues(_appContext).ExpandInputDirectoryOrDefault(_job.DefInputDirectory);
				ImportViewModel.ImportFolderEnhancementProfile = _job.ImportFolderEnhancementProfile;
				// This flag and IncludeSubFolders below are folded back into a single
				// MaximumFolderImportDepth value when the tab is saved.
				ImportViewModel.ImportFolderInfiniteDepth = _job.IncludeMultiLevelSubDirectories();
				ImportViewModel.ImportFolderKeepPolling = _job.KeepPolling;
				ImportViewModel.ImportFolderPollingInterval = _job.PollingInterval;
				ImportViewModel.ImportFolderProcessingEnabled = _job.EnableInputQueuePolling;
				ImportViewModel.ImportFolderPromptForNextFile = _job.PromptForNextFile;
				ImportViewModel.ImportFolderPromptForNextSubFolders = _job.PromptForNextSubFolder;
				ImportViewModel.ImportFolderRemoveEmptySubFolders = _job.RemoveEmptySubDirectories;
				ImportViewModel.ImportFolderSortMode = _job.ImportFolderFolderSortMode;
				ImportViewModel.ImportFromEdrms = _job.ImportFromEdrms;
				ImportViewModel.ImportZoneExceptions = _job.ImportZoneExceptions;
				ImportViewModel.IncludeSubFolders = _job.IncludeSubDirectories();
				ImportViewModel.IndexFileType = _job.InputSource;
				ImportViewModel.TextDelimiter = _job.ImportFileTextDelimiter;

				bool search_redact_licensed = _appContext.License.LicensedForComplianceSearch;
				// When compliance search is not licensed, the description gains a suffix, but the
				// edit command is still wired.
				ImportViewModel.SearchAndRedactProfilesDescription = @"Configure search and redact profiles." + (search_redact_licensed ? string.Empty : @" [NOT LICENSED]");

				// The list is cleared before refilling so a repeated load does not duplicate
				// entries. Each stored connector profile gets its own presenter, with this
				// presenter as parent.
				ImportViewModel.ImportFileProfiles.Clear();
				foreach (var profiles in _job.ImportFileConnectorProfiles)
				{
					var import_profile_presenter = new JobEditorImportFileProfilePresenter(
						this,
						profiles,
						_appContext,
						_logger,
						_userWaitableTaskExecutor
					);
					ImportViewModel.ImportFileProfiles.Add(import_profile_presenter);
				}

				ImportViewModel.ImportFileProcessingExpanded = true;
				ImportViewModel.ImportFileSourcesExpanded = true;

				// Folder profiles are handled the same way as file profiles, each getting its own
				// presenter.
				ImportViewModel.ImportFolderProfiles.Clear();
				foreach (var profiles in _job.ImportFolderConnectorProfiles)
				{
					var import_profile_presenter = new JobEditorImportFolderProfilePresenter(this,
						profiles,
						_appContext,
						_logger,
						_userWaitableTaskExecutor
					);
					ImportViewModel.ImportFolderProfiles.Add(import_profile_presenter);
				}

				ImportViewModel.ImportFolderProcessingExpanded = true;
				ImportViewModel.ImportFolderSourcesExpanded = true;

				// Lite licences hide both the file and folder source lists.
				ImportViewModel.ImportFileSourcesVisible = !_appContext.License.IsLite;
				ImportViewModel.ImportFolderSourcesVisible = !_appContext.License.IsLite;

				ImportViewModel.License = new LicenseViewModel()
				{
					IsPro = _appContext.License.IsPro,
					IsLite = _appContext.License.IsLite
				};

				// Add, delete, up and down get can-execute predicates that
				// ImportViewModel_PropertyChanged re-evaluates. The editor and browse commands are
				// always enabled.
				ImportViewModel.ImportProfileAddCommand = new DelegateCommand(AddNewImportProfile, CanAddNewImportProfile);
				ImportViewModel.ImportProfileDeleteCommand = new DelegateCommand(DeleteImportProfile, CanDeleteImportProfile);
				ImportViewModel.ImportProfileUpCommand = new DelegateCommand(MoveImportProfileUp, CanMoveImportProfileUp);
				ImportViewModel.ImportProfileDownCommand = new DelegateCommand(MoveImportProfileDown, CanMoveImportProfileDown);
				ImportViewModel.EditRenderProfilesCommand = new DelegateCommand(EditRenderProfiles);
				ImportViewModel.EditFileTypesCommand = new DelegateCommand(EditFileTypes);
				ImportViewModel.EditSearchAndRedactProfilesCommand = new DelegateCommand(EditSearchAndRedactProfiles);
				ImportViewModel.BrowseImportFolderCommand = new DelegateCommand(BrowseImportFolder);
				ImportViewModel.ResetImportFolderCommand = new DelegateCommand(ResetImportAndOutputFolder);

				// These are called directly because the property-changed subscription below is not
				// active yet.
				UpdateImportModes();
				UpdateIndexFileOptions();

				ImportViewModel.PropertyChanged += ImportViewModel_PropertyChanged;

				return true;
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
			}
			return false;
		}

		/// <summary>
		/// Normalises a few inputs, then writes everything back to _job. Returns false on an
		/// exception or as soon as a profile presenter reports failure. Job fields assigned before
		/// that point keep their new values, and the affected profile list holds only the profiles
		/// saved so far.
		/// </summary>
		private bool SaveImportTabSettings()
		{
			try
			{
				ImportViewModel.ErrorsClear();

				// Zone exceptions depend on an index file, so they are switched off when the index
				// type is SourceType.None.
				if (ImportViewModel.ImportZoneExceptions &&
				    ImportViewModel.IndexFileType == SourceType.None)
				{
					_logger.LogWarning("Import Zone Exceptions has " +
					                   "been turned off because " +
					                   "no index file will be imported.");

					ImportViewModel.ImportZoneExceptions = false;
				}

				// Only the upper bound is enforced. For example, an interval of 1500 is written to
				// the view model and the job as 999.
				if (ImportViewModel.ImportFolderPollingInterval > 999)
				{
					_logger.LogWarning($"Reducing the import folder polling " +
					                   $"interval becuase it exceeds the " +
					                   $"maximumum value of {999}.");

					ImportViewModel.ImportFolderPollingInterval = 999;
				}

				// Prompting for the next file is cleared when folder processing is disabled, and
				// the cleared value is what reaches _job.
				if (ImportViewModel.ImportFolderPromptForNextFile &&
				    !ImportViewModel.ImportFolderProcessingEnabled)
				{
					ImportViewModel.ImportFolderPromptForNextFile = false;
				}

				// Collapsing turns a folder equal to the default into an empty value, so the job
				// keeps following the default.
				_job.DefInputDirectory = new JobDefaultValues(_appContext)
					.CollapseInputDirectoryOrEmptyIfDefault(ImportViewModel.ImportFolder)
					.Value;
				
				_job.InputSource = ImportViewModel.IndexFileType;
				_job.ImportFileTextDelimiter = ImportViewModel.TextDelimiter;
				
				_job.ImportZoneExceptions = ImportViewModel.ImportZoneExceptions;
				_job.EnableImportFileProcessing = ImportViewModel.ImportFileProcessingEnabled;
				_job.ImportFromEdrms = ImportViewModel.ImportFromEdrms;
				_job.DeleteFileAfterImporting = ImportViewModel.DeleteFileAfterImporting;
				_job.DeleteImportFileAfterProfiling = ImportViewModel.DeleteFileAfterProfiling;
				_job.ImportFileEnhancementProfile = ImportViewModel.ImportFileEnhancementProfile;

				// 1) Do file connector profiles
				_job.ImportFileConnectorProfiles.Clear();
				foreach (var profile in ImportViewModel.ImportFileProfiles)
				{
					// Profiles are saved in display order, so the job's list keeps the order set
					// with the up and down commands.
					var (success, import_profile) = profile.Save();
					if (!success)
					{
						return false;
					}
					_job.ImportFileConnectorProfiles.Add(import_profile);
				}

				// 2) Do folder connector profiles
				_job.EnableInputQueuePolling = ImportViewModel.ImportFolderProcessingEnabled;
				_job.KeepPolling = ImportViewModel.ImportFolderKeepPolling;
				_job.PollingInterval = ImportViewModel.ImportFolderPollingInterval;
				_job.ImportFolderEnhancementProfile = ImportViewModel.ImportFolderEnhancementProfile;

				if (ImportViewModel.IncludeSubFolders)
				{
					// Depth encoding: 0 means no subfolders, 1 means one level below the import
					// folder and -1 means unlimited. For example, IncludeSubFolders with
					// InfiniteDepth unchecked stores 1.
					_job.MaximumFolderImportDepth = ImportViewModel.ImportFolderInfiniteDepth ? -1 : 1;
				}
				else
				{
					_job.MaximumFolderImportDepth = 0;
				}

				_job.RemoveEmptySubDirectories = ImportViewModel.ImportFolderRemoveEmptySubFolders;
				_job.PromptForNextSubFolder = ImportViewModel.ImportFolderPromptForNextSubFolders;
				
				_job.ImportFolderFileCacheLimit = ImportViewModel.FileCacheLimit;
				_job.PromptForNextFile = ImportViewModel.ImportFolderPromptForNextFile;
				_job.ImportFolderFileSortMode = ImportViewModel.ImportFileSortMode;
				_job.ImportFolderFolderSortMode = ImportViewModel.ImportFolderSortMode;
				// Folder profiles are saved last. A failure here still leaves all the file and
				// folder fields above already written to _job.
				_job.ImportFolderConnectorProfiles.Clear();
				foreach (var profile in ImportViewModel.ImportFolderProfiles)
				{
					var (success, import_profile) = profile.Save();
					if (!success)
					{
						return false;
					}
					_job.ImportFolderConnectorProfiles.Add(import_profile);
				}

				return true;
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
			}
			return false;
		}

		/// <summary>
		/// Adds to whichever source list is selected, with the file list taking precedence, and
		/// does nothing if neither is selected. Names use the count plus one, so with two profiles
		/// the new one is "Import profile #3". Names can repeat after deletions. ConnectorIsValid
		/// starts false until a connector is configured, and the new profile becomes the selection.
		/// </summary>
		private void AddNewImportProfile()
		{
			if (ImportViewModel.ImportFileSourcesSelected)
			{
				var profile = new JobEditorImportFileProfilePresenter(this,
					ImportConnectorProfile.CreateNew(),
					_appContext,
					_logger,
					_userWaitableTaskExecutor
				);

				profile.ViewModel.Name = $"Import profile #{ImportViewModel.ImportFileProfiles.Count + 1}";
				profile.ViewModel.Enabled = true;
				profile.ViewModel.ConnectorIsValid = false;

				ImportViewModel.ImportFileProfiles.Add(profile);
				ImportViewModel.SelectedImportFileProfile = profile;
			}
			else if (ImportViewModel.ImportFolderSourcesSelected)
			{
				var profile = new JobEditorImportFolderProfilePresenter(this,
					ImportConnectorProfile.CreateNew(),
					_appContext,
					_logger,
					_userWaitableTaskExecutor
				);

				profile.ViewModel.Name = $"Import profile #{ImportViewModel.ImportFolderProfiles.Count + 1}";
				profile.ViewModel.Enabled = true;
				profile.ViewModel.ConnectorIsValid = false;

				ImportViewModel.ImportFolderProfiles.Add(profile);
				ImportViewModel.SelectedImportFolderProfile = profile;
			}
		}

		/// <summary>
		/// The file list is used only when a file profile is flagged as selected. Otherwise any
		/// selected folder profile is removed, and with no selection nothing happens.
		/// </summary>
		private void DeleteImportProfile()
		{
			if (ImportViewModel.ImportFileProfileSelected && ImportViewModel.SelectedImportFileProfile != null)
			{
				ImportViewModel.ImportFileProfiles.Remove(ImportViewModel.SelectedImportFileProfile);
			}
			else if (ImportViewModel.SelectedImportFolderProfile != null)
			{
				ImportViewModel.ImportFolderProfiles.Remove(ImportViewModel.SelectedImportFolderProfile);
			}
		}

		/// <summary>
		/// Swaps the selected profile with its predecessor. The list is not bounds-checked here, so
		/// the selected profile must have a neighbour above it.
		/// </summary>
		private void MoveImportProfileUp()
		{
			if (ImportViewModel.ImportFileProfileSelected && ImportViewModel.SelectedImportFileProfile != null)
			{
				int index = ImportViewModel.ImportFileProfiles.IndexOf(ImportViewModel.SelectedImportFileProfile);
				Swap(ImportViewModel.ImportFileProfiles, index, index - 1);
			}
			else if (ImportViewModel.SelectedImportFolderProfile != null)
			{
				int index = ImportViewModel.ImportFolderProfiles.IndexOf(ImportViewModel.SelectedImportFolderProfile);
				Swap(ImportViewModel.ImportFolderProfiles, index, index - 1);
			}
		}

		/// <summary>
		/// Mirrors MoveImportProfileUp with the following item. The selected profile must not be
		/// the last one.
		/// </summary>
		private void MoveImportProfileDown()
		{
			if (ImportViewModel.ImportFileProfileSelected && ImportViewModel.SelectedImportFileProfile != null)
			{
				int index = ImportViewModel.ImportFileProfiles.IndexOf(ImportViewModel.SelectedImportFileProfile);
				Swap(ImportViewModel.ImportFileProfiles, index, index + 1);
			}
			else if (ImportViewModel.SelectedImportFolderProfile != null)
			{
				int index = ImportViewModel.ImportFolderProfiles.IndexOf(ImportViewModel.SelectedImportFolderProfile);
				Swap(ImportViewModel.ImportFolderProfiles, index, index + 1);
			}
		}

		/// <summary>
		/// Exchanges two entries in place through the list indexer, so the list's own notifications
		/// report the move.
		/// </summary>
		private static void Swap<T>(IList<T> list, int index1, int index2)
		{
			T temp = list[index1];
			list[index1] = list[index2];
			list[index2] = temp;
		}

		/// <summary>
		/// The dialog edits deep clones, so cancelling leaves the job's render profiles untouched.
		/// On OK, the edited clones replace the job's list. A null list is treated as empty.
		/// </summary>
		private void EditRenderProfiles()
		{
			var profiles = (_job.InputRenderProfiles ?? new List<RenderProfileConfiguration>())
				.Select(profile => profile.DeepClone())
				.ToList();

			using var dlg = new RenderProfile_Form(_appContext, profiles, _logger);

			_logger.LogInformation("Showing Render Profile form");

			if (dlg.ShowRenderProfileSettings(_jobEditor.GetWindowHandle()) == System.Windows.Forms.DialogResult.OK)
			{
				_job.InputRenderProfiles = profiles;
			}
		}

		/// <summary>
		/// File type lists are stored as pipe-joined strings. Splitting drops empty entries, so
		/// "a||b" becomes ["a","b"] and null becomes an empty array. The dialog edits the values by
		/// ref, and they are joined back only on OK. batch_behaviours starts as None and is never
		/// written to the job.
		/// </summary>
		private void EditFileTypes()
		{
			const string PIPE = "|";
			string[] seps = new string[] { PIPE };

			var formats_to_import = _job.FilesToImport?.Split(seps, StringSplitOptions.RemoveEmptyEntries) ??
			                        Array.Empty<string>();

			var formats_to_delete = _job.FilesToDelete?.Split(seps, StringSplitOptions.RemoveEmptyEntries) ??
			                        Array.Empty<string>();

			var batch_behaviours = UnsupportedFileActions.None;
			var treat_un_supported_files_as = _job.TreatUnsupportedFilesAs;

			using var dlg = new ImportFileType_Form(_appContext, _logger);

			_logger.LogInformation("Showing Import File Type Form");

			var result = dlg.ShowDialog(_jobEditor.GetWindowHandle(),
				ref formats_to_import,
				ref formats_to_delete,
				ref batch_behaviours,
				ref treat_un_supported_files_as,
				isBeingUsedInRestrictedScanView: false
			);

			_logger.LogInformation("Import File Type Form Closed");

			if (result == System.Windows.Forms.DialogResult.OK)
			{
				_job.FilesToImport = string.Join(PIPE, formats_to_import);
				_job.FilesToDelete = string.Join(PIPE, formats_to_delete);
				_job.TreatUnsupportedFilesAs = treat_un_supported_files_as;
			}
		}

		/// <summary>
		/// Works on deep clones like EditRenderProfiles. The job is updated only when the dialog
		/// invokes the save callback, which assigns the edited list. The OnImportComplete trigger
		/// is passed in.
		/// </summary>
		private void EditSearchAndRedactProfiles()
		{
			var profiles = (_job.RedactWordSearches ?? new List<RedactWordSearchConfiguration>())
				.Select(profile => profile.DeepClone())
				.ToList();

			_logger.LogInformation("Showing SearchAndRedactView");

			SearchAndRedactView.ShowAdminDialog(profiles,
				(List<RedactWordSearchConfiguration> search_profiles) =>
				{
					_logger.LogInformation("Saving search and redact profiles changes to Job");
					_job.RedactWordSearches = search_profiles;
				},
				_appContext,
				_jobEditor.GetWindowHandle(),
				RedactTriggers.OnImportComplete,
				_logger
			);
		}

		/// <summary>
		/// Placeholders in the stored folder are resolved to give the dialog a real starting path.
		/// The chosen folder is then stored literally, without placeholders. Errors are logged
		/// rather than rethrown.
		/// </summary>
		private void BrowseImportFolder()
		{
			try
			{
				var placeholderScribe = MakePlaceholderReplacer();

				var selected_folder = placeholderScribe.Replace(
					ImportViewModel.ImportFolder
				);

				if (OIFileDialog.BrowseForFolder(_jobEditor.GetWindowHandle(),
					    "Select input directory",
					    selected_folder,
					    out var new_selected_folder))
				{
					ImportViewModel.ImportFolder = new_selected_folder;
				}
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
			}
		}

		/// <summary>
		/// The default is CommonDataFolder\Input, with a \&lt;&lt;JOB&gt;&gt; token appended when
		/// per-job input folders are configured. If the folder already matches, only a log line is
		/// written.
		/// </summary>
		private void ResetImportFolder()
		{
			string input_folder = System.IO.Path.Combine(_appContext.CommonDataFolder, @"Input");

			if (_appContext.AppConfig.CreateInputJobFolders)
			{
				input_folder += @"\<<JOB>>";
			}

			if (ImportViewModel.ImportFolder == input_folder)
			{
				_logger.LogInformation("The job's input directory is already set to the default value");
				return;
			}

			_logger.LogInformation("Resetting this job's input directory '{ImportViewModel_ImportFolder:l}' back to the default value '{default_import_folder:l}'", ImportViewModel.ImportFolder, input_folder);

			ImportViewModel.ImportFolder = input_folder;
		}

		#endregion Import State

		#region Integration State

		/// <summary>
		/// These three presenters are created by LoadIntegrationTab and are null until it runs.
		/// </summary>
		public IntegrationSettingsPresenter ConnectionSettingsPresenter { get; private set; }
		public IntegrationSettingsPresenter OutputSettingsPresenter { get; private set; }
		public IntegrationSettingsPresenter LegacyImportSettingsPresenter { get; private set; }

		/// <summary>
		/// Initialises the Integration state.
		/// </summary>
		private void LoadIntegrationTab()
		{
			// Each call creates new presenters and adds another subscription to the view model's
			// PropertyChanged.
			IntegrationViewModel.UseImportFromEdrms = _job.ImportFromEdrms;
			IntegrationViewModel.CloseCommand = new DelegateCommand(CloseIntegrationTab);
			IntegrationViewModel.PropertyChanged += IntegrationViewModel_PropertyChanged;

			// Only the connection presenter also listens to SettingChanged. The output and legacy
			// import presenters handle browsing and changing only.
			ConnectionSettingsPresenter = new IntegrationSettingsPresenter(_logger);
			ConnectionSettingsPresenter.PropertyChanged += ConnectionSettingsPresenter_PropertyChanged;
			ConnectionSettingsPresenter.SettingBrowsing += ConnectionSettingsPresenter_SettingBrowsing;
			ConnectionSettingsPresenter.SettingChanging += ConnectionSettingsPresenter_SettingChanging;
			ConnectionSettingsPresenter.SettingChanged += ConnectionSettingsPresenter_SettingChanged;

			OutputSettingsPresenter = new IntegrationSettingsPresenter(_logger);
			OutputSettingsPresenter.PropertyChanged += OutputSettingsPresenter_PropertyChanged;
			OutputSettingsPresenter.SettingBrowsing += OutputSettingsPresenter_SettingBrowsing;
			OutputSettingsPresenter.SettingChanging += OutputSettingsPresenter_SettingChanging;

			LegacyImportSettingsPresenter = new IntegrationSettingsPresenter(_logger);
			LegacyImportSettingsPresenter.PropertyChanged += LegacyImportSettingsPresenter_PropertyChanged;
			LegacyImportSettingsPresenter.SettingBrowsing += LegacyImportSettingsPresenter_SettingBrowsing;
			LegacyImportSettingsPresenter.SettingChanging += LegacyImportSettingsPresenter_SettingChanging;

			// Authentication state is scoped to this job through its Uid.
			IntegrationViewModel.AuthenticationPresenter = new IntegrationAuthenticationPresenter(_appContext.ConnectorServices, _job.Meta.Uid, _logger, _userWaitableTaskExecutor);
		}

		/// <summary>
		/// Handles property changes in 
		/// <see cref="IntegrationViewModel"/>.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void IntegrationViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Action type changes are ignored while _selectingActionType is set. Profile selection
			// changes are ignored during LoadOutputIntegration, which loads settings itself, and
			// when no output integration exists, because loading connection settings needs one.
			switch (e.PropertyName)
			{
				case nameof(JobTypeIntegrationViewModel.UseImportFromEdrms):

					LoadLegacyImportSettings();
					break;

				case nameof(JobTypeIntegrationViewModel.OutputActionTypeId):

					if (!_selectingActionType)
					{
						LoadOutputActionType(IntegrationViewModel.OutputActionTypeId);
					}
					break;

				case nameof(JobTypeIntegrationViewModel.SelectedConnectionProfileId):

					if (!_selectingIntegration && _outputIntegration != null)
					{
						OnConnectionProfileSelectionChanged();
					}
					break;
			}
		}

		/// <summary>
		/// Handles a change to the selected connection profile.
		/// </summary>
		private void OnConnectionProfileSelectionChanged()
		{
			// The id is matched case-insensitively. First throws if no profile has that id.
			string connection_profile_id = IntegrationViewModel.SelectedConnectionProfileId;

			var connection_profile_item = IntegrationViewModel.ConnectionProfiles
				.First(p => string.Equals(p.Uid, connection_profile_id,
					StringComparison.CurrentCultureIgnoreCase));

			// The cached settings are dropped before reloading so that no stale settings from the
			// previous profile remain.
			_localConnectionSettings = null;
			_connectionProfileSettings = null;

			ConnectionSettingsPresenter.Clear();
			IntegrationViewModel.AuthenticationPresenter.Clear();
			IntegrationViewModel.IsDynamicConnectionProfile = connection_profile_item.IsDynamic;

			LoadConnectionSettings(connection_profile_item);
		}

		/// <summary>
		/// Loads the specified output integration and populates the view.
		/// </summary>
		/// <param name="integration_id"></param>
		private void LoadOutputIntegration(string integration_id)
		{
			// The flag is reset in finally, so an exception cannot leave selection handling
			// suppressed.
			_selectingIntegration = true;

			try
			{
				// Everything is cleared first, so an empty or non-output integration id leaves the
				// tab blank with IntegrationIsValid false.
				ConnectionSettingsPresenter.Clear();
				OutputSettingsPresenter.Clear();
				LegacyImportSettingsPresenter.Clear();
				IntegrationViewModel.AuthenticationPresenter.Clear();

				_outputIntegration = null;
				_localConnectionSettings = null;
				_connectionProfileSettings = null;
				_outputActionProvider = null;
				_legacyImportProvider = null;

				IntegrationViewModel.IntegrationName = string.Empty;
				IntegrationViewModel.IntegrationIsValid = false;
				IntegrationViewModel.ConnectionProfiles = new List<ConnectionProfileItem>();
				IntegrationViewModel.SelectedConnectionProfileId = string.Empty;
				IntegrationViewModel.DynamicConnectionProfileName = string.Empty;
				IntegrationViewModel.IsDynamicConnectionProfile = false;
				IntegrationViewModel.EnableConnectionSettings = false;

				if (!string.IsNullOrEmpty(integration_id) && _appContext.Integrations.IntegrationExistsFiltered(integration_id, IntegrationFilters.OutputOnly))
				{
					var context = CreateIntegrationContext();

					_outputIntegration = _appContext.Integrations.GetIntegration(_appContext,
						integration_id,
						context,
						IntegrationFilters.OutputOnly
					);

					var (profiles, profile) = _connectionProfilesHelper
						.GetProfilesAndSelectionForTarget(integration_id,
							_job.OutputConnectionProfileReference
						);

					IntegrationViewModel.IntegrationName = _outputIntegration.Name;
					IntegrationViewModel.IntegrationIsValid = true;
					IntegrationViewModel.ConnectionProfiles = profiles;
					// Setting this would normally fire OnConnectionProfileSelectionChanged, but
					// _selectingIntegration suppresses it, and LoadConnectionSettings runs
					// directly below instead.
					IntegrationViewModel.SelectedConnectionProfileId = profile.Uid;
					IntegrationViewModel.IsDynamicConnectionProfile = profile.IsDynamic;
					// Only a dynamic profile takes its display name from the job's stored
					// reference.
					IntegrationViewModel.DynamicConnectionProfileName = profile.IsDynamic
						? _job.OutputConnectionProfileReference.Name
						: string.Empty;

					LoadConnectionSettings(profile);
				}

				// The output action type and legacy import settings are loaded whether or not an
				// integration was found.
				LoadOutputActionType(_job.ConnectorOutputActionId);
				LoadLegacyImportSettings();
			}
			finally
			{
				_selectingIntegration = false;
			}
		}

		/// <summary>
		/// Loads connection settings for the given connection profile (in order of preference):
		/// 
		/// 1) If using local/request/none, populate with local/request/none settings
		/// 2) If using global/machine, populate with global/machine settings
		/// 
		/// 3) Populate with local/request/none settings
		/// </summary>
		/// <param name="connection_profile_item"></param>
		private void LoadConnectionSettings(
			ConnectionProfileItem connection_profile_item)
		{
			// Local (job-level) settings are always loaded, even when a profile's settings are
			// shown. RefreshIntegrationAuthenticationOptions compares against this instance by
			// reference.
			var context = CreateIntegrationContext();
			var local_settings_container = new ConnectionSettingsContainerBuilder()
				.ForJob(_job);

			_localConnectionSettings = _outputIntegration.LoadConnectionSettings(
				context,
				local_settings_container,
				validate: true
			);

			IIntegrationSettings settings;
			// None and dynamic profiles show the job's local settings. Any other profile id is
			// resolved through aliases, and if it cannot be resolved, the local settings are shown
			// instead.
			if (connection_profile_item.IsNone ||
			    connection_profile_item.IsDynamic)
			{
				settings = _localConnectionSettings;
			}
			else
			{
				var id = connection_profile_item.Uid;
				var uid = new ConnectionProfileLookup(_appContext.AppConfig.ConnectionProfiles)
					.FindAndResolveAlias(id);

				if (uid != null)
				{
					var connection_profile_container = new ConnectionSettingsContainerBuilder()
						.ForConnectionProfile(uid);

					_connectionProfileSettings = _outputIntegration.LoadConnectionSettings(
						context,
						connection_profile_container,
						validate: true
					);

					settings = _connectionProfileSettings;
				}
				else
				{
					settings = _localConnectionSettings;
				}
			}

			ConnectionSettingsPresenter.LoadSettings(settings);

			IntegrationViewModel.HasVisibleConnectionSettings = ConnectionSettingsPresenter
				.HasVisibleSettings;

			// Settings are editable only for the none profile. A dynamic or named profile displays
			// its settings read-only.
			IntegrationViewModel.EnableConnectionSettings = connection_profile_item.IsNone;

			RefreshIntegrationAuthenticationOptions();
		}

		/// <summary>
		/// Fetches authentication options from the current output integration,
		/// saved connection settings or output connection settings are used
		/// to determine what authentication options to display.
		/// </summary>
		private void RefreshIntegrationAuthenticationOptions()
		{
			// Authentication options appear only when the presenter holds the very instance in
			// _localConnectionSettings, which is the case for none, dynamic or unresolved
			// profiles. A resolved named profile clears them.
			if (_outputIntegration != null &&
			    ConnectionSettingsPresenter.Settings == _localConnectionSettings)
			{
				IntegrationViewModel.AuthenticationPresenter
					.Load(_outputIntegration,
						CreateIntegrationContext(),
						_localConnectionSettings);
			}
			else
			{
				IntegrationViewModel.AuthenticationPresenter.Clear();
			}
		}

		#endregion Integration State
	}
}
