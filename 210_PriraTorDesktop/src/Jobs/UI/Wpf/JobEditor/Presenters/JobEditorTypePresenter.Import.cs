/*
 * Loads a job's import settings into the import tab's view model, checks and writes them back, and
 * manages the two ordered lists of file and folder import profiles. LoadImportTabSettings copies
 * job values into ImportViewModel, builds one profile presenter per stored connector profile and
 * creates the tab's commands. It subscribes to the view model's change events last, so that
 * setting values during the load does not trigger them. SaveImportTabSettings corrects a few
 * conflicting values before copying everything back onto _job. The same partial class also fetches
 * server ID counters, opens the render, file type and search-and-redact dialogs on cloned data,
 * and wires up the integration tab's settings presenters.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Connectors.WellKnown.Constants;
using PriraTor.Core.Connectors.WellKnown.Integrations;
using PriraTor.Core.Integrations;
using PriraTor.Desktop.Dialogs;
using PriraTor.Desktop.Integrations.UI.Wpf;
using PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels;
using PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.Views;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.Windows;
using PriraTor.Desktop.UI.Wpf.Presenters;
using PriraTor.Desktop.UI.Wpf.Views;
using PriraTor.Kfis;
using PriraTor.Ocr;
using PriraTor.Placeholders;
using PriraTor.Settings;
using PriraTor.Settings.Serialisers;
using PriraTor.Uploads;
using PriraTor.Uploads.Configurations.Models.Ocr;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows;
using PriraTor.Windows.Native;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.Presenters
{
    internal partial class JobEditorTypePresenter : PresenterBaseDeprecated<JobTypeViewModel, System.Windows.Controls.UserControl>, IJobEditorTypePresenter
    {
        /// <summary>
        /// Asks the ID counter service for fresh counters and rebuilds the shared option list when
        /// the update reports success. Any exception is logged and swallowed, so callers never see
        /// a failure. If the service call throws, IdCounterUpdateMessage stays null.
        /// </summary>
        public async System.Threading.Tasks.Task RefreshServerIdCounters()
        {
            _logger.LogTrace("Refreshing server ID counters");
            try
            {
                // The message is cleared first, so a message from an earlier refresh is not shown
                // while this one is running.
                IdentifiersViewModel.IdCounterUpdateMessage = null;
                var result = await _appContext.IdCounterService.UpdateIDCountersFromServerAsync(false);
                IdentifiersViewModel.IdCounterUpdateMessage = _appContext.IdCounterService.IDCounterUpdateMessage;
                if (result)
                {
                    // The current selections are passed in so that a counter name the server no
                    // longer lists is kept as a NotFound option and does not disappear.
                    var counters = BuildServerIdCounterList(IdentifiersViewModel.SelectedBatchIdCounter, IdentifiersViewModel.SelectedDocumentIdCounter);
                    // Each selection is read before its list is replaced and written back
                    // afterwards, so the same value stays chosen even if assigning the list resets
                    // the bound selection. Both properties receive the same list instance.
                    var selectedBatch = IdentifiersViewModel.SelectedBatchIdCounter;
                    IdentifiersViewModel.BatchIdCounters = counters;
                    IdentifiersViewModel.SelectedBatchIdCounter = selectedBatch;
                    var selectDocument = IdentifiersViewModel.SelectedDocumentIdCounter;
                    IdentifiersViewModel.DocumentIdCounters = counters;
                    IdentifiersViewModel.SelectedDocumentIdCounter = selectDocument;
                }
            }
            catch(Exception exception)
            {
                _logger.LogError(exception, "{exception}", exception);
            }
        }

        /// <summary>
        /// Builds the choices for the batch and document counter pickers. "(none)" with an empty
        /// value always comes first, followed by the server's names in the order given. A null name
        /// list counts as empty. Server names are not de-duplicated.
        /// </summary>
        private List<IdCounterOption> BuildServerIdCounterList(string batch_id_counter, string document_id_counter)
        {
            var server_id_counters = new List<IdCounterOption>
            {
                new IdCounterOption { Name = "(none)", Value = string.Empty }
            };
            foreach (var id in _appContext.IdCounterService.IDCounterNames ?? Array.Empty<string>())
            {
                server_id_counters.Add(new IdCounterOption { Name = id, Value = id });
            }
            // Matching ignores case under the current culture. For example, with server names
            // ["BATCH", "DOC"], a batch selection "batch" matches and is not added again. A
            // document selection "Old" is appended with NotFound set. Empty selections are
            // skipped.
            if (!string.IsNullOrEmpty(batch_id_counter) && !server_id_counters.Any(c => string.Equals(c.Value, batch_id_counter, StringComparison.CurrentCultureIgnoreCase)))
            {
                server_id_counters.Add(new IdCounterOption { Name = batch_id_counter, Value = batch_id_counter, NotFound = true });
            }
            // This check runs after the batch entry may have been appended. If the batch and
            // document selections are the same missing name, it is therefore added only once.
            if (!string.IsNullOrEmpty(document_id_counter) && !server_id_counters.Any(c => string.Equals(c.Value, document_id_counter, StringComparison.CurrentCultureIgnoreCase)))
            {
                server_id_counters.Add(new IdCounterOption { Name = document_id_counter, Value = document_id_counter, NotFound = true });
            }
            return server_id_counters;
        }

        private bool CanAddNewImportProfile()
        {
            return ImportViewModel.ImportFileSourcesSelected || ImportViewModel.ImportFolderSourcesSelected;
        }

        private bool CanDeleteImportProfile()
        {
            return ImportViewModel.ImportFileProfileSelected || ImportViewModel.ImportFolderProfileSelected;
        }

        /// <summary>
        /// IndexOf returns -1 when the selected presenter is not in the list, which also fails the
        /// "&gt; 0" test. The file list is checked before the folder list.
        /// </summary>
        private bool CanMoveImportProfileUp()
        {
            if (ImportViewModel.ImportFileProfileSelected)
            {
                var index = ImportViewModel.ImportFileProfiles.IndexOf(ImportViewModel.SelectedImportFileProfile);
                return index > 0;
            }
            else if (ImportViewModel.ImportFolderProfileSelected)
            {
                var index = ImportViewModel.ImportFolderProfiles.IndexOf(ImportViewModel.SelectedImportFolderProfile);
                return index > 0;
            }
            return false;
        }

        /// <summary>
        /// Allows a move only for an item that is present and not last. For example, with 3
        /// profiles, index 2 gives 2 &lt; 2, which is false.
        /// </summary>
        private bool CanMoveImportProfileDown()
        {
            if (ImportViewModel.ImportFileProfileSelected)
            {
                var index = ImportViewModel.ImportFileProfiles.IndexOf(ImportViewModel.SelectedImportFileProfile);
                return index > -1 && index < ImportViewModel.ImportFileProfiles.Count - 1;
            }
            else if (ImportViewModel.ImportFolderProfileSelected)
            {
                var index = ImportViewModel.ImportFolderProfiles.IndexOf(ImportViewModel.SelectedImportFolderProfile);
                return index > -1 && index < ImportViewModel.ImportFolderProfiles.Count - 1;
            }
            return false;
        }

        /// <summary>
        /// Copies the two processing switches to the parent view model before
        /// UpdateProfilingOptions runs, so that call sees the current modes.
        /// </summary>
        private void UpdateImportModes()
        {
            ViewModel.FileImportEnabled = ImportViewModel.ImportFileProcessingEnabled;
            ViewModel.FolderImportEnabled = ImportViewModel.ImportFolderProcessingEnabled;
            UpdateProfilingOptions();
        }

        /// <summary>
        /// A text delimiter applies only to CSV and INDEX sources. Import zone exceptions apply to
        /// every source type except NO_INDEX, and SaveImportTabSettings also turns them off for
        /// NO_INDEX.
        /// </summary>
        private void UpdateIndexFileOptions()
        {
            ImportViewModel.AllowsTextDelimiter = ImportViewModel.IndexFileType == SourceType.CSV || ImportViewModel.IndexFileType == SourceType.INDEX;
            ImportViewModel.AllowsImportZoneExceptions = ImportViewModel.IndexFileType != SourceType.NO_INDEX;
        }

        private void ImportViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ImportViewModel.ImportFileProcessingEnabled):
                case nameof(ImportViewModel.ImportFolderProcessingEnabled):
                    UpdateImportModes();
                    break;
                case nameof(ImportViewModel.IndexFileType):
                    UpdateIndexFileOptions();
                    break;
                // A change to any of the four selection flags re-queries all four profile
                // commands, because their CanExecute methods read these flags.
                case nameof(ImportViewModel.ImportFileSourcesSelected):
                case nameof(ImportViewModel.ImportFileProfileSelected):
                case nameof(ImportViewModel.ImportFolderSourcesSelected):
                case nameof(ImportViewModel.ImportFolderProfileSelected):
                    ImportViewModel.ImportProfileAddCommand.RaiseCanExecuteChanged();
                    ImportViewModel.ImportProfileDeleteCommand.RaiseCanExecuteChanged();
                    ImportViewModel.ImportProfileUpCommand.RaiseCanExecuteChanged();
                    ImportViewModel.ImportProfileDownCommand.RaiseCanExecuteChanged();
                    break;
            }
        }

        /// <summary>
        /// Returns true when every value was loaded. On an exception it logs and returns false, and
        /// any fields already assigned keep their new values.
        /// </summary>
        private bool LoadImportTabSettings()
        {
            try
            {
                // The tab is hidden when the editor is set up to show only the restricted scan
                // tab.
                ImportViewModel.TabVisible = !_jobEditor.SetupParams.OnlyShowRestrictedScanTab;
                ImportViewModel.DeleteFileAfterImporting = _job.DeleteFileAfterImporting;
                ImportViewModel.DeleteFileAfterProfiling = _job.DeleteImportFileAfterProfiling;
                ImportViewModel.FileCacheLimit = _job.ImportFolderFileCacheLimit;
                ImportViewModel.ImportFileEnhancementProfile = _job.ImportFileEnhancementProfile;
                ImportViewModel.ImportFileProcessingEnabled = _job.EnableImportFileProcessing;
                ImportViewModel.ImportFileSortMode = _job.ImportFolderFileSortMode;
                // The extension method supplies a default folder when the job has none stored.
                // SaveImportTabSettings uses the matching setter to store an empty value again
                // when the default is chosen.
                ImportViewModel.ImportFolder = _job.GetDefInputDirectoryOrDefault(_appContext);
                ImportViewModel.ImportFolderEnhancementProfile = _job.ImportFolderEnhancementProfile;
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
                var search_and_redact_profile_license_fee_applies = _appContext.License.LicensedForComplianceSearch;
                
                // The description shows " [NOT LICENSED]" only when the licence lacks compliance
                // search. The dialog command is still created either way.
                ImportViewModel.SearchAndRedactProfilesDescription = "Configure search and redact profiles." + (search_and_redact_profile_license_fee_applies ? string.Empty : " [NOT LICENSED]");

                // The lists are cleared before they are filled, so loading again does not
                // duplicate presenters. Each presenter wraps one stored connector profile in job
                // order.
                ImportViewModel.ImportFileProfiles.Clear();
                foreach (var profile in _job.ImportFileConnectorProfiles)
                {
                    var profilePresenter = new JobEditorImportFileProfilePresenter(this, profile, _appContext, _logger, _userWaitableTaskExecutor);
                    ImportViewModel.ImportFileProfiles.Add(profilePresenter);
                }
                ImportViewModel.ImportFileProcessingExpanded = true;
                ImportViewModel.ImportFileSourcesExpanded = true;

                ImportViewModel.ImportFolderProfiles.Clear();
                foreach (var profile in _job.ImportFolderConnectorProfiles)
                {
                    var profilePresenter = new JobEditorImportFolderProfilePresenter(this, profile, _appContext, _logger, _userWaitableTaskExecutor);
                    ImportViewModel.ImportFolderProfiles.Add(profilePresenter);
                }
                ImportViewModel.ImportFolderProcessingExpanded = true;
                ImportViewModel.ImportFolderSourcesExpanded = true;

                // Both source lists are hidden under a Lite licence.
                ImportViewModel.ImportFileSourcesVisible = !_appContext.License.IsLite;
                ImportViewModel.ImportFolderSourcesVisible = !_appContext.License.IsLite;

                ImportViewModel.License = new LicenseViewModel
                {
                    IsPro = _appContext.License.IsPro,
                    IsLite = _appContext.License.IsLite
                };

                // The command objects are replaced on each load. The change handler calls
                // RaiseCanExecuteChanged on the instances present when it runs.
                ImportViewModel.ImportProfileAddCommand = new DelegateCommand(AddNewImportProfile, CanAddNewImportProfile);
                ImportViewModel.ImportProfileDeleteCommand = new DelegateCommand(DeleteImportProfile, CanDeleteImportProfile);
                ImportViewModel.ImportProfileUpCommand = new DelegateCommand(MoveImportProfileUp, CanMoveImportProfileUp);
                ImportViewModel.ImportProfileDownCommand = new DelegateCommand(MoveImportProfileDown, CanMoveImportProfileDown);
                ImportViewModel.EditRenderProfilesCommand = new DelegateCommand(EditRenderProfiles);
                ImportViewModel.EditFileTypesCommand = new DelegateCommand(EditFileTypes);
                ImportViewModel.EditSearchAndRedactProfilesCommand = new DelegateCommand(EditSearchAndRedactProfiles);
                ImportViewModel.BrowseImportFolderCommand = new DelegateCommand(BrowseImportFolder);
                ImportViewModel.ResetImportFolderCommand = new DelegateCommand(ResetImportAndOutputFolder);

                // These are called directly because the change handler is not attached yet. The
                // values assigned above therefore have not yet updated the dependent options.
                UpdateImportModes();
                UpdateIndexFileOptions();

                // Attached last, so that none of the assignments above cause updates or command
                // re-queries part way through the load.
                ImportViewModel.PropertyChanged += ImportViewModel_PropertyChanged;

                return true;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "{exception}", e);
            }
            return false;
        }

        /// <summary>
        /// Corrects conflicting values in the view model, copies them to _job and saves each
        /// profile presenter. Returns false as soon as a profile's Save reports failure. At that
        /// point the job's profile list holds only the profiles saved before the failing one.
        /// </summary>
        private bool SaveImportTabSettings()
        {
            try
            {
                ImportViewModel.ErrorsClear();
                // Zone exceptions need an index file, so they are turned off and a warning is
                // logged when the type is NO_INDEX.
                if (ImportViewModel.ImportZoneExceptions && ImportViewModel.IndexFileType == SourceType.NO_INDEX)
                {
                    _logger.LogWarning("Import Zone Exceptions has been turned off because no index file will be imported.");
                    ImportViewModel.ImportZoneExceptions = false;
                }
                // Values above 999 are capped. For example, 1500 is saved as 999 and written back
                // to the view model, so the tab shows the capped value.
                if (ImportViewModel.ImportFolderPollingInterval > 999)
                {
                    _logger.LogWarning("Reducing the import folder polling interval becuase it exceeds the maximumum value of {interval}.", 999);
                    ImportViewModel.ImportFolderPollingInterval = 999;
                }
                // Prompting for the next file is cleared when folder processing is off.
                if (ImportViewModel.ImportFolderPromptForNextFile && !ImportViewModel.ImportFolderProcessingEnabled)
                {
                    ImportViewModel.ImportFolderPromptForNextFile = false;
                }
                _job.SetDefInputDirectoryOrEmptyIfDefault(_appContext, ImportViewModel.ImportFolder);
                _job.InputSource = ImportViewModel.IndexFileType;
                _job.ImportFileTextDelimiter = ImportViewModel.TextDelimiter;
                _job.ImportZoneExceptions = ImportViewModel.ImportZoneExceptions;
                _job.EnableImportFileProcessing = ImportViewModel.ImportFileProcessingEnabled;
                _job.ImportFromEdrms = ImportViewModel.ImportFromEdrms;
                _job.DeleteFileAfterImporting = ImportViewModel.DeleteFileAfterImporting;
                _job.DeleteImportFileAfterProfiling = ImportViewModel.DeleteFileAfterProfiling;
                _job.ImportFileEnhancementProfile = ImportViewModel.ImportFileEnhancementProfile;

                // The job's list is rebuilt from the presenters in their displayed order, so
                // reordering and deletions in the tab are saved.
                _job.ImportFileConnectorProfiles.Clear();
                foreach (var profile in ImportViewModel.ImportFileProfiles)
                {
                    var result = profile.Save();
                    if (!result.success)
                        return false;
                    _job.ImportFileConnectorProfiles.Add(result.profile);
                }

                _job.EnableInputQueuePolling = ImportViewModel.ImportFolderProcessingEnabled;
                _job.KeepPolling = ImportViewModel.ImportFolderKeepPolling;
                _job.PollingInterval = ImportViewModel.ImportFolderPollingInterval;
                _job.ImportFolderEnhancementProfile = ImportViewModel.ImportFolderEnhancementProfile;
                // The depth encoding is 0 when subfolders are not included, 1 for a single level,
                // and -1 for unlimited depth.
                if (ImportViewModel.IncludeSubFolders)
                {
                    _job.MaximumFolderImportDepth = ImportViewModel.ImportFolderInfiniteDepth ? (-1) : 1;
                }
                else
                {
                    _job.MaximumFolderImportDepth = 0;
                }
                _job.RemoveEmptySubDirectories = ImportViewModel.ImportFolderRemoveEmptySubFolders;
                _job.PromptForNextSubFolder = ImportViewModel.ImportFolderPromptForNextSubFolders;
                _job.ImportFolderFileCacheLimit = ImportViewModel.FileCacheLimit;
                _job.PromptForNextFile = ImportViewModel.ImportFolderPromptForNextFile;
                // ImportFileSortMode is stored in ImportFolderFileSortMode. LoadImportTabSettings
                // reads it back from the same job property, so the two methods agree.
                _job.ImportFolderFileSortMode = ImportViewModel.ImportFileSortMode;
                _job.ImportFolderFolderSortMode = ImportViewModel.ImportFolderSortMode;

                _job.ImportFolderConnectorProfiles.Clear();
                foreach (var profile in ImportViewModel.ImportFolderProfiles)
                {
                    var result = profile.Save();
                    if (!result.success)
                        return false;
                    _job.ImportFolderConnectorProfiles.Add(result.profile);
                }

                return true;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "{exception}", e);
            }
            return false;
        }

        /// <summary>
        /// Adds to whichever list's source node is selected, checking the file list first. The name
        /// counts from the list's current size: with 2 profiles the new one is "Import profile #3".
        /// After a deletion, a number can repeat.
        /// </summary>
        private void AddNewImportProfile()
        {
            if (ImportViewModel.ImportFileSourcesSelected)
            {
                var newprofile = ImportConnectorProfile.CreateNew();
                var newpresenter = new JobEditorImportFileProfilePresenter(this, newprofile, _appContext, _logger, _userWaitableTaskExecutor);
                newpresenter.ViewModel.Name = $"Import profile #{ImportViewModel.ImportFileProfiles.Count + 1}";
                newpresenter.ViewModel.Enabled = true;
                // ConnectorIsValid starts as false for the new profile. The new presenter is then
                // selected, so the tab shows it at once.
                newpresenter.ViewModel.ConnectorIsValid = false;
                ImportViewModel.ImportFileProfiles.Add(newpresenter);
                ImportViewModel.SelectedImportFileProfile = newpresenter;
                return;
            }

            if (ImportViewModel.ImportFolderSourcesSelected)
            {
                var newprofile = ImportConnectorProfile.CreateNew();
                var newpresenter = new JobEditorImportFolderProfilePresenter(this, newprofile, _appContext, _logger, _userWaitableTaskExecutor);
                newpresenter.ViewModel.Name = $"Import profile #{ImportViewModel.ImportFolderProfiles.Count + 1}";
                newpresenter.ViewModel.Enabled = true;
                newpresenter.ViewModel.ConnectorIsValid = false;
                ImportViewModel.ImportFolderProfiles.Add(newpresenter);
                ImportViewModel.SelectedImportFolderProfile = newpresenter;
                return;
            }
        }

        private void DeleteImportProfile()
        {
            // The file list is used only while a file profile is the active selection, so a
            // selection left in the file list does not take the place of a folder profile.
            if (ImportViewModel.ImportFileProfileSelected && ImportViewModel.SelectedImportFileProfile != null)
            {
                ImportViewModel.ImportFileProfiles.Remove(ImportViewModel.SelectedImportFileProfile);
                return;
            }
            // This branch does not check ImportFolderProfileSelected. It acts on any non-null
            // folder selection whenever the file branch did not apply.
            if (ImportViewModel.SelectedImportFolderProfile != null)
            {
                ImportViewModel.ImportFolderProfiles.Remove(ImportViewModel.SelectedImportFolderProfile);
                return;
            }
        }

        /// <summary>
        /// Relies on CanMoveImportProfileUp having allowed the command, which means the selected
        /// item is present and not first.
        /// </summary>
        private void MoveImportProfileUp()
        {
            if (ImportViewModel.ImportFileProfileSelected && ImportViewModel.SelectedImportFileProfile != null)
            {
                var index = ImportViewModel.ImportFileProfiles.IndexOf(ImportViewModel.SelectedImportFileProfile);
                Swap(ImportViewModel.ImportFileProfiles, index, index - 1);
                return;
            }
            if (ImportViewModel.SelectedImportFolderProfile != null)
            {
                var index = ImportViewModel.ImportFolderProfiles.IndexOf(ImportViewModel.SelectedImportFolderProfile);
                Swap(ImportViewModel.ImportFolderProfiles, index, index - 1);
                return;
            }
        }

        /// <summary>
        /// Relies on CanMoveImportProfileDown having allowed the command, which means the selected
        /// item is present and not last.
        /// </summary>
        private void MoveImportProfileDown()
        {
            if (ImportViewModel.ImportFileProfileSelected && ImportViewModel.SelectedImportFileProfile != null)
            {
                var index = ImportViewModel.ImportFileProfiles.IndexOf(ImportViewModel.SelectedImportFileProfile);
                Swap(ImportViewModel.ImportFileProfiles, index, index + 1);
                return;
            }
            if (ImportViewModel.SelectedImportFolderProfile != null)
            {
                var index = ImportViewModel.ImportFolderProfiles.IndexOf(ImportViewModel.SelectedImportFolderProfile);
                Swap(ImportViewModel.ImportFolderProfiles, index, index + 1);
                return;
            }
        }

        /// <summary>
        /// Exchanges two items through the list's indexer, so the list keeps the same count and
        /// instance.
        /// </summary>
        private static void Swap<T>(System.Collections.Generic.IList<T> list, Int32 index1, Int32 index2)
        {
            var temp = list[index1];
            list[index1] = list[index2];
            list[index2] = temp;
        }

        /// <summary>
        /// The dialog edits deep clones, so cancelling leaves the job's render profiles untouched.
        /// On OK, the edited clone list replaces the job's list. A null list on the job starts as
        /// an empty list.
        /// </summary>
        private void EditRenderProfiles()
        {
            using (var formRenderProfile = new RenderProfile_Form(_appContext, _logger))
            {
                _logger.LogInformation("Showing Render Profile form");

                var renderProfileSettings = (_job.InputRenderProfiles ?? new List<RenderProfileConfiguration>())
                                           .Select(profile => profile.DeepClone())
                                           .ToList();

                var result = formRenderProfile.ShowRenderProfileSettings(renderProfileSettings, _jobEditor.GetWindowHandle());
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    _job.InputRenderProfiles = renderProfileSettings;
                }
            }
        }

        /// <summary>
        /// The job stores the import and delete patterns as pipe-separated strings. Empty entries
        /// are dropped when splitting: "*.pdf||*.tif" becomes two entries. A null string stays
        /// null. On OK the lists are joined with "|" again.
        /// </summary>
        private void EditFileTypes()
        {
            var separator = "|";
            var separators = new string[] { separator };
            var filesToImport = _job.FilesToImport?.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            var filesToDelete = _job.FilesToDelete?.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            var ignoredFileBehavior = UnsupportedFileActions.Nothing;
            var unsupportedFileFormat = _job.TreatUnsupportedFilesAs;

            using (var formImportFileType = new ImportFileType_Form(_appContext, _logger))
            {
                _logger.LogInformation("Showing Import File Type Form");

                // The arrays and the unsupported-file setting are passed by ref, so the dialog's
                // edits come back through these locals.
                var result = formImportFileType.ShowDialog(_jobEditor.GetWindowHandle(), ref filesToImport, ref filesToDelete, ref ignoredFileBehavior, ref unsupportedFileFormat, false);

                _logger.LogInformation("Import File Type Form Closed");

                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    _job.FilesToImport = string.Join(separator, filesToImport);
                    _job.FilesToDelete = string.Join(separator, filesToDelete);
                    _job.TreatUnsupportedFilesAs = unsupportedFileFormat;
                }
            }
        }

        /// <summary>
        /// The dialog receives deep clones. The job's list is replaced only through the callback,
        /// which receives the edited list.
        /// </summary>
        private void EditSearchAndRedactProfiles()
        {
            var searchProfiles = (_job.RedactWordSearches ?? new List<RedactWordSearchConfiguration>())
                                    .Select(profile => profile.DeepClone())
                                    .ToList();

            _logger.LogInformation("Showing SearchAndRedactView");

            SearchAndRedactView.ShowAdminDialog(
                searchProfiles,
                (List<RedactWordSearchConfiguration> search_profiles) => 
                { 
                    _logger.LogInformation("Saving search and redact profiles changes to Job");
                    _job.RedactWordSearches = search_profiles; 
                },
                _appContext,
                _jobEditor.GetWindowHandle(),
                relation: RedactTriggers.IndividualDocument,
                logger: _logger);
        }

        private void BrowseImportFolder()
        {
            try
            {
                // Placeholders are expanded only to give the dialog a real starting folder. The
                // selected path is stored exactly as the dialog returns it.
                string current_directory = MakePlaceholderReplacer().Replace(ImportViewModel.ImportFolder);

                string selected_directory;

                // Show a folder selection dialog
                bool success = OIFileDialog.BrowseForFolder(_jobEditor.GetWindowHandle(), "Select input directory", current_directory, out selected_directory);

                if (success)
                {
                    ImportViewModel.ImportFolder = selected_directory;
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "{exception}", e);
            }
        }

        /// <summary>
        /// Builds the default folder as CommonDataFolder\Input, adding \&lt;&lt;JOB&gt;&gt; when
        /// per-job input folders are configured. For example, "C:\Data" gives
        /// "C:\Data\Input\&lt;&lt;JOB&gt;&gt;". The comparison is an exact, case-sensitive string
        /// match, so a value differing only in case is still reset.
        /// </summary>
        private void ResetImportFolder()
        {
            var default_folder = System.IO.Path.Combine(_appContext.CommonDataFolder, "Input");
            if (_appContext.AppConfig.CreateInputJobFolders)
            {
                default_folder += @"\" + @"<<JOB>>";
            }

            if (ImportViewModel.ImportFolder == default_folder)
            {
                _logger.LogInformation("The job's input directory is already set to the default value");
            }
            else
            {
                _logger.LogInformation("Resetting this job's input directory '" + ImportViewModel.ImportFolder + "' back to the default value '" + default_folder + "'");
                ImportViewModel.ImportFolder = default_folder;
            }
        }

        public IntegrationSettingsPresenter ConnectionSettingsPresenter { get; private set; }

        public IntegrationSettingsPresenter OutputSettingsPresenter { get; private set; }

        public IntegrationSettingsPresenter LegacyImportSettingsPresenter { get; private set; }

        /// <summary>
        /// Creates three separate settings presenters and an authentication presenter for the job's
        /// UID. Of the three, only the connection presenter subscribes to SettingChanged.
        /// </summary>
        private void LoadIntegrationTab()
        {
            IntegrationViewModel.UseImportFromEdrms = _job.ImportFromEdrms;
            IntegrationViewModel.CloseCommand = new DelegateCommand(CloseIntegrationTab);
            IntegrationViewModel.PropertyChanged += IntegrationViewModel_PropertyChanged;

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

            IntegrationViewModel.AuthenticationPresenter = new IntegrationAuthenticationPresenter(_appContext.ConnectorServices, _job.Meta.Uid, _logger, _userWaitableTaskExecutor);
        }

        private void IntegrationViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case nameof(IntegrationViewModel.UseImportFromEdrms):
                    LoadLegacyImportSettings();
                    break;
                // While _selectingActionType is set, changes to the action type are ignored.
                // Setting the property under that flag therefore does not reload the action type.
                case nameof(IntegrationViewModel.OutputActionTypeId):
                    if (!_selectingActionType)
                    {
                        LoadOutputActionType(IntegrationViewModel.OutputActionTypeId);
                    }
                    break;
                case nameof(IntegrationViewModel.SelectedConnectionProfileId):
                    // The profile change is handled only when a profile is not already being
                    // selected and an output integration exists. Otherwise the change is ignored.
                    if (!_selectingIntegration && (_outputIntegration != null))
                    {
                        OnConnectionProfileSelectionChanged();
                    }
                    break;
            }
        }
    }
}
