/*
 * Moves settings between the running application's configuration and a configuration file in
 * another folder, in one of three modes chosen in the combo box: a whole backup or restore, all
 * listed items, or hand-picked items. Two tree views show the two sides; moving a node restyles
 * it, and the restyled child nodes of the target tree are what the transfer reads back as the
 * selection. The transfer runs on a BackgroundWorker that merges configuration collections, copies
 * data folders and reports progress through a shared status message. A full restore swaps the live
 * config file first and keeps a copy for rollback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Validation;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Settings;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.JobButtons;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.IO;
using PriraTor.Settings;
using PriraTor.Settings.Serialisers.IniSerialisers;
using PriraTor.Windows.Native;
using PriraTor.Windows.WinForms.Controls;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;
using CustomMessageBoxIcons = PriraTor.Desktop.Dialogs.CustomMessageBox_Dialog.CustomMessageBoxIcons;

namespace PriraTor.Desktop.Dialogs;

internal partial class ImportExport_Form : FenveTia
{
    #region Private Variables

    /// <summary>
    /// Fixed name of the rollback copy that a full restore writes next to the live config file;
    /// each restore overwrites it, and every rollback path copies it back over the live file.
    /// </summary>
    private const string CONFIG_BACKUP_FILE = "PriraTor_Backup.cfg";
    /// <summary>
    /// Timestamped backup name: the local date and time to the second in yyyyMMdd_HHmmss form, an
    /// underscore, then the original file name, so backups of the same file sort by time; two made
    /// within the same second share a name and the later copy overwrites the earlier.
    /// </summary>
    private const string CONFIG_BACKUP_FORMAT = "{0:yyyyMMdd_HHmmss}_{1}";
    /// <summary>
    /// License file name looked for beside an imported config file; it is copied in only when no
    /// license exists beside the live config file.
    /// </summary>
    private const string LICENSE_FILE = "PriraTor.lic";

    /// <summary>
    /// Root node names; each is both the Name key and the Text of a root node in both trees, so
    /// every lookup such as Nodes[JOBS_NODE_NAME] depends on these exact strings. LOOKUPS_NODE_NAME
    /// also serves as the lookups subfolder name inside an external folder.
    /// </summary>
    private const string CONNECTION_PROFILES_NODE_NAME = "Connection Profiles";
    private const string JOBS_NODE_NAME = "Jobs";
    private const string KFIS_NODE_NAME = "KFIs";
    private const string ROUTES_NODE_NAME = "Routes";
    private const string UPLOADS_NODE_NAME = "Uploads";
    private const string REPORTS_NODE_NAME = "Reports";
    private const string BARCODES_NODE_NAME = "Barcodes";
    private const string LOOKUPS_NODE_NAME = "Lookups";

    /// <summary>
    /// Subfolders, relative to both the application's common data folder and the external folder,
    /// whose files are copied wholesale; the two job button entries contain a backslash, so each
    /// names a nested folder under Job Buttons.
    /// </summary>
    private static class DataFolders
    {
        public const string Dictionaries = "Dictionaries";
        public const string JobButtonPageLogos = @"Job Buttons\Pages";
        public const string JobButtonColumnLogos = @"Job Buttons\Columns";
        public const string Lookups = "Lookups";
        public const string Templates = "Templates";
        public const string Resources = "Resources";
    }

    /// <summary>
    /// Selection marks carried by tree nodes through font weight and colour alone, with no separate
    /// flag: SetNodeStyle writes them and IsNodeStyle reads them back. Both trees get a bold font
    /// on Load, so a node whose own NodeFont is null inherits bold.
    /// </summary>
    private enum NodeStyle
    {
        /// <summary>
        /// Regular-weight black: an item not chosen for transfer. AddNodeArray creates nodes in
        /// this style, and unmarking returns them to it.
        /// </summary>
        StyleExisting,
        /// <summary>
        /// Bold black: chosen, and no node with that key existed in the target tree, so a new
        /// target node was added for it.
        /// </summary>
        StyleAppend,
        /// <summary>
        /// Bold blue: chosen, and a node with the same key already existed in the target tree.
        /// </summary>
        StyleOverwrite,
    }

    /// <summary>
    /// Order matches the three combo box entries added in SetupForm, because ApplyWorkerOptions
    /// casts SelectedIndex straight to this type: index 0 is Full, 1 is AllItems, 2 is
    /// SelectedItems.
    /// </summary>
    private enum TransferType
    {
        Full,
        AllItems,
        SelectedItems,
    }

    /// <summary>
    /// Snapshot of the chosen mode, taken on the UI thread just before the worker starts, so code
    /// running in DoWork can branch on TransferType without reading the combo box.
    /// </summary>
    private class WorkerOptions
    {
        public TransferType TransferType;
    }

    /// <summary>
    /// Names of target-tree children marked for transfer, one list per root category, built by
    /// GetAllSelectedItems. TransferReferencedNode adds names to these lists as it follows
    /// references, which is also how it recognises items it has already visited.
    /// </summary>
    private class SelectedItems
    {
        public List<string> ConnectionProfiles { get; set; } = null!;
        public List<string> Jobs { get; set; } = null!;
        public List<string> Kfis { get; set; } = null!;
        public List<string> Uploads { get; set; } = null!;
        public List<string> Routes { get; set; } = null!;
        public List<string> Reports { get; set; } = null!;
        public List<string> Barcodes { get; set; } = null!;
        public List<string> Lookups { get; set; } = null!;
    }

    /// <summary>
    /// Pairs a deserialised configuration with the INI file object it was read from or will be
    /// saved to, and exposes its collections under the tree's category names, so the source and
    /// target sides are handled the same way whichever direction the transfer runs.
    /// </summary>
    private class SettingItems
    {
        /// <summary>
        /// Both arguments are required; a null throws here rather than later in the middle of a
        /// merge.
        /// </summary>
        public SettingItems(ApplicationConfiguration app_config, IConfigFile config_file)
        {
            AppSettings = app_config ?? throw new ArgumentNullException(nameof(app_config));
            ConfigFile = config_file ?? throw new ArgumentNullException(nameof(config_file));
        }

        public ApplicationConfiguration AppSettings { get; }
        public IConfigFile ConfigFile { get; }

        public PrimaryConfigurationCollection<ConnectionProfileConfiguration> ConnectionProfiles
            => AppSettings.ConnectionProfiles;

        public PrimaryConfigurationCollection<JobConfiguration> Jobs => AppSettings.Jobs;
        public PrimaryConfigurationCollection<KfiConfiguration> Kfis => AppSettings.Kfis;
        public PrimaryConfigurationCollection<UploadConfiguration> Uploads => AppSettings.Uploads;
        public PrimaryConfigurationCollection<RouteConfiguration> Routes => AppSettings.Routes;
        public PrimaryConfigurationCollection<ReportConfiguration> Reports => AppSettings.Reports;

        public PrimaryConfigurationCollection<BarcodePrintTemplateConfiguration> Barcodes =>
            AppSettings.BarcodePrintTemplates;

        /// <summary>
        /// Both this setter and the annotation tools setter write through to the wrapped
        /// configuration, so when TransferSettings replaces a section on the target wrapper, the
        /// configuration that is saved afterwards carries the replacement.
        /// </summary>
        public JobButtonsConfiguration JobButtons
        {
            get => AppSettings.JobButtons;
            set => AppSettings.JobButtons = value;
        }

        public AnnotationToolsConfiguration AnnotationTools
        {
            get => AppSettings.AnnotationTools;
            set => AppSettings.AnnotationTools = value;
        }

        /// <summary>
        /// Lookups are files rather than configuration entries, so this list is filled separately:
        /// from the installed lookups folder for the application side, or from the Lookups
        /// subfolder of the external folder for the file side.
        /// </summary>
        public List<string>? Lookups { get; set; }
    }

    private readonly IApplicationInfo _applicationInfo;
    /// <summary>
    /// Replaced by ApplyWorkerOptions just before each RunWorkerAsync, then read by ExportToFolder
    /// and ImportFromFolder on the worker thread.
    /// </summary>
    private WorkerOptions _workerOptions;
    /// <summary>
    /// Set by ShowImportExportDialog before setup; decides which tree holds the current settings,
    /// what _filePath means and the direction of every copy.
    /// </summary>
    private bool _exportMode;
    private bool _transferSuccessful;
    private string? _transferMessage;
    /// <summary>
    /// Set by LoadFromFile when the user answers Yes to clearing an existing export file; the file
    /// is then not read, and ExportToFolder deletes it and its Lookups folder before writing.
    /// </summary>
    private bool _clearExistingContents;
    /// <summary>
    /// Export folder in export mode, path of the chosen .cfg file in import mode; empty until a
    /// valid choice is made, and reset to empty when a load fails or is cancelled.
    /// </summary>
    private string _filePath = string.Empty;
    /// <summary>
    /// Lets LoadFromFile restore the last used mode only on the first successful load, so later
    /// reloads keep whatever mode the user has picked since.
    /// </summary>
    private bool _lastModeHasBeenSet;
    /// <summary>
    /// Mirrors whether the arrow buttons are enabled, so double-clicking a node moves it only in
    /// selected-items mode with a valid path.
    /// </summary>
    private bool _allowDoubleClick;
    private bool _importedLicenseFile;
    /// <summary>
    /// Guards SetupForm so the labels, combo entries and current-settings tree are built once even
    /// if the setup callback runs again.
    /// </summary>
    private bool _setupHasRun;
    /// <summary>
    /// Configuration read from the external file, or an empty one when the file is absent or being
    /// cleared; the source side on import and the target side on export.
    /// </summary>
    private SettingItems _fileItems;
    private string _exportFileName = string.Empty;
    /// <summary>
    /// Latest progress text written by UpdateProgressBar on the worker thread and read on the UI
    /// thread by the ProgressChanged handler and by CompleteProgressBar.
    /// </summary>
    private string _statusMessage = string.Empty;
    /// <summary>
    /// Availability flags set by LoadFromFile: on export they describe the application's own data,
    /// on import what the chosen file's folder contains. ConfigureOptionCheckBoxes turns them into
    /// the enabled and ticked state of the option checkboxes.
    /// </summary>
    private bool _annotationsAvailable;
    private bool _templateImagesAvailable;
    /// <summary>
    /// Sorted lookup names found in the installed lookups folder; they become the Lookups list of
    /// the application-side SettingItems.
    /// </summary>
    private List<string> _installedLookups;
    private bool _customSeparatorsAvailable;
    private bool _jobButtonsAvailable;
    private bool _dictionariesAvailable;
    private bool _resourcesAvailable;
    /// <summary>
    /// Tree in which the current drag started; both trees accept drops, and each drop handler acts
    /// only when the drag came from the other tree.
    /// </summary>
    private TreeView? _sourceTree;

    private bool _importFailed;
    /// <summary>
    /// Callback queued by a full restore and run once by the completion handler with the worker's
    /// result; it either rolls back the swapped config file or finalises it.
    /// </summary>
    private Action<bool>? _fullRestoreCompleted;

    #endregion

    #region Private Functions/Methods

    /// <summary>
    /// Must run on the UI thread before RunWorkerAsync. Example: with the selected-items entry
    /// chosen, SelectedIndex is 2, so TransferType becomes SelectedItems.
    /// </summary>
    private void ApplyWorkerOptions()
    {
        _workerOptions = new WorkerOptions()
        {
            TransferType = (TransferType)ImportExport_ComboBox.SelectedIndex,
        };
    }

    /// <summary>
    /// Read from both the UI thread and the worker thread, so the combo box is always read through
    /// InvokeOnControlThread. Index 0 is the whole backup or restore entry and index 2 the
    /// selected-items entry; -1, nothing chosen, matches neither property.
    /// </summary>
    private bool IsFullBackupRestore => InvokeOnControlThread(() => ImportExport_ComboBox.SelectedIndex == 0);
    private bool IsSelectedItemsBackupRestore => InvokeOnControlThread(() => ImportExport_ComboBox.SelectedIndex == 2);

    /// <summary>
    /// From another thread the delegate runs synchronously on the form's thread through Invoke and
    /// its result is returned; on the form's own thread it is called directly.
    /// </summary>
    private T InvokeOnControlThread<T>(Func<T> method)
    {
        if (InvokeRequired)
        {
            return (T) Invoke(method);
        }
        else
        {
            return method();
        }
    }
    /// <summary>
    /// Folder holding the external config file and its data subfolders. On export _filePath already
    /// is that folder; on import it is the chosen file, so its directory is used, e.g. a file
    /// D:\Backup\app.cfg gives D:\Backup.
    /// </summary>
    private string ExternalConfigurationFolder
    {
        get
        {
            if (_exportMode)
            {
                return _filePath;
            }
            else
            {
                return Path.GetDirectoryName(_filePath)!;
            }
        }
    }
    #endregion

    #region Constructors
    /// <summary>
    /// InitializeComponent wires every control event handler, so it has to run before the dialog is
    /// shown; the application info later supplies the window titles and the version numbers
    /// compared in LoadFromFile.
    /// </summary>
    public ImportExport_Form(AppContext app_context, IApplicationInfo application_info, ILogger logger) : base(app_context, logger)
    {
        _applicationInfo = application_info;

        InitializeComponent();
    }

    #endregion

    #region Events
    #region Internal , Sys Events raised

    /// <summary>
    /// The bold tree fonts are what make nodes with a null NodeFont read as marked, while
    /// SetNodeStyle gives unmarked nodes their own regular font. A failure here is only logged.
    /// </summary>
    private void ImportExport_Form_Load(object sender, EventArgs e)
    {
        try
        {
            Source_TreeView.Font = new Font(Source_TreeView.Font, FontStyle.Bold);
            Target_TreeView.Font = new Font(Target_TreeView.Font, FontStyle.Bold);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Sets the direction, then shows the dialog with SetupForm as its setup callback. After it
    /// closes, a fading notification reports a successful transfer, unless the completion handler
    /// already showed the message and cleared it.
    /// </summary>
    public DialogResult ShowImportExportDialog(IWin32Window owner, bool exporting)
    {
        _exportMode = exporting;
        var dlgResult = ShowOIDialog(owner, SetupForm, null);
        if (_transferSuccessful && !string.IsNullOrEmpty(_transferMessage))
        {
            FadingNotification.Show(_transferMessage, _owner, null, _logger);
        }
        return dlgResult;
    }

    /// <summary>
    /// Remembers the mode used so the next dialog in the same direction opens with it; called only
    /// after a successful transfer, and read back on the first successful load in LoadFromFile.
    /// </summary>
    private void SaveSelectionType()
    {
        if (_exportMode)
        {
            _appContext.AppConfig.LastBackupType = ImportExport_ComboBox.SelectedIndex;
        }
        else
        {
            _appContext.AppConfig.LastRestoreType = ImportExport_ComboBox.SelectedIndex;
        }
    }

    /// <summary>
    /// Runs on the worker thread. A full export saves the live settings, copies the config file
    /// under the chosen export name and copies the license and every data folder wholesale; the
    /// other modes write only the marked items into the export file through TransferSettings. Any
    /// exception is logged, reported through the progress bar and returns false.
    /// </summary>
    private bool ExportToFolder()
    {
        bool export_succeeded = false;
        string transfering_progress_message = "";
        try
        {
            // The first folder copy assigns the result and each later one folds into it with &=,
            // so one failing step marks the whole export as failed while the remaining steps still
            // run.
            if (_workerOptions.TransferType == TransferType.Full)
            {
                //Exporting to a new location and in whole
                // 1) *.cfg
                UpdateProgressBar("Exporting all settings", 10);
                // Saving first makes the copied file reflect in-memory changes made since the last
                // save.
                SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
                File.Copy(_appContext.ConfigFile.FilePath, Path.Combine(ExternalConfigurationFolder, _exportFileName),
                    true);

                // Copy the license file as well if present (optional)
                UpdateProgressBar("Exporting License", 20);
                // The license copy is optional, keeps the license's own file name and overwrites
                // any license already in the export folder.
                if (File.Exists(_appContext.License.FilePath))
                {
                    File.Copy(_appContext.License.FilePath, Path.Combine(ExternalConfigurationFolder, Path.GetFileName(_appContext.License.FilePath)), true);
                }

                // 2) *.jpg/*.png/*.bitmap & *.tif (KFI templates)
                UpdateProgressBar("Exporting Images", 40);
                export_succeeded = TransferAllKFITemplates();

                // 3) *.png (Job Button Logos)
                UpdateProgressBar("Exporting Job Button Logos", 60);
                export_succeeded &= TransferAllJobButtonLogos();

                // 4) *.txt (Lookups)
                UpdateProgressBar("Exporting Lookups", 80);
                export_succeeded &= TransferAllLookups();

                // 5) *.* (Dictionaries)
                UpdateProgressBar("Exporting Dictionaries", 85);
                export_succeeded &= ExportFiles(DataFolders.Dictionaries);

                // 6) *.* (Resources)
                UpdateProgressBar("Exporting Resource Folder", 87);
                export_succeeded &= ExportFiles(DataFolders.Resources);

                // 7) *.* (Custom Separators)
                UpdateProgressBar("Exporting Custom Separator Pages", 90);
                export_succeeded &= TransferAllCustomSeparators();

                UpdateProgressBar(@$"Exporting {(export_succeeded ? "Successful" : "Failed")}", 100);
            }
            else
            {
                //Presets
                if (_workerOptions.TransferType == TransferType.AllItems)
                {
                    // All-items mode reuses the selection machinery: every node is marked, on the
                    // UI thread, before TransferSettings reads the selection back from the target
                    // tree.
                    UpdateProgressBar("Selecting Items", 0);
                    SelectAllNodes();
                }

                //Clear contents
                if (_clearExistingContents)
                {
                    UpdateProgressBar("Clearing Config File", 5);
                    // Clearing starts the export file and its Lookups subfolder afresh;
                    // LoadFromFile has already left the file-side configuration empty in this
                    // case, so only the marked items end up in the new file.
                    File.Delete(Path.Combine(ExternalConfigurationFolder, _exportFileName));

                    if (Directory.Exists(Path.Combine(ExternalConfigurationFolder , LOOKUPS_NODE_NAME)))
                    {
                        UpdateProgressBar("Clearing Lookups", 6);
                        Directory.Delete(Path.Combine(ExternalConfigurationFolder, LOOKUPS_NODE_NAME), true);
                    }
                }

                UpdateProgressBar("Exporting Settings", 10);
                // Source is the application's configuration and target the file-side configuration
                // read by LoadFromFile; TransferSettings saves the target into the export file at
                // its end.
                export_succeeded = TransferSettings(GetSourceItems(), GetTargetItems());

                if (!export_succeeded)
                {
                    if (File.Exists(ExternalConfigurationFolder))
                    {
                        if (File.GetAttributes(ExternalConfigurationFolder) == FileAttributes.ReadOnly)
                        {
                            transfering_progress_message = "Export Failed: File is Read-Only";
                            UpdateProgressBar(transfering_progress_message, 100);
                        }
                        else
                        {
                            transfering_progress_message = "Export Failed";
                            UpdateProgressBar(transfering_progress_message, 100);
                        }
                    }
                    else
                    {
                        transfering_progress_message = "Export Failed";
                        UpdateProgressBar(transfering_progress_message, 100);
                    }

                    _logger.LogWarning("ImportExport_Form: " + transfering_progress_message);
                }
            }

            return export_succeeded;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
            try
            {
                UpdateProgressBar("Export failed due to exception - " + ex.Message, 100);
            }
            catch (Exception e)
            {
                _logger.LogError(e, e.ToString());
            }

            return false;
        }
    }

    /// <summary>
    /// Called on the UI thread before the worker starts: resets the bar to the 0 to 100 range that
    /// UpdateProgressBar clamps to, and shows the wait cursor until CompleteProgressBar restores
    /// it.
    /// </summary>
    private void InitialiseProgressBar()
    {
        Progress_Label.Text = string.Empty;
        ImportExport_ProgressBar.Minimum = 0;
        ImportExport_ProgressBar.Maximum = 100;
        ImportExport_ProgressBar.Value = 0;
        Progress_Label.Visible = true;
        // Resets the bar's state, which the completion handler sets to Error after a failed run.
        ImportExport_ProgressBar.ModifyState(ProgressBarStates.Normal);
        ImportExport_ProgressBar.Visible = true;
        Cursor = Cursors.WaitCursor;
    }

    /// <summary>
    /// Called from the worker thread. The value is clamped into the bar's range before
    /// ReportProgress because the ProgressChanged handler assigns it straight to ProgressBar.Value,
    /// which throws outside that range. Example: 120 reports 100 and -5 reports 0.
    /// </summary>
    private void UpdateProgressBar(string status_message, int status_value)
    {
        if (status_value <= ImportExport_ProgressBar.Maximum)
        {
            if (status_value >= ImportExport_ProgressBar.Minimum)
            {
                Export_BackgroundWorker.ReportProgress(status_value);
            }
            else
            {
                Export_BackgroundWorker.ReportProgress(0);
            }
        }
        else
        {
            Export_BackgroundWorker.ReportProgress(100);
        }

        // The text travels through a shared field rather than the event's user state;
        // ReportProgress posts to the UI thread, so the handler shows whichever message is current
        // when it gets to run.
        _statusMessage = status_message;
    }

    /// <summary>
    /// Runs on the UI thread after the worker ends; shows and logs the last status message and
    /// restores the cursor.
    /// </summary>
    private void CompleteProgressBar()
    {
        _logger.LogInformation(_statusMessage);

        ImportExport_ProgressBar.Value = 100;
        Progress_Label.Text = _statusMessage;
        Cursor = Cursors.Default;
    }

    /// <summary>
    /// Merges the marked items of each category from source into target, copies the extras the
    /// checkboxes ask for, then saves: into the export file on export, into the live settings on
    /// import. Connection profiles, jobs, lookups and barcodes are attempted whatever happened
    /// before them, while KFIs, routes, uploads and reports are skipped once an earlier step has
    /// failed. Any exception is logged and returns false.
    /// </summary>
    private bool TransferSettings(SettingItems source, SettingItems target)
    {
        bool transfer_succeeded = true;
        try
        {
            // The selection is read from the target tree's marked children, so it matches what the
            // user moved or what SelectAllNodes marked.
            var selected = GetAllSelectedItems();
            var operationLower = _exportMode ? "Export" : "Import";

            UpdateProgressBar($"{operationLower}ing Settings", 10);

            if (selected.ConnectionProfiles.Count > 0 && source.ConnectionProfiles != null)
            {
                UpdateProgressBar($"{operationLower}ing Connection Profiles", 12);

                // A deep clone of the source collection is handed to the merge, so merged items
                // are separate objects from the source configuration's items, which on export are
                // the live settings.
                transfer_succeeded &= SettingsUtil.MergeCollection<ConnectionProfileConfiguration>("connection profile",
                    source.ConnectionProfiles.DeepClone(), target.ConnectionProfiles,
                    selected.ConnectionProfiles, _logger);
            }
            if (selected.Jobs.Count > 0 && source.Jobs != null)
            {
                UpdateProgressBar($"{operationLower}ing Jobs", 12);

                // The current job is remembered by uid as well as name. After an import merge the
                // uid finds the job even if its name changed: with current name Scan and the job
                // holding that uid now named Scan 2, CurrentJobName becomes Scan 2. The name is
                // the fallback when no uid was found.
                var current_job_name = _appContext.AppConfig.CurrentJobName;
                var current_job_uid = _appContext.AppConfig.Jobs.ItemOrNullByName(current_job_name)?.Meta.Uid;
                transfer_succeeded &= SettingsUtil.MergeCollection("job", source.Jobs.DeepClone(), target.Jobs,
                    selected.Jobs, _logger);

                // Don't update the current job during export!
                if (!_exportMode)
                {
                    //update the current job name in case this job name is modified during the merge process
                    var current_job = _appContext.AppConfig.Jobs.ItemOrNullByUid(current_job_uid) ?? _appContext.AppConfig.Jobs.ItemOrNullByName(current_job_name);
                    if (!(current_job is null) && !string.Equals(current_job_name, current_job.Name))
                    {
                        _appContext.AppConfig.CurrentJobName = current_job.Name;
                    }
                }

                if (ImportExportCustomSeparators_CheckBox.Checked)
                {
                    UpdateProgressBar($"{operationLower}ing Separators", 15);
                    // Separator folders are copied only for the jobs marked in this transfer.
                    transfer_succeeded &= TransferCustomSeparators(selected.Jobs);
                }
                else
                {
                    _logger.LogInformation("Skipping separators");
                }
            }
            // Same uid-based tracking of the current item as for jobs, here keeping CurrentKfiName
            // valid.
            if (selected.Kfis.Count > 0 && source.Kfis != null && transfer_succeeded)
            {
                UpdateProgressBar($"{operationLower}ing KFIs", 18);
                
                var current_kfi_name = _appContext.AppConfig.CurrentKfiName;
                var current_kfi_uid = _appContext.AppConfig.Kfis.ItemOrNullByName(current_kfi_name)?.Meta.Uid;
                transfer_succeeded &= SettingsUtil.MergeCollection("kfi", source.Kfis.DeepClone(), target.Kfis,
                    selected.Kfis, _logger);

                // Don't update the current kfi during export!
                if (!_exportMode)
                {
                    //update the current kfi name in case this kfi name is modified during the merge process
                    var current_kfi = _appContext.AppConfig.Kfis.ItemOrNullByUid(current_kfi_uid) ?? _appContext.AppConfig.Kfis.ItemOrNullByName(current_kfi_name);
                    if (!(current_kfi is null) && !string.Equals(current_kfi_name, current_kfi.Name))
                    {
                        _appContext.AppConfig.CurrentKfiName = current_kfi.Name;
                    }
                }
                

                // Images are copied after the merge because TransferTemplateImages looks each
                // marked KFI up in the target collection and rewrites its template path there.
                if (ImportExportKFITemplates_CheckBox.Checked)
                {
                    UpdateProgressBar($"{operationLower}ing Images", 20);
                    transfer_succeeded &= TransferTemplateImages(source.Kfis, target.Kfis, selected.Kfis);
                }
                else
                {
                    _logger.LogInformation("Skipping images");
                }
            }
            // Lookups are plain files, so no configuration merge happens; only the files of the
            // marked names are copied.
            if (selected.Lookups.Count > 0)
            {
                UpdateProgressBar($"{operationLower}ing Lookups", 25);
                transfer_succeeded &= TransferSelectedLookups(selected.Lookups);
            }
            else
            {
                _logger.LogInformation("Skipping lookups");
            }
            // Routes, uploads, reports and barcodes repeat the current-item tracking used for
            // jobs, each for its own current-name setting.
            if (selected.Routes.Count > 0 && source.Routes != null && transfer_succeeded)
            {
                UpdateProgressBar($"{operationLower}ing Routes", 30);
                
                var current_route_name = _appContext.AppConfig.CurrentRoutingName;
                var current_route_uid = _appContext.AppConfig.Routes.ItemOrNullByName(current_route_name)?.Meta.Uid;
                transfer_succeeded &= SettingsUtil.MergeCollection("route", source.Routes.DeepClone(), target.Routes,
                    selected.Routes, _logger);

                // Don't update the current route during export!
                if (!_exportMode)
                {
                    //update the current route name in case this route name is modified during the merge process
                    var current_route = _appContext.AppConfig.Routes.ItemOrNullByUid(current_route_uid) ?? _appContext.AppConfig.Routes.ItemOrNullByName(current_route_name);
                    if (!(current_route is null) && !string.Equals(current_route_name, current_route.Name))
                    {
                        _appContext.AppConfig.CurrentRoutingName = current_route.Name;
                    }
                }
            }
            if (selected.Uploads.Count > 0 && source.Uploads != null && transfer_succeeded)
            {
                UpdateProgressBar($"{operationLower}ing Uploads", 35);
                
                var current_upload_name = _appContext.AppConfig.CurrentUploadName;
                var current_upload_uid = _appContext.AppConfig.Uploads.ItemOrNullByName(current_upload_name)?.Meta.Uid;
                transfer_succeeded &= SettingsUtil.MergeCollection("upload", source.Uploads.DeepClone(), target.Uploads,
                    selected.Uploads, _logger);

                // Don't update the current upload during export!
                if (!_exportMode)
                {
                    //update the current upload name in case this upload name is modified during the merge process
                    var current_upload = _appContext.AppConfig.Uploads.ItemOrNullByUid(current_upload_uid) ?? _appContext.AppConfig.Uploads.ItemOrNullByName(current_upload_name);
                    if (!(current_upload is null) && !string.Equals(current_upload_name, current_upload.Name))
                    {
                        _appContext.AppConfig.CurrentUploadName = current_upload.Name;
                    }
                }
                
            }
            if (selected.Reports.Count > 0 && source.Reports != null && transfer_succeeded)
            {
                UpdateProgressBar($"{operationLower}ing Reports", 40);
                
                string? current_report_name = _appContext.AppConfig.CurrentReportName;
                var current_report_uid = _appContext.AppConfig.Reports.ItemOrNullByName(current_report_name)?.Meta.Uid;

                transfer_succeeded &= SettingsUtil.MergeCollection("report", source.Reports.DeepClone(), target.Reports,
                    selected.Reports, _logger);

                // Don't update the current report during export!
                if (!_exportMode)
                {
                    //update the current report name in case this report name is modified during the merge process
                    var current_report = _appContext
                        .AppConfig
                        .Reports
                        .ItemOrNullByUid(current_report_uid) ?? _appContext
                        .AppConfig
                        .Reports
                        .ItemOrNullByName(current_report_name);
                    if (!(current_report is null) && !string.Equals(current_report_name, current_report.Name))
                    {
                        _appContext.AppConfig.CurrentReportName = current_report.Name;
                    }
                }
            }
            // Unlike KFIs, routes, uploads and reports, barcodes are merged even when an earlier
            // step failed.
            if (selected.Barcodes.Count > 0 && source.Barcodes != null)
            {
                UpdateProgressBar($"{operationLower}ing Barcodes", 45);
                
                string? current_print_template_name = _appContext
                    .AppConfig
                    .CurrentBarcodePrintTemplateName;
                var current_print_template_uid = _appContext
                    .AppConfig
                    .BarcodePrintTemplates
                    .ItemOrNullByName(current_print_template_name)?.Meta.Uid;

                transfer_succeeded &= SettingsUtil.MergeCollection("barcode", source.Barcodes.DeepClone(),
                    target.Barcodes, selected.Barcodes, _logger);

                // Don't update the current barcode print template during export!
                if (!_exportMode)
                {
                    //update the current barcode print template in case this name is modified during the merge process
                    var current_print_template = _appContext.AppConfig.BarcodePrintTemplates.ItemOrNullByUid(current_print_template_uid) ?? _appContext.AppConfig.BarcodePrintTemplates.ItemOrNullByName(current_print_template_name);
                    if (!(current_print_template is null) && !string.Equals(current_print_template_name, current_print_template.Name))
                    {
                        _appContext.AppConfig.CurrentBarcodePrintTemplateName = current_print_template.Name;
                    }
                }
            }
            // Job buttons and annotation tools are not merged item by item: the target's whole
            // section is replaced by a deep clone of the source's section.
            if (ImportExportJobButtons_CheckBox.Checked)
            {
                UpdateProgressBar($"{operationLower}ing Job Buttons", 50);
                target.JobButtons = source.JobButtons.DeepClone();
                transfer_succeeded &= TransferJobButtonLogos();
            }

            if (ImportExportAnnotations_CheckBox.Checked)
            {
                UpdateProgressBar($"{operationLower}ing Annotations", 75);
                target.AnnotationTools = source.AnnotationTools.DeepClone();
            }
            // Dictionaries and the resources folder are copied as whole folders, independent of
            // which items are marked.
            if (Dictionaries_CheckBox.Checked)
            {
                UpdateProgressBar($"{operationLower}ing Dictionaries", 80);
                transfer_succeeded &= TransferAllDictionaries();
            }
            else
            {
                _logger.LogInformation($"Skipping {operationLower} of Dictionaries");
            }

            if (Resources_CheckBox.Checked)
            {
                UpdateProgressBar($"{operationLower}ing Resources Folder", 85);
                transfer_succeeded &= TransferResourcesFolder();
            }
            else
            {
                _logger.LogInformation($"Skipping {operationLower} of Resources");
            }
            
            // Only an import checks cross-references, since only an import changes the live
            // configuration; the result counts toward success.
            if (!_exportMode)
            {
                UpdateProgressBar("Validating References", 90);
                transfer_succeeded &= ConfigurationReferenceValidator.ValidateAllReferences(_appContext.AppConfig, new NullItemProgress(_logger),_logger).Succeeded;
            }

            // Folded into the result and then reset, so the flag does not carry over into the next
            // run.
            transfer_succeeded &= !_importFailed;
            _importFailed = false;
            var transfer_progress_message = $"{operationLower} {(transfer_succeeded ? "Successful" : "Failed")}";
            UpdateProgressBar(transfer_progress_message, 100);

            // Wait for background saves to complete before saving all settings
            _appContext.WaitForPendingSaves();

            if (_exportMode)
            {
                // On export the file-side configuration gets Meta.Upgrade and the environment info
                // from the license, then is serialised with the running application's full version
                // into the export config file.
                target.AppSettings.Meta.Upgrade();
                SettingsUtil.ApplyEnvironmentInfo(target.ConfigFile, _appContext.License, _logger);
                var software_version = ApplicationInstance.ApplicationInfo.FullVersion;
                SettingsUtil.SerialiseAndSave(target.AppSettings, software_version, target.ConfigFile, _logger);
            }
            else
            {
                // On import the merged live configuration is validated and then saved through the
                // application's normal save call.
                SettingsValidator.ValidateFullConfig(_appContext.AppConfig);

                SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
            }

            return transfer_succeeded;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
            return false;
        }
    }

    /// <summary>
    /// Copies job button logo files for a partial transfer. When a common header logo is in use
    /// only that file is copied, into the Pages subfolder; otherwise the column logos named in the
    /// configuration are copied into the Columns subfolder. Returns false only when an exception
    /// occurs.
    /// </summary>
    private bool TransferJobButtonLogos()
    {
        string source_folder; 
        string target_folder;
        List<string> header_and_logo_filenames = new List<string>();

        try
        {
            if (_exportMode)
            {
                // Header Job Button Page Logo

                var logo_filepath = _appContext.AppConfig.JobButtons.CommonHeaderLogoPath;
                // Export side: the header logo is read from its own resolved folder rather than
                // from the data folder, and only when the file still exists.
                if (!string.IsNullOrEmpty(logo_filepath) &&
                    File.Exists(logo_filepath))
                {
                    source_folder = Path.GetDirectoryName(logo_filepath); // Resolved AppData folder
                    header_and_logo_filenames.Add(Path.GetFileName(logo_filepath));
                    target_folder = Path.Combine(ExternalConfigurationFolder, Path.Combine(DataFolders.JobButtonPageLogos));
                }
                else //No Header Logo - Export All Column Logos. Header logos are not shared.
                {
                    // Column logo names listed in the live configuration are joined to the common
                    // data Columns folder; an absent list copies nothing.
                    source_folder = Path.Combine(_appContext.CommonDataFolder, Path.Combine(DataFolders.JobButtonColumnLogos)); ;
                    header_and_logo_filenames = (_appContext.AppConfig.JobButtons.ColumnLogoPaths ?? new List<string>()).ToList();
                    target_folder = Path.Combine(ExternalConfigurationFolder, Path.Combine(DataFolders.JobButtonColumnLogos));
                }
            }
            else
            {
                //IMPORT - 
                source_folder = Path.Combine(ExternalConfigurationFolder, Path.Combine(DataFolders.JobButtonPageLogos));
                // Import side: only the file name of the header logo in the file's configuration
                // is used, looked up inside the external Pages folder.
                var header_source_filepath = Path.Combine(source_folder,Path.GetFileName(_fileItems.JobButtons.CommonHeaderLogoPath));

                // When that file exists, the live configuration's header logo path is pointed at
                // its copy in the local Pages folder, so the imported setting refers to a local
                // file.
                if (!string.IsNullOrEmpty(header_source_filepath) && File.Exists(header_source_filepath))
                {
                    header_and_logo_filenames.Add(Path.GetFileName(header_source_filepath));
                    target_folder = Path.Combine(_appContext.CommonDataFolder, Path.Combine(DataFolders.JobButtonPageLogos));
                    _appContext.AppConfig.JobButtons.CommonHeaderLogoPath = Path.Combine(target_folder, Path.GetFileName(header_source_filepath));
                }
                else  //Column Logos
                {
                    // No header logo in the backup: the column logos listed in the file's
                    // configuration are copied from its Columns folder.
                    source_folder = Path.Combine(ExternalConfigurationFolder, Path.Combine(DataFolders.JobButtonColumnLogos));
                    header_and_logo_filenames = (_fileItems.JobButtons.ColumnLogoPaths ?? new List<string>()).ToList();
                    target_folder = Path.Combine(_appContext.CommonDataFolder, Path.Combine(DataFolders.JobButtonColumnLogos));
                }
            }

            // The target folder is created only when there is something to copy, and empty names
            // in the list are skipped.
            if (header_and_logo_filenames.Count > 0)
            {
                Directory.CreateDirectory(target_folder);

                for (int i = 0; i < header_and_logo_filenames.Count; i++)
                {
                    if (!string.IsNullOrEmpty(header_and_logo_filenames[i]))
                    {
                        var source_filepath   = Path.Combine(source_folder, header_and_logo_filenames[i]);
                        var target_filepath   = Path.Combine(target_folder, header_and_logo_filenames[i]);
                        File.Copy(source_filepath, target_filepath, true);
                    }
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
            return false;
        }
    }

    /// <summary>
    /// Rewrites the header logo path to the local Pages folder, keeping only the file name.
    /// Example: a path ending in header.png becomes CommonDataFolder\Job Buttons\Pages\header.png.
    /// A blank path is left unchanged.
    /// </summary>
    private void RefreshJobButtonCommonHeaderLogoPath(JobButtonsConfiguration job_buttons, string data_folder)
    {
        // update common header logo path to local data folder
        if (!string.IsNullOrWhiteSpace(job_buttons.CommonHeaderLogoPath))
        {
            job_buttons.CommonHeaderLogoPath = PathUtil.Combine(_appContext.CommonDataFolder, DataFolders.JobButtonPageLogos,
                Path.GetFileName(job_buttons.CommonHeaderLogoPath));
        }
    }

    /// <summary>
    /// Copies each named job's subfolder of Separator_Pages in the direction set by the mode. A
    /// null or empty list, a missing Separator_Pages source folder or a job without a subfolder
    /// copies nothing and still returns true; only an exception returns false.
    /// </summary>
    private bool TransferCustomSeparators(List<string>? selected_job_names)
    {
        string? source_folder,
            target_folder;

        int no_of_jobs = 0;
        try
        {
            if (selected_job_names != null)
            {
                no_of_jobs = selected_job_names.Count;
            }

            if (no_of_jobs > 0)
            {
                if (_exportMode)
                {
                    source_folder = Path.Combine(_appContext.CommonDataFolder, "Separator_Pages");
                    target_folder = Path.Combine(ExternalConfigurationFolder, "Separator_Pages");

                }
                else
                {
                    source_folder = Path.Combine(ExternalConfigurationFolder, "Separator_Pages");
                    target_folder = Path.Combine(_appContext.CommonDataFolder, "Separator_Pages");
                }



                if (Directory.Exists(source_folder))
                {
                    Directory.CreateDirectory(target_folder);

                    for (int i = 0; i < no_of_jobs; i++)
                    {
                        // Each job's separator files live in a subfolder named after the job;
                        // files already in the target subfolder are overwritten.
                        if (Directory.Exists(Path.Combine(source_folder, selected_job_names[i])))
                        {
                            foreach (string source_filepath in Directory.GetFiles(Path.Combine(source_folder, selected_job_names[i])))
                            {
                                var filename = Path.GetFileName(source_filepath);
                                var target_filepath = Path.Combine(Path.Combine(target_folder, selected_job_names[i]), filename);

                                if (!Directory.Exists(Path.GetDirectoryName(target_filepath)))
                                    Directory.CreateDirectory(Path.GetDirectoryName(target_filepath));

                                File.Copy(source_filepath, target_filepath, true);
                            }
                        }
                    }
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
            return false;
        }
    }

    /// <summary>
    /// Runs on the worker thread. In full-restore mode the click handler has already replaced the
    /// config file, so only data folders and the license are brought in here, each behind its
    /// checkbox except lookups, which are always imported with backups. The other modes merge the
    /// marked items through TransferSettings.
    /// </summary>
    private bool ImportFromFolder()
    {
        try
        {
            bool import_succeeded = true;

            if (_workerOptions.TransferType == TransferType.Full) // import everything
            {
                //Templates
                if (ImportExportKFITemplates_CheckBox.Checked)
                {
                    UpdateProgressBar("Importing images", 40);
                    // The live KFIs serve as both source and target and every KFI name is passed,
                    // so each existing template image is copied and each template path reduced to
                    // its file name.
                    import_succeeded &= TransferTemplateImages(_appContext.AppConfig.Kfis, _appContext.AppConfig.Kfis,
                        _appContext.AppConfig.Kfis.Names.ToList());
                }
                else
                {
                    _logger.LogInformation("Not importing images");
                }

                if (ImportExportJobButtons_CheckBox.Checked)
                {
                    UpdateProgressBar("Importing job button logos", 50);
                    import_succeeded &= TransferAllJobButtonLogos();
                    // After the logo folders are copied, the restored header logo path is
                    // repointed at the local Pages folder.
                    RefreshJobButtonCommonHeaderLogoPath(_appContext.AppConfig.JobButtons, _appContext.CommonDataFolder); // update common header logo path to local data folder
                }
                else
                {
                    _logger.LogInformation("Not importing job button logos");
                }

                //Lookups
                UpdateProgressBar("Importing lookups", 60);
                // Lookup files about to be replaced are first copied into a Backup subfolder.
                import_succeeded &= TransferAllLookups();

                // TransferAllCustomSeparators takes job names from the source tree, which in
                // import mode lists the jobs of the chosen file.
                if (ImportExportCustomSeparators_CheckBox.Checked)
                {
                    UpdateProgressBar("Importing Custom Separators", 80);
                    import_succeeded &= TransferAllCustomSeparators();
                }
                else
                {
                    _logger.LogInformation("Not Custom Separators");
                }

                //Dictionaries
                if (Dictionaries_CheckBox.Checked)
                {
                    UpdateProgressBar("Importing Dictionaries", 85);
                    import_succeeded &= ImportFiles(DataFolders.Dictionaries);
                }
                else
                {
                    _logger.LogInformation("Skipping Import of Dictionaries");
                }
                if (Resources_CheckBox.Checked)
                {
                    UpdateProgressBar("Importing Resources", 90);
                    import_succeeded &= ImportFiles(DataFolders.Resources);
                }
                else
                {
                    _logger.LogInformation("Skipping Import of Resources");
                }

                
                import_succeeded &= !_importFailed;
                if (import_succeeded)
                {
                    UpdateProgressBar("Import Successful", 100);
                }
                else
                {
                    UpdateProgressBar("Import Failed", 100);
                }
                // Reset before trying, so a license copied in an earlier run of this dialog does
                // not trigger the restart note again.
                _importedLicenseFile = false;
                ImportLicenseFile();

                _importFailed = false;
            }
            else
            {
                //Presets
                import_succeeded = true;
                if (_workerOptions.TransferType == TransferType.AllItems)
                {
                    SelectAllNodes();
                }


                // Source is the file-side configuration and target the live configuration.
                import_succeeded = TransferSettings(GetSourceItems(), GetTargetItems());
            }

            return import_succeeded;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
            return false;
        }
    }


    /// <summary>
    /// Copies the license from beside the imported file only when no license exists beside the live
    /// config file. A copied license sets _importedLicenseFile, which makes the completion handler
    /// show a restart note. Errors are logged and return false.
    /// </summary>
    private bool ImportLicenseFile()
    {
        try
        {
            //import license file if available
            //src
            string externalLicFile = Path.Combine(Path.GetDirectoryName(_filePath), LICENSE_FILE);
            //dest
            string appDataLicFile = Path.Combine(Path.GetDirectoryName(_appContext.ConfigFile.FilePath ?? string.Empty), LICENSE_FILE);
            //license file import
            if (!File.Exists(appDataLicFile) && File.Exists(externalLicFile))
            {
                _logger.LogInformation("Importing the license file from the backup");
                
                File.Copy(externalLicFile, appDataLicFile);
                
                // The look of the Import Settings dialog changes based on the license, so we need to let the user know to restart the app
                _importedLicenseFile = true;
            }


            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
            return false;
        }
    }

    /// <summary>
    /// For each marked KFI with a template, reduces the target KFI's template path to the bare file
    /// name and copies the image. On export the image comes from the KFI's resolved template path
    /// and goes to the Templates subfolder; on import it comes from that subfolder, or the external
    /// folder itself when there is no subfolder, and goes to the application's KFI templates
    /// folder. A missing image is skipped.
    /// </summary>
    private bool TransferTemplateImages(PrimaryConfigurationCollection<KfiConfiguration>? source_kfis, PrimaryConfigurationCollection<KfiConfiguration>? target_kfis, List<string>? selected_kfi_names)
    {
        try
        {
            // Holds <external folder>\Templates in both modes: the destination on export, the
            // place images are read from on import.
            string? target_folder = Path.Combine(ExternalConfigurationFolder ?? string.Empty, DataFolders.Templates);

            // Loop through selected kfis
            for (int i = 0; i < selected_kfi_names.Count; i++)
            {
                var kfi_name = selected_kfi_names[i];
                // Indexing by name relies on every marked name being present in the source
                // collection and, after the merge, in the target collection.
                var src_kfi = source_kfis[kfi_name];
                if (!string.IsNullOrEmpty(src_kfi.TemplatePath))
                {
                    var target_kfi = target_kfis[kfi_name];
                    
                    var template_filename = Path.GetFileName(src_kfi.TemplatePath);
                    // Example: a template path ending in form1.tif is stored as just form1.tif,
                    // the same name the file is copied under.
                    target_kfi.TemplatePath = new PathSetting(template_filename);
                    string source_file;
                    string target_file;

                    if (_exportMode)
                    {
                        source_file = src_kfi.GetTemplatePath(_appContext);
                        target_file = Path.Combine(target_folder, template_filename);

                        if (File.Exists(source_file))
                        {
                            Directory.CreateDirectory(target_folder);
                        }
                    }
                    else
                    {
                        // Falling back to the root of the external folder covers backups that keep
                        // template images beside the config file.
                        source_file = Directory.Exists(target_folder)
                            ? Path.Combine(target_folder, template_filename)
                            : Path.Combine(ExternalConfigurationFolder ?? string.Empty, template_filename);

                        target_file = Path.Combine(AppFolderPaths.KfiTemplates(_appContext), template_filename);
                    }

                    if (File.Exists(source_file))
                    {
                        File.Copy(source_file, target_file, true);
                    }
                    
                }

            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
            return false;
        }
    }

    #endregion

    #region User Control Events raised

    /// <summary>
    /// Runs once through the dialog's setup callback. Relabels the form and fills the combo box for
    /// the direction, then fills the current-settings tree: the source tree on export, the target
    /// tree on import. Export also calls ChangePath with an empty path, which keeps the settings
    /// area disabled until a folder is chosen.
    /// </summary>
    private bool SetupForm() // called after the form is Loaded
    {
        if (_setupHasRun)
        {
            return true;
        }
        _setupHasRun = true;
        Main_ToolTip.SetToolTip(IncludeReferencedItems_CheckBox,
            @"Include Referenced Jobs, KFIs, Uploads and Lookups");

        if (_exportMode)
        {
            Text = _applicationInfo.ApplicationName + @" - Export Settings";
            ChangePath(string.Empty);
            ImportFromExportTo_Label.Text = @"Select export folder";
            Settings_GroupBox.Text = @"Select settings to export";
            ImportExport_Button.Text = @"Export";
            Main_ToolTip.SetToolTip(ChooseFile_Button, @"Browse to specify an export folder");
            File_Label.Text = @"Settings to be exported";
            CurrentSettings_Label.Text = @"Current settings";
            AlsoImportExport_Label.Text = @"Also export";
            Main_ToolTip.SetToolTip(ImportExport_ComboBox, @"Select the type of export to perform");
            ImportExport_ComboBox.Items.Clear();
            ImportExport_ComboBox.Items.Add(@"Backup entire PriraTor configuration");
            ImportExport_ComboBox.Items.Add(@"Export all items (below)");
            ImportExport_ComboBox.Items.Add(@"Export selected items (below)");
            Main_ToolTip.SetToolTip(Target_TreeView, @"Exported items appear here");
            // The default export name is the live config file's own name; _exportFileName is kept
            // in step because LoadFromFile and ExportToFolder read the field, not the text box.
            ExportFileName_TextBox.Text = Path.GetFileName(_appContext.ConfigFile.FilePath);
            _exportFileName = ExportFileName_TextBox.Text;
            ExportFileName_Label.Visible = true;
            ExportFileName_TextBox.Visible = true;
            ExportFileName_FlowLayoutPanel.Visible = true;
            FillCurrentSettingsTree(Source_TreeView);
            EnableButtons();

            ConfigureOptionCheckBoxes();
        }
        else
        {
            Text = _applicationInfo.ApplicationName + @" - Import Settings";
            ImportFromExportTo_Label.Text = @"Select import file";
            Settings_GroupBox.Text = @"Select settings to import";
            ImportExport_Button.Text = @"Import";
            Main_ToolTip.SetToolTip(ChooseFile_Button, @"Browse to specify an import config file");
            File_Label.Text = @"Current settings";
            CurrentSettings_Label.Text = @"Settings available for import";
            AlsoImportExport_Label.Text = @"Also import";
            Main_ToolTip.SetToolTip(ImportExport_ComboBox, @"Select the type of import to perform");
            ImportExport_ComboBox.Items.Clear();
            ImportExport_ComboBox.Items.Add(@"Restore entire PriraTor configuration");
            ImportExport_ComboBox.Items.Add(@"Import all items (below)");
            ImportExport_ComboBox.Items.Add(@"Import selected items (below)");
            Main_ToolTip.SetToolTip(Target_TreeView, @"Imported items appear here");
            ExportFileName_TextBox.Text = Path.GetFileName(_appContext.ConfigFile.FilePath);
            ExportFileName_Label.Visible = false;
            ExportFileName_TextBox.Visible = false;
            ExportFileName_FlowLayoutPanel.Visible = false;
            // In import mode the current settings sit on the target side, so a moved item shows as
            // added or as overwriting an existing one.
            FillCurrentSettingsTree(Target_TreeView);


        }

        return true;
    }

    /// <summary>
    /// Adds one root per category in a fixed order, each listing the live item names in natural,
    /// case-insensitive order. Lookups come from the installed lookups folder and are also cached
    /// for GetApplicationItems.
    /// </summary>
    private void FillCurrentSettingsTree(TreeView tree_view)
    {
        AddNodeArray(tree_view, CONNECTION_PROFILES_NODE_NAME,
            _appContext.AppConfig.ConnectionProfiles.Names.NaturalSort(StringComparison
                .CurrentCultureIgnoreCase));
        AddNodeArray(tree_view, JOBS_NODE_NAME,
            _appContext.AppConfig.Jobs.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase));
        AddNodeArray(tree_view, KFIS_NODE_NAME,
            _appContext.AppConfig.Kfis.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase));
        AddNodeArray(tree_view, UPLOADS_NODE_NAME,
            _appContext.AppConfig.Uploads.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase));
        AddNodeArray(tree_view, ROUTES_NODE_NAME,
            _appContext.AppConfig.Routes.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase));
        AddNodeArray(tree_view, REPORTS_NODE_NAME,
            _appContext.AppConfig.Reports.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase));
        AddNodeArray(tree_view, BARCODES_NODE_NAME,
            _appContext.AppConfig.BarcodePrintTemplates.Names.NaturalSort(StringComparison
                .CurrentCultureIgnoreCase));
        _installedLookups =
            GetLookupNamesFromLookupsFolder(AppFolderPaths.Lookups(_appContext));
        _installedLookups.Sort();
        AddNodeArray(tree_view, LOOKUPS_NODE_NAME, _installedLookups.ToArray());
    }

    /// <summary>
    /// Every top-level file counts as a lookup whatever its extension, named without the extension:
    /// Suppliers.txt gives Suppliers. A missing folder gives an empty list.
    /// </summary>
    private List<string> GetLookupNamesFromLookupsFolder(string lookups_folder)
    {
        return !Directory.Exists(lookups_folder)
            ? new List<string>()
            : Directory.GetFiles(lookups_folder).Select(file_path =>
                    Path.GetFileNameWithoutExtension(file_path))
                .ToList();
    }

    /// <summary>
    /// Root and children start in the unmarked style; a null name list leaves the root empty but
    /// present, which the code indexing roots by name depends on.
    /// </summary>
    private void AddNodeArray(TreeView tree_view, string parent_key, IEnumerable<string>? node_names)
    {
        var node = AddNode(tree_view, null, parent_key, NodeStyle.StyleExisting);
        if (node_names != null)
        {
            foreach (var name in node_names)
            {
                AddNode(tree_view, node, name, NodeStyle.StyleExisting);
            }
        }
    }

    /// <summary>
    /// Sets the path, re-evaluates the controls and, for a valid path, reloads the file side. The
    /// combo box sits inside Settings_GroupBox, which EnableButtons enables only for a valid path,
    /// so the combo box's Enabled property serves as the valid-path check here.
    /// </summary>
    private void ChangePath(string new_file_path)
    {
        _filePath = new_file_path;
        EnableButtons();
        FilePath_TextBox.Text = ImportExport_ComboBox.Enabled ? _filePath : string.Empty;
        if (ImportExport_ComboBox.Enabled)
        {
            // Template images default to ticked for each newly chosen file;
            // ConfigureOptionCheckBoxes may change this afterwards from the availability flags.
            ImportExportKFITemplates_CheckBox.Checked = true;
            if (LoadFromFile())
            {
                if (!_exportMode)
                {
                    // The source tree was just rebuilt from the new file, so marks left in the
                    // current-settings tree from an earlier file are cleared.
                    UnselectAll();
                }
            }
            else
            {
                FilePath_TextBox.Text = string.Empty;
                _filePath = string.Empty;
                EnableButtons();
                // On a failed or cancelled load the path is dropped and the mode cleared,
                // disabling the settings area again.
                ImportExport_ComboBox.SelectedIndex = -1;
            }
        }
    }


    /// <summary>
    /// Reads the external config file into _fileItems and lists its items in the file-side tree:
    /// the target tree on export, the source tree on import. Also sets the availability flags and,
    /// on the first successful load, the remembered mode. Returns false on cancel, for a file from
    /// a newer major or minor version, when the user declines a newer serialiser version, or on an
    /// exception.
    /// </summary>
    private bool LoadFromFile()
    {
        try
        {
            _clearExistingContents = false;
            TreeView targetTreeView;
            IConfigFile filetoLoad;
            bool not_export_or_clear_existing_contents;

            if (_exportMode)
            {
                //Check for existing file
                if (File.Exists(Path.Combine(ExternalConfigurationFolder, _exportFileName)))
                {
                    // Yes clears the existing export file, No merges into it, and Cancel fails the
                    // load so ChangePath discards the folder.
                    DialogResult result = MessageBox.Show(
                        "An exported config file already exists with this name. Do you want to clear the existing contents?",
                        string.Empty, MessageBoxButtons.YesNoCancel);
                    if (result != DialogResult.Cancel)
                    {
                        if (result == DialogResult.Yes)
                            _clearExistingContents = true;
                    }
                    else
                    {
                        return false;
                    }
                }

                // Only the file-side tree is rebuilt; the current-settings tree keeps its nodes.
                Target_TreeView.Nodes.Clear();
            }
            else
            {
                Source_TreeView.Nodes.Clear();
            }

            Cursor = Cursors.WaitCursor;

            //Load Config File
            var robustIniConfig = new RobustIniConfig(_logger);
            {
                if (_exportMode)
                {
                    robustIniConfig.FilePath = Path.Combine(ExternalConfigurationFolder, _exportFileName);
                    targetTreeView = Target_TreeView;
                }
                else
                {
                    // An imported file is opened with ReadOnly set; the export file is left
                    // writable because TransferSettings saves into it.
                    robustIniConfig.ReadOnly = true;
                    robustIniConfig.FilePath = _filePath;
                    targetTreeView = Source_TreeView;
                }
                
                filetoLoad = robustIniConfig;

                //Load the file contents on import, or on export unless the existing contents are cleared
                not_export_or_clear_existing_contents = !_exportMode || !_clearExistingContents;
                // Starts empty and stays empty when the file does not exist yet or is being
                // cleared, so the file-side tree then shows only empty roots.
                ApplicationConfiguration? appConfiguration = new ApplicationConfiguration();

                if (not_export_or_clear_existing_contents)
                {
                    if (File.Exists(filetoLoad.FilePath ?? string.Empty))
                    {
                        // The INI file is loaded first, then deserialised into the configuration
                        // object.
                        robustIniConfig.Load(robustIniConfig.FilePath); // Load File to RobustIni Object
                        var iniSerialiser = new IniSerialiser(robustIniConfig, _logger); //Create a configuration serialiser
                        iniSerialiser
                            .Deserialise(appConfiguration); //Deserialise and load the data from settings to a .net configuration class

                        // check that config settings version is not newer than app version
                        if (appConfiguration.Meta.BuildVersion > PrimaryMetaSettings.CurrentBuildVersion)
                        {
                            // A newer build version is only logged; the checks that can stop the
                            // load follow.
                            _logger.LogInformation(
                                $"Loading config with newer build version of {appConfiguration.Meta.BuildVersion} - application build version is {PrimaryMetaSettings.CurrentBuildVersion}");
                        }

                        // Only major and minor are compared, and an unparsable version skips the
                        // check. Example: with the application at 5.2, a file saved by 5.3 is
                        // refused, while files from 4.9 or 5.2 pass whatever their build.
                        if (Version.TryParse(appConfiguration.ApplicationVersion, out var appVersion)
                            && (appVersion.Major > _applicationInfo.Version.Major || (appVersion.Major == _applicationInfo.Version.Major && appVersion.Minor > _applicationInfo.Version.Minor)))
                        {
                            LoggingNotification.LogWarningAndShowUser(
                                $"Unable to load newer configuration file '{robustIniConfig.FilePath}'. This file has been saved with the newer version {appVersion.Major}.{appVersion.Minor} of {_applicationInfo.ProductName} which may not be compatible with the current version {_applicationInfo.Version.Major}.{_applicationInfo.Version.Minor}",
                                $"Failed to Import Configuration File - {_applicationInfo.ApplicationInstanceName}");
                            return false;
                        }

                        // A newer serialiser version lets the user choose: continuing logs the
                        // choice and writes it to the settings log, cancelling fails the load.
                        if (Version.TryParse(appConfiguration.SerialiserVersion, out var serialiserVersion)
                            && serialiserVersion > IniSerialiser.Version)
                        {
                            var logmessage =
                                $"The selected configuration file '{robustIniConfig.FilePath}' was saved with the newer version {appVersion.Major}.{appVersion.Minor} (Build: {appVersion.Build}.{appVersion.Revision}) of {_applicationInfo.ProductName} which may not be compatible with the current version {_applicationInfo.Version.Major}.{_applicationInfo.Version.Minor} (Build: {_applicationInfo.Version.Build}.{_applicationInfo.Version.Revision})." +
                                "\n\nIt's recommended that you only continue with the import if you understand the risks involved (e.g some settings may be lost or not imported correctly)";

                            _logger.LogWarning(logmessage);

                            var customMsgButtons = new List<CustomMessageBox_Dialog.CustomMessageBoxButton<bool>>
                            {
                                new("&Import", true, "Import Newer (Possibly Incompatible) Configuration File", true),
                                new("&Cancel", false, "Cancel Loading Configuration File", true),
                            };

                            // Returns the value of the button pressed: true for Import, false for
                            // Cancel.
                            var result = CustomMessageBox_Dialog.Show(_appContext, this, logmessage,
                                customMsgButtons, CustomMessageBoxIcons.Exclamation, 0, 1, $"Import a Configuration from a Newer Version of {_applicationInfo.ProductName}?", _logger);

                            if (result)
                            {
                                _logger.LogInformation("User continued loading the newer configuration file");
                                SettingsUtil.WriteToSettingsLog(_appContext.Startup.LogFilePath,
                                    _appContext.CommonDataFolder,
                                    $"The selected configuration file '{robustIniConfig.FilePath}' was saved with the newer version {appVersion.Major}.{appVersion.Minor} (Build: {appVersion.Build}.{appVersion.Revision}) of {_applicationInfo.ProductName} which may not be compatible with the current version {_applicationInfo.Version.Major}.{_applicationInfo.Version.Minor} (Build: {_applicationInfo.Version.Build}.{_applicationInfo.Version.Revision})",
                                    _logger);
                            }
                            else
                            {
                                _logger.LogInformation("User cancelled loading the newer configuration file");
                                return false;
                            }
                        }
                    }
                }

                // Created even for an empty configuration, so later code can always use _fileItems
                // after a successful load.
                _fileItems = new SettingItems(appConfiguration, robustIniConfig);

                AddNodeArray(targetTreeView, CONNECTION_PROFILES_NODE_NAME,
                    _fileItems.ConnectionProfiles.Names.NaturalSort(StringComparison
                        .CurrentCultureIgnoreCase));
                AddNodeArray(targetTreeView, JOBS_NODE_NAME,
                    _fileItems.Jobs.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase));
                AddNodeArray(targetTreeView, KFIS_NODE_NAME,
                    _fileItems.Kfis.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase));
                AddNodeArray(targetTreeView, UPLOADS_NODE_NAME,
                    _fileItems.Uploads.Names.NaturalSort(StringComparison
                        .CurrentCultureIgnoreCase));
                AddNodeArray(targetTreeView, ROUTES_NODE_NAME,
                    _fileItems.Routes.Names.NaturalSort(StringComparison
                        .CurrentCultureIgnoreCase));
                AddNodeArray(targetTreeView, REPORTS_NODE_NAME,
                    _fileItems.Reports.Names.NaturalSort(StringComparison
                        .CurrentCultureIgnoreCase));
                AddNodeArray(targetTreeView, BARCODES_NODE_NAME,
                    _fileItems.Barcodes.Names.NaturalSort(StringComparison
                        .CurrentCultureIgnoreCase));

                var fileItemsLookupFolder = Path.Combine(ExternalConfigurationFolder ?? string.Empty, LOOKUPS_NODE_NAME);
                // When an export file is being cleared, lookups already in its folder are not
                // listed, matching the Lookups folder being deleted before the export writes.
                _fileItems.Lookups = not_export_or_clear_existing_contents ? GetLookupNamesFromLookupsFolder(fileItemsLookupFolder) : new List<string>();
                AddNodeArray(targetTreeView, LOOKUPS_NODE_NAME,
                    _fileItems.Lookups.NaturalSort(StringComparison.CurrentCultureIgnoreCase));

                // Export flags describe what the application has to offer; annotations, template
                // images and separators are always treated as available.
                if (_exportMode)
                {
                    _annotationsAvailable = true;
                    _templateImagesAvailable = true;
                    _customSeparatorsAvailable = true;
                    _jobButtonsAvailable = _appContext.AppConfig.JobButtons.AreJobButtonsDefined();
                    _dictionariesAvailable = Directory.Exists(PathUtil.Combine(_appContext.CommonDataFolder, DataFolders.Dictionaries));
                    _resourcesAvailable = Directory.Exists(PathUtil.Combine(_appContext.CommonDataFolder, DataFolders.Resources));
                }
                else
                {
                    // Import flags describe the chosen file: annotations need an Annotations
                    // section in the INI file, job buttons need definitions in its configuration,
                    // and the rest need their subfolder beside it.
                    _annotationsAvailable = robustIniConfig.SectionExists("Annotations");
                    _templateImagesAvailable = Directory.Exists(PathUtil.Combine(ExternalConfigurationFolder, DataFolders.Templates));
                    _customSeparatorsAvailable = Directory.Exists(PathUtil.Combine(ExternalConfigurationFolder, "Separator_Pages"));
                    _jobButtonsAvailable = _fileItems.JobButtons.AreJobButtonsDefined();
                    _dictionariesAvailable = Directory.Exists(PathUtil.Combine(ExternalConfigurationFolder, DataFolders.Dictionaries));
                    _resourcesAvailable = Directory.Exists(PathUtil.Combine(ExternalConfigurationFolder, DataFolders.Resources));
                }
            }

            
            // Both trees are fully expanded after each load, then collapsed again for unlicensed
            // categories.
            ExpandSettingsTreeView(Source_TreeView, false);
            ExpandSettingsTreeView(Target_TreeView, false);
            // Changing SelectedIndex raises SelectedIndexChanged, which updates the buttons and
            // option checkboxes for the remembered mode.
            if (!_lastModeHasBeenSet)
            {
                _lastModeHasBeenSet = true;

                if (_exportMode)
                {
                    ImportExport_ComboBox.SelectedIndex = _appContext.AppConfig.LastBackupType;
                }
                else
                {
                    ImportExport_ComboBox.SelectedIndex = _appContext.AppConfig.LastRestoreType;
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
            return false;
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// With expand_selected_only, only roots holding a mark are expanded and the rest stay as they
    /// were. Otherwise everything is expanded and roots of unlicensed categories collapsed again,
    /// lookups following the KFI license. Either way the first two roots are scrolled into view. A
    /// missing root key throws, and the exception is only logged.
    /// </summary>
    private void ExpandSettingsTreeView(TreeView tree_view, bool expand_selected_only)
    {
        try
        {
            if (expand_selected_only)
            {
                //Expand Existing Nodes
                foreach (TreeNode node in tree_view.Nodes)
                {
                    if (!IsNodeStyle(node, NodeStyle.StyleExisting))
                    {
                        node.ExpandAll();
                    }
                }
            }
            else
            {
                //Expand All
                tree_view.ExpandAll();

                //Hide unlicensed settings
                if (!_appContext.License.LicensedForKfi)
                {
                    tree_view.Nodes[KFIS_NODE_NAME].Collapse();
                    tree_view.Nodes[LOOKUPS_NODE_NAME].Collapse();
                }

                if (!_appContext.License.LicensedForUpload)
                {
                    tree_view.Nodes[UPLOADS_NODE_NAME].Collapse();
                }

                if (!_appContext.License.LicensedForRouting)
                {
                    tree_view.Nodes[ROUTES_NODE_NAME].Collapse();
                }

                if (!_appContext.License.LicensedForAudit)
                {
                    tree_view.Nodes[REPORTS_NODE_NAME].Collapse();
                }

                if (!_appContext.License.LicensedForBarcodePrinting)
                {
                    tree_view.Nodes[BARCODES_NODE_NAME].Collapse();
                }
            }

            tree_view.Nodes[CONNECTION_PROFILES_NODE_NAME].EnsureVisible();
            tree_view.Nodes[JOBS_NODE_NAME].EnsureVisible();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Enables the settings area and action button from the path, picks the first mode when none is
    /// chosen and the path is valid, then enables the selection controls outside full mode.
    /// </summary>
    private void EnableButtons()
    {
        var valid_path = IsValidPath();
        EnableDisableImportExportButtons(valid_path);
        // Assigning index 0 raises SelectedIndexChanged before the selection buttons below are
        // updated.
        if (ImportExport_ComboBox.SelectedIndex == -1 & valid_path)
        {
            if (ImportExport_ComboBox.Items.Count > 0)
            {
                ImportExport_ComboBox.SelectedIndex = 0;
            }
        }

        // Full mode disables the lists, since that mode takes everything regardless of marks.
        EnableDisableSelectionButtons(valid_path && !IsFullBackupRestore);
    }

    /// <summary>
    /// The list labels follow the flag as passed, but the arrow buttons and double-click also need
    /// selected-items mode. Example: a valid path in all-items mode enables the labels and keeps
    /// the arrows disabled.
    /// </summary>
    private void EnableDisableSelectionButtons(bool enable)
    {
        File_Label.Enabled = enable;
        CurrentSettings_Label.Enabled = enable;

        enable = enable && IsSelectedItemsBackupRestore;
        SelectOne_Button.Enabled = enable;
        SelectAll_Button.Enabled = enable;
        UnselectOne_Button.Enabled = enable;
        UnselectAll_Button.Enabled = enable;

        _allowDoubleClick = enable;
    }

    private bool IsValidPath()
    {
        if (_exportMode)
        {
            return Directory.Exists(ExternalConfigurationFolder);
        }

        return File.Exists(_filePath);
    }


    private void EnableDisableImportExportButtons(bool enable)
    {
        EnableImportExportButton(enable);
        Settings_GroupBox.Enabled = enable;
    }

    /// <summary>
    /// In selected-items mode the button also needs something marked; the other modes need only the
    /// flag, which is the valid-path result or the combo box's Enabled state.
    /// </summary>
    private void EnableImportExportButton(bool enable)
    {
        bool selected = true;

        if (IsSelectedItemsBackupRestore)
        {
            selected = SomethingIsSelected();
        }

        ImportExport_Button.Enabled = enable & selected;
    }

    /// <summary>
    /// Any ticked extra other than KFI templates counts, as does any target child not in the
    /// unmarked style.
    /// </summary>
    private bool SomethingIsSelected()
    {
        if (ImportExportAnnotations_CheckBox.Checked || ImportExportJobButtons_CheckBox.Checked ||
            ImportExportCustomSeparators_CheckBox.Checked || Dictionaries_CheckBox.Checked || Resources_CheckBox.Checked)
        {
            return true;
        }

        foreach (TreeNode parent_node in Target_TreeView.Nodes)
        {
            foreach (TreeNode child_node in parent_node.Nodes)
            {
                if (child_node.Parent == null) continue;
                if (!IsNodeStyle(child_node, NodeStyle.StyleExisting))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Decodes a mark from font weight and colour; a node without its own font uses its tree's
    /// font, so the node must be attached to a tree. Append is bold and not blue, Overwrite bold
    /// and blue, Existing regular and not blue; a regular blue node matches none and gives false.
    /// </summary>
    private bool IsNodeStyle(TreeNode current_node, NodeStyle node_style)
    {
        var font = current_node.NodeFont ?? current_node.TreeView.Font;
        switch (node_style)
        {
            case NodeStyle.StyleAppend: return font.Bold && current_node.ForeColor != Color.Blue;
            case NodeStyle.StyleOverwrite:
                return font.Bold && current_node.ForeColor == Color.Blue;
            case NodeStyle.StyleExisting:
                return !font.Bold && current_node.ForeColor != Color.Blue;
        }

        return false;
    }

    /// <summary>
    /// Full transfers copy the whole Templates folder rather than per-KFI images.
    /// </summary>
    private bool TransferAllKFITemplates()
    {
        if (_exportMode)
        {
            return ExportFiles(DataFolders.Templates);
        }
        else
        {
            return ImportFiles(DataFolders.Templates);
        }
    }
    /// <summary>
    /// Copies one named file when it exists at the source, creating the target folder. With
    /// backup_files set, an existing target file is first copied into a Backup subfolder under a
    /// timestamped name, so earlier replaced versions are kept.
    /// </summary>
    private void TransferFile(string source_folder, string target_folder, bool backup_files, string file_name) //Used for single lookups
    {
        var source_filepath = Path.Combine(source_folder, file_name);
        string backup_folder_name;
        if (File.Exists(source_filepath))
        {
            Directory.CreateDirectory(target_folder);

            if (backup_files && File.Exists(Path.Combine(target_folder, file_name)))
            {
                backup_folder_name = Path.Combine(target_folder, "Backup");
                Directory.CreateDirectory(backup_folder_name);
                File.Copy(Path.Combine(target_folder, file_name),
                    Path.Combine(backup_folder_name, string.Format(CONFIG_BACKUP_FORMAT, DateTime.Now, file_name)),
                    true);
            }

            File.Copy(source_filepath, Path.Combine(target_folder, file_name), true);
        }
    }

    /// <summary>
    /// Copies every top-level file, overwriting existing ones; subfolders are not copied. An absent
    /// or empty source folder creates nothing at the target.
    /// </summary>
    private void TransferFiles(string source_folder, string target_folder)
    {
        if (Directory.Exists(source_folder) && Directory.GetFiles(source_folder).Length > 0)
        {

            Directory.CreateDirectory(target_folder);

            foreach (var source_filepath in Directory.GetFiles(source_folder))
            {
                File.Copy(source_filepath, Path.Combine(target_folder, Path.GetFileName(source_filepath)), true);
            }
        }
    }

    /// <summary>
    /// Same as TransferFiles, except that each file about to be overwritten is first copied into
    /// the target's Backup subfolder under a timestamped name.
    /// </summary>
    private void TransferFilesBackingUpExisting(string source_folder, string target_folder)
    {
        if (Directory.Exists(source_folder) && Directory.GetFiles(source_folder).Length > 0)
        {
            Directory.CreateDirectory(target_folder);

            foreach (var source_filepath in Directory.GetFiles(source_folder))
            {
                if (File.Exists(Path.Combine(target_folder, Path.GetFileName(source_filepath))))
                {
                    var backup_folder_name = Path.Combine(target_folder, "Backup");
                    Directory.CreateDirectory(backup_folder_name);
                    File.Copy(Path.Combine(target_folder, Path.GetFileName(source_filepath)),
                        Path.Combine(backup_folder_name,
                            string.Format(CONFIG_BACKUP_FORMAT, DateTime.Now, Path.GetFileName(source_filepath))),
                        true);
                }

                File.Copy(source_filepath, Path.Combine(target_folder, Path.GetFileName(source_filepath)), true);
            }
        }
    }

    /// <summary>
    /// Page logos are copied before column logos, and &amp;&amp; means a failure in the first skips
    /// the second.
    /// </summary>
    private bool TransferAllJobButtonLogos()
    {
        if (_exportMode)
        {
            return ExportFiles(DataFolders.JobButtonPageLogos) && ExportFiles(DataFolders.JobButtonColumnLogos);
        }
        return ImportFiles(DataFolders.JobButtonPageLogos) && ImportFiles(DataFolders.JobButtonColumnLogos);
    }

    /// <summary>
    /// ImportFiles and ExportFiles map the same relative folder between the external folder and the
    /// common data folder in opposite directions, turning any exception into a logged false.
    /// </summary>
    private bool ImportFiles(string relative_folder_path)
    {
        try
        {
            var source_folder = PathUtil.Combine(ExternalConfigurationFolder, relative_folder_path);
            var target_folder = PathUtil.Combine(_appContext.CommonDataFolder, relative_folder_path);

            TransferFiles(source_folder, target_folder);
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
            return false;
        }
    }

    private bool ImportFilesBackingUpExisting(string relative_folder_path)
    {
        try
        {
            var source_folder = PathUtil.Combine(ExternalConfigurationFolder, relative_folder_path);
            var target_folder = PathUtil.Combine(_appContext.CommonDataFolder, relative_folder_path);

            TransferFilesBackingUpExisting(source_folder, target_folder);
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
            return false;
        }
    }
    private bool ExportFiles(string relative_folder_path)
    {
        try
        {
            var source_folder = PathUtil.Combine(_appContext.CommonDataFolder, relative_folder_path);
            var target_folder = PathUtil.Combine(ExternalConfigurationFolder, relative_folder_path);

            TransferFiles(source_folder, target_folder);
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
            return false;
        }
    }

    /// <summary>
    /// Imports back up the lookup files they replace; exports overwrite files in the export folder.
    /// </summary>
    private bool TransferAllLookups()
    {
        if (_exportMode)
        {
            return ExportFiles(LOOKUPS_NODE_NAME);
        }
        return ImportFilesBackingUpExisting(LOOKUPS_NODE_NAME);
    }

    /// <summary>
    /// Each name gets .txt added back and missing files are skipped: Suppliers copies
    /// Suppliers.txt. Only imports keep backups of replaced lookup files.
    /// </summary>
    private bool TransferSelectedLookups(List<string> selected_lookups)
    {
        try
        {
            string? source_folder;
            string? target_folder;
            if (_exportMode)
            {
                source_folder = AppFolderPaths.Lookups(_appContext);
                target_folder = Path.Combine(ExternalConfigurationFolder, LOOKUPS_NODE_NAME);
            }
            else
            {
                source_folder = Path.Combine(ExternalConfigurationFolder, LOOKUPS_NODE_NAME);
                target_folder = AppFolderPaths.Lookups(_appContext);
            }

            foreach (string lookup in selected_lookups)
            {
                TransferFile(source_folder, target_folder, !_exportMode, lookup + ".txt");
            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
            return false;
        }
    }


    /// <summary>
    /// Takes every job listed in the source tree: on export the live jobs, on import the jobs of
    /// the chosen file.
    /// </summary>
    private bool TransferAllCustomSeparators()
    {
        try
        {
            //Obtain job names from the treeview and call transfer. This will allow for selective export/import of separater folders
            var source_job_names = new string[Source_TreeView.Nodes[JOBS_NODE_NAME].Nodes.Count];

            for (int i = 0; i < Source_TreeView.Nodes[JOBS_NODE_NAME].Nodes.Count; i++)
            {
                source_job_names[i] = Source_TreeView.Nodes[JOBS_NODE_NAME].Nodes[i].Text;
            }

            TransferCustomSeparators(source_job_names.ToList());

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
            return false;
        }
    }

    private bool TransferAllDictionaries()
    {
        if (_exportMode)
        {
            return ExportFiles(DataFolders.Dictionaries);
        }

        return ImportFiles(DataFolders.Dictionaries);
    }
    private bool TransferResourcesFolder()
    {
        if (_exportMode)
        {
            return ExportFiles(DataFolders.Resources);
        }

        return ImportFiles(DataFolders.Resources);
    }
    /// <summary>
    /// Marks every item of every category, root first and then its children. Called on the UI
    /// thread by the button and on the worker thread by the all-items transfers, so it marshals
    /// itself with Invoke, which returns only once all marking is done.
    /// </summary>
    private void SelectAllNodes()
    {
        void SelectAllNodes_Internal()
        {
            FormUtil.SetWaitCursor(this);
            try
            {
                TransferNode(Source_TreeView.Nodes[CONNECTION_PROFILES_NODE_NAME].Text, null);
                TransferChildNodes(Source_TreeView.Nodes[CONNECTION_PROFILES_NODE_NAME]);

                TransferNode(Source_TreeView.Nodes[JOBS_NODE_NAME].Text, null);
                TransferChildNodes(Source_TreeView.Nodes[JOBS_NODE_NAME]);

                TransferNode(KFIS_NODE_NAME, null);
                TransferChildNodes(Source_TreeView.Nodes[KFIS_NODE_NAME]);

                TransferNode(UPLOADS_NODE_NAME, null);
                TransferChildNodes(Source_TreeView.Nodes[UPLOADS_NODE_NAME]);

                TransferNode(ROUTES_NODE_NAME, null);
                TransferChildNodes(Source_TreeView.Nodes[ROUTES_NODE_NAME]);

                TransferNode(REPORTS_NODE_NAME, null);
                TransferChildNodes(Source_TreeView.Nodes[REPORTS_NODE_NAME]);

                TransferNode(BARCODES_NODE_NAME, null);
                TransferChildNodes(Source_TreeView.Nodes[BARCODES_NODE_NAME]);

                TransferNode(LOOKUPS_NODE_NAME, null);
                TransferChildNodes(Source_TreeView.Nodes[LOOKUPS_NODE_NAME]);

                EnableImportExportButton(ImportExport_ComboBox.Enabled);
                ExpandSettingsTreeView(Target_TreeView, false);
            }
            finally
            {
                FormUtil.SetDefaultCursor(this);
            }
        }

        if (InvokeRequired)
        {
            Invoke(new Action(SelectAllNodes_Internal));
        }
        else
        {
            SelectAllNodes_Internal();
        }
    }

    /// <summary>
    /// Looks the parent up again by name in the source tree and moves each of its children.
    /// </summary>
    private void TransferChildNodes(TreeNode source_parent_node)
    {
        foreach (TreeNode source_node in Source_TreeView.Nodes[source_parent_node.Name].Nodes)
        {
            TransferNode(source_node.Name, source_parent_node);
        }
    }

    /// <summary>
    /// Marks one node as moving from the source tree to the target tree, matched by key under the
    /// parent of the same name. A missing target item is added bold black with its source marked
    /// the same; an existing one turns bold blue on both sides. Nodes that already carry a mark
    /// keep it. From a non-UI thread the call is re-issued through Invoke.
    /// </summary>
    private void TransferNode(string node_key, TreeNode source_parent_node)
    {
        void TransferNode_Internal()
        {
            try
            {
                TreeNode parent_node = null;
                TreeNode target_node = null;

                // A target root missing its category is added as appended; a present root still
                // unmarked turns blue, as does the source root.
                if (source_parent_node != null)
                {
                    if (Target_TreeView.Nodes.ContainsKey(source_parent_node.Name))
                    {
                        parent_node = Target_TreeView.Nodes[source_parent_node.Name];
                        if (NodeHasRegularStyle(parent_node))
                        {
                            SetNodeStyle(parent_node, NodeStyle.StyleOverwrite);
                        }
                    }
                    else
                    {
                        parent_node = AddNode(Target_TreeView, null, source_parent_node.Name, NodeStyle.StyleAppend);
                    }

                    if (NodeHasRegularStyle(source_parent_node))
                    {
                        SetNodeStyle(source_parent_node, NodeStyle.StyleOverwrite);
                    }
                }

                // With no parent the key names a root, and the root itself is marked on both
                // sides.
                var source_node = source_parent_node != null
                    ? source_parent_node.Nodes[node_key]
                    : Source_TreeView.Nodes[node_key];
                var target_nodes = parent_node != null ? parent_node.Nodes : Target_TreeView.Nodes;

                if (!target_nodes.ContainsKey(node_key))
                {
                    target_node = AddNode(Target_TreeView, parent_node, node_key, NodeStyle.StyleAppend);
                    if (NodeHasRegularStyle(source_node))
                    {
                        SetNodeStyle(source_node, NodeStyle.StyleAppend);
                    }
                }
                else
                {
                    target_node = target_nodes[node_key];
                    if (NodeHasRegularStyle(target_node))
                    {
                        SetNodeStyle(target_node, NodeStyle.StyleOverwrite);
                    }

                    if (NodeHasRegularStyle(source_node))
                    {
                        SetNodeStyle(source_node, NodeStyle.StyleOverwrite);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        // Invoke blocks until the UI thread has run the call, so callers find the marks in place
        // when it returns.
        if (InvokeRequired)
        {
            Action<string, TreeNode> invoker = TransferNode;
            Invoke(invoker, node_key, source_parent_node);
        }
        else
        {
            TransferNode_Internal();
        }
    }

    /// <summary>
    /// True only for a node given its own regular font, which only the Existing style does; marked
    /// nodes have a null NodeFont and give false. GetSelectedItems relies on this to treat every
    /// other child as chosen.
    /// </summary>
    private static bool NodeHasRegularStyle(TreeNode node)
    {
        return node.NodeFont != null && !node.NodeFont.Bold;
    }

    /// <summary>
    /// Name and Text are both set to the key, so lookups by Name and reads of Text give the same
    /// string.
    /// </summary>
    private TreeNode AddNode(TreeView tree_view, TreeNode parent_node, string node_key, NodeStyle initial_style)
    {
        var node = new TreeNode();
        node.Name = node_key;
        node.Text = node_key;
        SetNodeStyle(node, initial_style);
        if (parent_node is null)
        {
            tree_view.Nodes.Add(node);
        }
        else
        {
            parent_node.Nodes.Add(node);
        }

        return node;
    }

    private void SetNodeStyle(TreeNode current_node, NodeStyle node_style)
    {
        switch (node_style)
        {
            case NodeStyle.StyleAppend:
                current_node.NodeFont = null;
                current_node.ForeColor = Color.Black;
                break;
            case NodeStyle.StyleOverwrite:
                current_node.NodeFont = null;
                current_node.ForeColor = Color.Blue;
                break;
            case NodeStyle.StyleExisting:
                // Each unmarked node gets its own regular copy of the target tree's font, which is
                // what NodeHasRegularStyle detects.
                current_node.NodeFont = new Font(Target_TreeView.Font, FontStyle.Regular);
                current_node.ForeColor = Color.Black;
                break;
        }
    }


    #endregion

    #region ImportExport Control Events raised

    private void SelectAll_Button_Click(object sender, EventArgs e)
    {
        SelectAllNodes();
    }

    /// <summary>
    /// Normalises the typed name: a blank name falls back to the live config file's name, and when
    /// FileHasExtension reports no .cfg extension, Path.ChangeExtension replaces or adds one.
    /// Example: backup becomes backup.cfg and data.ini becomes data.cfg.
    /// </summary>
    private string GetExportFileName()
    {
        var exportFileName = ExportFileName_TextBox.Text.Trim();
        if (string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(exportFileName)))
        {
            exportFileName = Path.GetFileName(_appContext.ConfigFile.FilePath);
        }

        if (!PathUtil.FileHasExtension(exportFileName, ".cfg"))
        {
            exportFileName = Path.ChangeExtension(exportFileName, "cfg");
        }

        return exportFileName;
    }
    /// <summary>
    /// Picks the export folder or the import file, remembers its directory for next time, reloads
    /// through ChangePath and refreshes the option checkboxes from the new availability flags. A
    /// cancelled dialog changes nothing.
    /// </summary>
    private void ChooseFile_Button_Click(object sender, EventArgs e)
    {
        string? path = string.Empty;
        var set_path = false;

        try
        {
            if (_exportMode)
            {
                if (OIFileDialog.BrowseForFolder(this, "Choose a folder to export to",

                        _appContext.AppConfig.LastImportExportDirectory, out path))
                {
                    set_path = true;
                }
            }
            else
            {
                using (var openFileDialog = new OpenFileDialog())
                {
                    openFileDialog.Filter = "Configuration File|*.cfg";
                    openFileDialog.FilterIndex = 0;
                    openFileDialog.DefaultExt = ".cfg";
                    openFileDialog.Multiselect = false;
                    openFileDialog.InitialDirectory = _appContext.AppConfig.LastImportExportDirectory;
                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        path = openFileDialog.FileName;
                        set_path = true;
                    }
                }
            }

            if (set_path && !string.IsNullOrEmpty(path))
            {
                // Export remembers the chosen folder itself; import remembers the folder
                // containing the chosen file.
                _appContext.AppConfig.LastImportExportDirectory = _exportMode
                    ? new PathSetting(path)
                    : new PathSetting(Path.GetDirectoryName(path));
                ChangePath(path);
                ConfigureOptionCheckBoxes();
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Reads the marks from the target tree, one list per category.
    /// </summary>
    private SelectedItems GetAllSelectedItems()
    {
        return new SelectedItems()
        {
            ConnectionProfiles = GetSelectedItems(CONNECTION_PROFILES_NODE_NAME),
            Jobs = GetSelectedItems(JOBS_NODE_NAME),
            Kfis = GetSelectedItems(KFIS_NODE_NAME),
            Routes = GetSelectedItems(ROUTES_NODE_NAME),
            Uploads = GetSelectedItems(UPLOADS_NODE_NAME),
            Reports = GetSelectedItems(REPORTS_NODE_NAME),
            Barcodes = GetSelectedItems(BARCODES_NODE_NAME),
            Lookups = GetSelectedItems(LOOKUPS_NODE_NAME)
        };
    }

    /// <summary>
    /// Wraps the live configuration and config file together with the installed lookup names.
    /// </summary>
    private SettingItems GetApplicationItems()
    {
        return new SettingItems(_appContext.AppConfig, _appContext.ConfigFile) { Lookups = _installedLookups };
    }

    /// <summary>
    /// Export copies from the application to the file and import from the file to the application;
    /// GetTargetItems returns the other side.
    /// </summary>
    private SettingItems GetSourceItems()
    {
        return _exportMode ? GetApplicationItems() : _fileItems;
    }

    private SettingItems GetTargetItems()
    {
        return _exportMode ? _fileItems : GetApplicationItems();
    }

    /// <summary>
    /// Moves one item together with everything it references; a false result shows the user an
    /// error, since some referenced items may not have been marked.
    /// </summary>
    private void TransferReferencedItems(string node_key, string parent_key)
    {
        try
        {
            var selected = GetAllSelectedItems();
            var source = GetSourceItems();

            if (!TransferReferencedNode(node_key, parent_key, selected, source, "Initial"))
            {
                LoggingNotification.LogErrorAndShowUser(
                    $"Error selecting referenced items. Some items may not have been selected when selecting reference items for {node_key}",
                    "Error selecting referenced items");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Marks the node and, for jobs, KFIs, uploads and routes, adds its name to the matching list
    /// before recursing into referenced items that exist in the source and are not yet selected.
    /// Adding first stops cycles: if job A cascades to B and B back to A, the check for A fails on
    /// the second visit. Each call is written transfer_succeeded &amp;&amp; ..., so nothing further
    /// is tried after a failure.
    /// </summary>
    private bool TransferReferencedNode(string node_text, string parent_key, SelectedItems selected,
            SettingItems source, string node_type)
    {
        bool transfer_succeeded = true;
        try
        {
            _logger.LogInformation($"Transfering referenced node ({node_type}): {node_text} to {parent_key}");

            // Source_TreeView.Nodes[parent_key] finds the category root by name, so parent_key
            // must be one of the root names.
            TransferNode(node_text, Source_TreeView.Nodes[parent_key]);
            switch (parent_key)
            {
                case JOBS_NODE_NAME:
                    selected.Jobs.Add(node_text);

                    JobConfiguration job = source.Jobs[node_text];

                    //job model is expected to be non-null at this point
                    foreach (ImportConnectorProfile profile in job.ImportFileConnectorProfiles)
                    {
                        if (transfer_succeeded)
                            TransferConnectionProfileReferences(profile.ConnectionProfileReference, "Job -> Import File Profile -> Connection Profile");
                    }

                    foreach (ImportConnectorProfile profile in job.ImportFolderConnectorProfiles)
                    {
                        if (transfer_succeeded)
                            TransferConnectionProfileReferences(profile.ConnectionProfileReference, "Job -> Import Folder Profile -> Connection Profile");
                    }

                    if (transfer_succeeded)
                        TransferConnectionProfileReferences(job.OutputConnectionProfileReference, "Job -> Output -> Connection Profile");

                    // A cascaded job is followed only when named, present in the source and not
                    // already selected.
                    if (transfer_succeeded && !string.IsNullOrEmpty(job.CascadedJob.Name) &&  source.Jobs.ContainsName(job.CascadedJob.Name) && !selected.Jobs.Contains(job.CascadedJob.Name, StringComparer.CurrentCultureIgnoreCase))
                        transfer_succeeded &=
                            transfer_succeeded && TransferReferencedNode(job.CascadedJob.Name, JOBS_NODE_NAME, selected,
                                source, "Cascaded Job");

                    // Both the job's own KFI and each of its available KFIs are followed.
                    if (source.Kfis != null)
                    {
                        if (transfer_succeeded && !string.IsNullOrEmpty(job.Kfi.Name) && source.Kfis.ContainsName(job.Kfi.Name) && !selected.Kfis.Contains(job.Kfi.Name, StringComparer.CurrentCultureIgnoreCase))
                            transfer_succeeded &=
                                transfer_succeeded && TransferReferencedNode(job.Kfi.Name, KFIS_NODE_NAME, selected,
                                    source, "Job KFI");
                        foreach (string kfi_name in job
                                     .AvailableKfis?.Where(r => !string.IsNullOrEmpty(r.Name) &&
                                                                !selected.Kfis.Contains(r.Name, StringComparer.CurrentCultureIgnoreCase) &&
                                                                source.Kfis.ContainsName(r.Name))
                                     .Select(r => r.Name) ?? Enumerable.Empty<string>())
                        {
                            transfer_succeeded &=
                                transfer_succeeded && TransferReferencedNode(kfi_name, KFIS_NODE_NAME, selected, source,
                                    "Job Available KFI");
                        }
                    }

                    if (transfer_succeeded && !string.IsNullOrEmpty(job.Upload.Name) && source.Uploads != null && source.Uploads.ContainsName(job.Upload.Name) && !selected.Uploads.Contains(job.Upload.Name, StringComparer.CurrentCultureIgnoreCase))
                        transfer_succeeded &=
                            transfer_succeeded && TransferReferencedNode(job.Upload.Name, UPLOADS_NODE_NAME, selected,
                                source, "Job Upload");

                    // The audit report is followed only when the job runs it and has one assigned.
                    if (transfer_succeeded && job.RunAuditReport && !job.AuditReport.IsEmpty && source.Reports != null && source.Reports.ContainsName(job.AuditReport.Name) && !selected.Reports.Contains(job.AuditReport.Name, StringComparer.CurrentCultureIgnoreCase))
                        transfer_succeeded
                            &= transfer_succeeded
                            && TransferReferencedNode(job.AuditReport.Name, REPORTS_NODE_NAME, selected, source,
                                "Job Report");

                    // The barcode print template is followed only when the job prints record
                    // numbers as barcodes.
                    if (transfer_succeeded && job.PrintERDMSRecordNumbersAsBarcodes &&
                        !string.IsNullOrEmpty(job.EdrmsBarcodePrintTemplate.Name)
                        && source.Barcodes != null
                        && source.Barcodes.ContainsName(job.EdrmsBarcodePrintTemplate.Name)
                        && !selected.Barcodes.Contains(job.EdrmsBarcodePrintTemplate.Name,
                            StringComparer.CurrentCultureIgnoreCase)) //if succeeded so far and has barcode and exists and is null/empty selection
                        transfer_succeeded &= transfer_succeeded && TransferReferencedNode(
                            job.EdrmsBarcodePrintTemplate.Name,
                            BARCODES_NODE_NAME, selected, source, "Job Barcode");

                    break;
                case KFIS_NODE_NAME:
                    selected.Kfis.Add(node_text);

                    KfiConfiguration kfi = source.Kfis[node_text];
                    
                    if (transfer_succeeded)
                        TransferConnectionProfileReferences(kfi.ConnectionProfileReference, "KFI -> Connection Profile");

                    // Grid input documents across all fields can each name a connection profile.
                    foreach (var grid_input_document in kfi.Fields.SelectMany(f => f.GridInputDocuments))
                    {
                        if (transfer_succeeded)
                            TransferConnectionProfileReferences(grid_input_document.ConnectionProfileReference, "KFI -> Field -> Grid Input Document -> Connection Profile");
                    }
                    {
                        // Both exception job lists are followed only when the source has jobs.
                        if (transfer_succeeded && source.Jobs != null)
                        {
                            foreach (string name in kfi.DataExceptionJobs?
                                         .Where(r => !string.IsNullOrEmpty(r.Name) &&
                                                     !selected.Jobs.Contains(r.Name, StringComparer.CurrentCultureIgnoreCase) &&
                                                     source.Jobs.ContainsName(r.Name))
                                         .Select(r => r.Name) ?? Enumerable.Empty<string>())
                                transfer_succeeded &= transfer_succeeded
                                                      && TransferReferencedNode(name, JOBS_NODE_NAME, selected,
                                                          source, "Exception Job");
                        }

                        if (transfer_succeeded && source.Jobs != null)
                        {
                            foreach (string name in kfi.RegoExceptionJobs?
                                         .Where(r => !string.IsNullOrEmpty(r.Name) &&
                                                     !selected.Jobs.Contains(r.Name, StringComparer.CurrentCultureIgnoreCase) &&
                                                     source.Jobs.ContainsName(r.Name))
                                         .Select(r => r.Name) ?? Enumerable.Empty<string>())
                                transfer_succeeded &= transfer_succeeded
                                                      && TransferReferencedNode(name, JOBS_NODE_NAME, selected,
                                                          source, "Rego Exception Job");
                        }

                        if (transfer_succeeded && !string.IsNullOrEmpty(kfi.Kfi2.Name) && source.Kfis != null && source.Kfis.ContainsName(kfi.Kfi2.Name) && !selected.Kfis.Contains(kfi.Kfi2.Name, StringComparer.CurrentCultureIgnoreCase))
                            transfer_succeeded &= transfer_succeeded && TransferReferencedNode(kfi.Kfi2.Name,
                                                      KFIS_NODE_NAME, selected, source, "Secondary KFI");
                        if (transfer_succeeded && !string.IsNullOrEmpty(kfi.Upload.Name) && source.Uploads != null && source.Uploads.ContainsName(kfi.Upload.Name) && !selected.Uploads.Contains(kfi.Upload.Name, StringComparer.CurrentCultureIgnoreCase))
                            transfer_succeeded &= transfer_succeeded && TransferReferencedNode(kfi.Upload.Name,
                                UPLOADS_NODE_NAME, selected, source, "KFI Upload");

                        // The break leaves the switch, skipping the lookup scan once a failure has
                        // happened.
                        if (!transfer_succeeded)
                            break;

                        // Lookups are found by name inside the KFI's SQL text, tested against the
                        // source side's lookup names.
                        var lookup_names_referenced_by_kfi = GetLookupNamesReferencedByKfi(kfi, source.Lookups);
                        foreach (var lookup in lookup_names_referenced_by_kfi.Where(n => !selected.Lookups.Contains(n, StringComparer.CurrentCultureIgnoreCase)))
                        {
                            transfer_succeeded &= transfer_succeeded &&
                                                  TransferReferencedNode(lookup, LOOKUPS_NODE_NAME, selected,
                                                      source, "KFI Lookups");
                        }
                    }
                    break;
                case UPLOADS_NODE_NAME:
                    selected.Uploads.Add(node_text);

                    UploadConfiguration upload = source.Uploads[node_text];

                    //upload model is expected to be non-null at this point
                    if (transfer_succeeded)
                    TransferConnectionProfileReferences(upload.ConnectionProfileReference, "Upload -> Connection Profile");

                    // An upload follows its source KFI and the upload it chains to.
                    if (transfer_succeeded && source.Kfis.ContainsName(upload.SourceKfi.Name) && !selected.Kfis.Contains(upload.SourceKfi.Name, StringComparer.CurrentCultureIgnoreCase))
                        transfer_succeeded &= transfer_succeeded && TransferReferencedNode(upload.SourceKfi.Name,
                            KFIS_NODE_NAME, selected, source, "Upload KFI");

                    if (transfer_succeeded && source.Uploads.ContainsName(upload.ChainToUpload.Name) && !selected.Uploads.Contains(upload.ChainToUpload.Name, StringComparer.CurrentCultureIgnoreCase))
                        transfer_succeeded &= transfer_succeeded && TransferReferencedNode(
                            upload.ChainToUpload.Name,
                            UPLOADS_NODE_NAME, selected, source, "Chained Upload");

                    break;
                case ROUTES_NODE_NAME:
                    selected.Routes.Add(node_text);

                    RouteConfiguration route = source.Routes[node_text];

                    foreach (string route_name in route.RecognitionRoutes?
                                 .Where(r => !string.IsNullOrEmpty(r.Name) &&
                                             !selected.Routes.Contains(r.Name, StringComparer.CurrentCultureIgnoreCase) &&
                                             source.Routes.ContainsName(r.Name))
                                 .Select(r => r.Name) ?? Enumerable.Empty<string>())
                        transfer_succeeded &= transfer_succeeded && TransferReferencedNode(route_name,
                            ROUTES_NODE_NAME, selected, source, "Referenced Routes");

                    if (transfer_succeeded)
                    {
                        foreach (ImportConnectorProfile profile in route.ImportFolderConnectorProfiles)
                        {
                            if (transfer_succeeded)
                                TransferConnectionProfileReferences(profile.ConnectionProfileReference, "Route -> Import Folder Profile -> Connection Profile");
                        }

                        foreach (var output_profile_ref in route.RoutingRules.SelectMany(r => r.OutputConnectorProfiles))
                        {
                            if (transfer_succeeded)
                                TransferConnectionProfileReferences(output_profile_ref.ConnectionProfileReference, "Route -> Rule -> Output Profile -> Connection Profile");
                        }
                    }

                    if (transfer_succeeded && source.Kfis.ContainsName(route.Kfi.Name))
                    {
                        // A route's KFI named as the default item is skipped unless the routing
                        // type is Unsorted. Example: a route whose KFI is the default item and
                        // whose type is anything but Unsorted follows no KFI here. Uploads below
                        // use the same rule.
                        if (route.RoutingType == RoutingModes.Unsorted ||
                            !ApplicationConstants.DEFAULT_ITEM.Equals(route.Kfi.Name,
                                StringComparison.InvariantCultureIgnoreCase))
                        {
                            _logger.LogTrace($"Preparing to transfer route KFI: {route.Kfi.Name}");
                            if (!selected.Kfis.Contains(route.Kfi.Name, StringComparer.CurrentCultureIgnoreCase))
                            {
                                _logger.LogTrace($"Transferring route KFI: {route.Kfi.Name}");
                                transfer_succeeded &= transfer_succeeded && TransferReferencedNode(route.Kfi.Name,
                                    KFIS_NODE_NAME,
                                    selected, source, "Route KFI");
                            }
                        }
                    }

                    if (transfer_succeeded && source.Uploads.ContainsName(route.Upload.Name))
                    {
                        if (route.RoutingType == RoutingModes.Unsorted ||
                            !ApplicationConstants.DEFAULT_ITEM.Equals(route.Upload.Name,
                                StringComparison.InvariantCultureIgnoreCase))
                        {
                            _logger.LogTrace($"Preparing to transfer route Upload: {route.Upload.Name}");
                            if (!selected.Uploads.Contains(route.Upload.Name, StringComparer.CurrentCultureIgnoreCase))
                            {
                                _logger.LogTrace($"Transferring route Upload: {route.Upload.Name}");
                                transfer_succeeded &= transfer_succeeded && TransferReferencedNode(route.Upload.Name,
                                    UPLOADS_NODE_NAME,
                                    selected, source, "Route Upload");
                            }
                        }
                    }

                    if (transfer_succeeded && source.Routes.ContainsName(route.CascadedRoute.Name) && !selected.Routes.Contains(route.CascadedRoute.Name, StringComparer.CurrentCultureIgnoreCase))
                        transfer_succeeded &= transfer_succeeded && TransferReferencedNode(
                            route.CascadedRoute.Name, ROUTES_NODE_NAME, selected,
                            source, "Cascaded Route");
                    break;
                case REPORTS_NODE_NAME:
                    selected.Reports.Contains(node_text);

                    ReportConfiguration report = source.Reports[node_text];

                    // A report tied to one job or route follows it; an empty name or (All) follows
                    // nothing, and isForJob decides whether jobs or routes are searched.
                    if (transfer_succeeded && !string.IsNullOrEmpty(report.JobOrRouteName) && !string.Equals(report.JobOrRouteName, "(All)", StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (report.isForJob && !(selected.Jobs.Contains(report.JobOrRouteName,
                                                   StringComparer.CurrentCultureIgnoreCase)) &&
                                               source.Jobs.ContainsName(report.JobOrRouteName))
                            transfer_succeeded &= transfer_succeeded && TransferReferencedNode(
                                report.JobOrRouteName, JOBS_NODE_NAME, selected,
                                source, "Report Job");
                        else if (report.isForJob == false && !(selected.Routes.Contains(report.JobOrRouteName,
                                                                 StringComparer.CurrentCultureIgnoreCase)) &&
                                 source.Routes.ContainsName(report.JobOrRouteName))
                            transfer_succeeded &= transfer_succeeded && TransferReferencedNode(
                                report.JobOrRouteName, ROUTES_NODE_NAME, selected,
                                source, "Report Route");
                    }

                    break;
                case BARCODES_NODE_NAME:
                    selected.Barcodes.Contains(node_text);
                    break;
                case LOOKUPS_NODE_NAME:
                    selected.Lookups.Contains(node_text);
                    break;
            }


            return transfer_succeeded;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
            return false;
        }

        //Transfers referenced connection profiles
        void TransferConnectionProfileReferences(ConnectionProfileReference connection_profile_reference, string source_hint)
        {
            // Connection profiles are followed only when assigned, not dynamically named, not yet
            // selected and present in the source. The helper shares the enclosing call's selection
            // lists and result.
            if (connection_profile_reference.IsAssigned &&
                !connection_profile_reference.UseDynamicName &&
                !selected.ConnectionProfiles.Contains(connection_profile_reference.Name, StringComparer.CurrentCultureIgnoreCase) &&
                source.ConnectionProfiles.ContainsName(connection_profile_reference.Name))
                transfer_succeeded &= TransferReferencedNode(connection_profile_reference.Name,
                    CONNECTION_PROFILES_NODE_NAME, selected, source, source_hint);
        }
    }

    /// <summary>
    /// Only data sources whose connector id is CsvLookups, compared case-insensitively, can refer
    /// to lookup files.
    /// </summary>
    private static bool DataSourceUsesCsvLookups(DataSourceConnectionSettings? data_source)
    {
        return string.Equals(data_source.ConnectorId, "CsvLookups", StringComparison.CurrentCultureIgnoreCase);
    }

    /// <summary>
    /// Gathers SQL from the KFI's fields and registration points that use the CSV lookups
    /// connector, then returns the lookup names that any statement refers to after FROM. Both
    /// queries are deferred, so they are re-evaluated for each lookup name tested.
    /// </summary>
    private List<string> GetLookupNamesReferencedByKfi(KfiConfiguration kfi, List<string> lookups)
    {
        IEnumerable<string> odbc_field_sql =
            from @field in kfi.Fields
            from s in GetFieldSqlStatements(@field)
            where !string.IsNullOrWhiteSpace(s)
            select s;

        IEnumerable<string> odbc_rego_sql =
            from p in kfi.TemplatePages
            from r in p.RegistrationPoints
            where r.EnableOdbcLookup && DataSourceUsesCsvLookups(r.DataSource) &&
                  !string.IsNullOrWhiteSpace(r.OdbcSQLStatement)
            select r.OdbcSQLStatement;

        return
            (from l in lookups
                where odbc_field_sql.Any(s => SqlStatementContainsLookupName(s, l)) ||
                      odbc_rego_sql.Any(s => SqlStatementContainsLookupName(s, l))
                select l).ToList();
    }

    /// <summary>
    /// Collects the field's SQL from its lookup, validation and output sources, from discovery
    /// profiles when the field uses discovery, and from grid inputs and output columns when it is a
    /// grid, keeping only statements whose source uses the CSV lookups connector.
    /// </summary>
    private List<string> GetFieldSqlStatements(KfiFieldConfiguration field)
    {
        var field_odbc_statements = new List<string>();

        if (DataSourceUsesCsvLookups(field.LookupDataSource))
        {
            field_odbc_statements.Add(field.OdbcSQLStatement);
        }
        
        if (DataSourceUsesCsvLookups(field.ValidateDataSource))
        {
            field_odbc_statements.Add(field.ValidateOdbcSQLStatement);
        }

        if(DataSourceUsesCsvLookups(field.OutputDataSource)) 
            field_odbc_statements.Add(field.OutputOdbcSQLStatement);

        if (field.RecognitionType == RecognitionTypes.Discovery)
        {
            field_odbc_statements.AddRange(
                from dp
                    in field.DiscoveryProfiles
                where dp.PopulateDiscoverySearchStringsUsingODBC && DataSourceUsesCsvLookups(dp.LookupDataSource)
                select dp.DiscoveryOdbcSQLStatement);
        }

        if (field.IsGrid)
        {
            field_odbc_statements.AddRange(
                from id in field.GridInputDocuments
                where id.GridType == GridTypes.SQLDataTable && DataSourceUsesCsvLookups(id.DataSource)
                select id.SqlQuery);

            field_odbc_statements.AddRange(
                from od in field.GridOutputDocuments
                from odc in od.Columns
                from s in GetOutputColumnSqlStatements(odc)
                select s);
        }

        return field_odbc_statements;
    }

    /// <summary>
    /// An output column's lookup query counts only for the alternate sources listed; its validation
    /// queries count when their validation type is ODBC.
    /// </summary>
    internal static List<string> GetOutputColumnSqlStatements(GridOutputColumnConfiguration output_column)
    {
        var column_sql = new List<string>();
        if (DataSourceUsesCsvLookups(output_column.LookupDataSource))
        {
            if (output_column.AlternateSource == CellValueSources.ODBC ||
                output_column.AlternateSource == CellValueSources.DifferenceOfColumns ||
                output_column.AlternateSource == CellValueSources.ProductOfColumns)
            {
                column_sql.Add(output_column.SqlQuery);
            }
        }

        if (output_column.ValueValidationType == ColumnValidationTypes.Odbc &&
            DataSourceUsesCsvLookups(output_column.ValidationDataSource))
        {
            column_sql.Add(output_column.ValueValidationQuery);
        }

        if (output_column.TotalValidationType == ColumnValidationTypes.Odbc &&
            DataSourceUsesCsvLookups(output_column.ValidationDataSource))
        {
            column_sql.Add(output_column.TotalValidationQuery);
        }

        return column_sql;
    }
    
    /// <summary>
    /// Matches the lookup name as a whole word anywhere after a FROM, ignoring case; Regex.Escape
    /// keeps characters such as a dot literal. Example: SELECT Code FROM Suppliers matches
    /// Suppliers but not Supp. Because .* spans the rest of the text, a name in a later WHERE
    /// clause matches too. Any exception, such as a null statement, is logged and gives false.
    /// </summary>
    private bool SqlStatementContainsLookupName(string sql_statement, string lookup_name)
    {
        try
        {
            return Regex.IsMatch(sql_statement, "FROM.*\\b" + Regex.Escape(lookup_name) + "\\b",
                RegexOptions.IgnoreCase);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }

        return false;
    }
    
    /// <summary>
    /// Returns the text of marked children under the named target root; a missing root gives an
    /// empty list.
    /// </summary>
    private List<string> GetSelectedItems(string target_parent_key)
    {
        try
        {
            return Target_TreeView.Nodes.ContainsKey(target_parent_key)
                ? Target_TreeView.Nodes[target_parent_key].Nodes.Cast<TreeNode>().Where(n => !NodeHasRegularStyle(n)).Select(n => n.Text).ToList()
                : new List<string>();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }

        return new List<string>();
    }

    /// <summary>
    /// Moves the source tree's selected node: a root moves with all its children, a child alone or
    /// with its references when that checkbox is ticked. Then refreshes the action button.
    /// </summary>
    private void TransferSelectedItem()
    {
        try
        {
            Cursor = Cursors.WaitCursor;
            if (Source_TreeView.SelectedNode != null)
            {
                // Roots are moved whole even when referenced items are turned on.
                if (Source_TreeView.SelectedNode.Parent == null) //Is Parent
                {
                    TransferNode(Source_TreeView.SelectedNode.Name, null);
                    TransferChildNodes(Source_TreeView.Nodes[Source_TreeView.SelectedNode.Name]);
                }
                else //Is Child
                {
                    if (IncludeReferencedItems_CheckBox.Checked)
                    {
                        TransferReferencedItems(Source_TreeView.SelectedNode.Name,
                            Source_TreeView.SelectedNode.Parent.Name);
                    }
                    else
                    {
                        TransferNode(Source_TreeView.SelectedNode.Name, Source_TreeView.SelectedNode.Parent);
                    }

                    ExpandSettingsTreeView(Target_TreeView, true);
                }

                EnableImportExportButton(ImportExport_ComboBox.Enabled);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    private void SelectOne_Button_Click(object sender, EventArgs e)
    {
        if (Source_TreeView.SelectedNode != null)
        {
            TransferSelectedItem();
        }
    }

    private void UnselectAll_Button_Click(object sender, EventArgs e)
    {
        UnselectAll();
    }

    /// <summary>
    /// Clears every mark in the target tree, root by root, then refreshes the action button.
    /// </summary>
    private void UnselectAll()
    {
        try
        {
            Cursor = Cursors.Default;
            UnsetParent(Target_TreeView.Nodes[CONNECTION_PROFILES_NODE_NAME]);
            UnsetParent(Target_TreeView.Nodes[JOBS_NODE_NAME]);
            UnsetParent(Target_TreeView.Nodes[KFIS_NODE_NAME]);
            UnsetParent(Target_TreeView.Nodes[UPLOADS_NODE_NAME]);
            UnsetParent(Target_TreeView.Nodes[ROUTES_NODE_NAME]);
            UnsetParent(Target_TreeView.Nodes[BARCODES_NODE_NAME]);
            UnsetParent(Target_TreeView.Nodes[REPORTS_NODE_NAME]);
            UnsetParent(Target_TreeView.Nodes[LOOKUPS_NODE_NAME]);

            EnableImportExportButton(ImportExport_ComboBox.Enabled);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    private void UnselectOne_Button_Click(object sender, EventArgs e)
    {
        try
        {
            Cursor = Cursors.WaitCursor;
            if (Target_TreeView.SelectedNode != null)
            {
                if (Target_TreeView.SelectedNode.Parent == null)
                {
                    //e.g. Node = Kfis
                    UnsetParent(Target_TreeView.SelectedNode);
                }
                else
                {
                    //e.g. Node = Kfi1
                    UnsetItem(Target_TreeView.SelectedNode, false);
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Clears the marks of every child under the given root, then returns the root itself to the
    /// unmarked style. The loops run backwards because appended children are removed from the tree
    /// during the loop.
    /// </summary>
    private void UnsetParent(TreeNode parent_node)
    {
        if (Target_TreeView.Nodes.Contains(parent_node))
        {
            for (int i = Target_TreeView.Nodes.Count - 1; i >= 0; i--)
            {
                TreeNode node = Target_TreeView.Nodes[i];

                for (int j = node.Nodes.Count - 1; j >= 0; j--)
                {
                    TreeNode child_node = node.Nodes[j];
                    if (child_node.Parent != null && child_node.Parent.Name == parent_node.Name)
                    {
                        UnsetItem(child_node, true);
                    }
                }
            }

            SetNodeStyle(parent_node, NodeStyle.StyleExisting);
        }
    }

    /// <summary>
    /// An appended item is removed from the tree and an overwrite item goes back to the unmarked
    /// style. Unless a whole root is being cleared, the root also becomes unmarked once none of its
    /// children stays marked.
    /// </summary>
    private void UnsetItem(TreeNode item_node, bool unset_parent_node)
    {
        TreeNode parent_node = item_node.Parent;
        if (IsNodeStyle(item_node, NodeStyle.StyleAppend))
        {
            Target_TreeView.Nodes.Remove(item_node);
        }
        else if (IsNodeStyle(item_node, NodeStyle.StyleOverwrite))
        {
            SetNodeStyle(item_node, NodeStyle.StyleExisting);
        }

        if (!unset_parent_node && ShouldUnsetParent(parent_node))
        {
            SetNodeStyle(parent_node, NodeStyle.StyleExisting);
        }
    }

    /// <summary>
    /// True when no child of the named root carries a mark; an item already removed no longer
    /// counts.
    /// </summary>
    private bool ShouldUnsetParent(TreeNode target_parent_node)
    {
        var result = true;

        foreach (TreeNode node in Target_TreeView.Nodes)
        {
            foreach (TreeNode child_node in node.Nodes)
            {
                if (child_node.Parent != null && child_node.Parent.Name == target_parent_node.Name &&
                    !IsNodeStyle(child_node, NodeStyle.StyleExisting))
                {
                    result = false;
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Starts the transfer. Export and partial import start the worker at once; a full restore
    /// first swaps the live config file on this thread and starts the worker only when the new
    /// configuration loads and validates.
    /// </summary>
    private void ImportExport_Button_Click(object sender, EventArgs e)
    {
        string? called_config_file = string.Empty;

        try
        {
            // A full restore replaces the live config file. A timestamped backup is made first,
            // then a fixed-name copy used for rollback. Then the import file is copied over the
            // live one, and a fresh configuration is loaded from it. The old collections are
            // cleared once the restore has succeeded.
            if (!_exportMode && IsFullBackupRestore)
            {
                // Declining leaves files and settings untouched.
                if (MessageBox.Show(this,
                        "Warning: Restoring all settings will replace ALL of your current settings with the ones from the file.\n\nAll current settings will be lost! Are you sure you want to do this?",
                        string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    InitialiseProgressBar();

                    // Create a backup of the original file before overwriting as a safety measure
                    File.Copy(_appContext.ConfigFile.FilePath, Path.Combine(Path.GetDirectoryName(_appContext.ConfigFile.FilePath), 
                        string.Format(CONFIG_BACKUP_FORMAT, DateTime.Now, Path.GetFileName(_appContext.ConfigFile.FilePath))), true);

                    // Create a copy of the current config file under the backup name
                    called_config_file = Path.Combine(Path.GetDirectoryName(_appContext.ConfigFile.FilePath),
                        CONFIG_BACKUP_FILE);
                    // This fixed-name copy is what every rollback path copies back.
                    File.Copy(_appContext.ConfigFile.FilePath, called_config_file, true);

                    // Overwrite the current config file with the import file
                    File.Copy(_filePath, _appContext.ConfigFile.FilePath, true);

                    // Keep the current path before switching out the file object
                    string config_file_location = _appContext.ConfigFile.FilePath;

                    // Backup the original config file, because loading the config from the import file
                    // may fail and then we'll need to "rollback"
                    var original_config_file = _appContext.ConfigFile;
                    // The original objects are kept so a rollback can put them back into the
                    // application context.
                    var original_app_config = _appContext.AppConfig;
                    // The new file object is loaded from the live path, which by now holds the
                    // imported contents.
                    _appContext.ConfigFile = new RobustIniConfig(_logger);
                    _appContext.ConfigFile.Load(config_file_location);
                    _appContext.AppConfig = new ApplicationConfiguration(); //New Resets Everything

                    // Reloading the setting's class below will run validation, which updates the Meta section.
                    var iniSerialiser = new IniSerialiser(_appContext.ConfigFile, _logger);
                    // Deserialising and then validating the new file decide whether the worker
                    // starts; either failure restores the backup at once and returns without
                    // running the worker.
                    if (iniSerialiser.Deserialise(_appContext.AppConfig).Succeeded)
                    {
                        _logger.LogInformation("Finished settings load");
                        if (SettingsValidator.ValidateFullConfig(_appContext.AppConfig))
                        {
                            _logger.LogInformation($"Finished settings validation");
                            ApplyWorkerOptions();
                            Export_BackgroundWorker.RunWorkerAsync();

                            // The completion handler runs on the UI thread and cannot run until
                            // this handler returns, so the callback is in place in time even
                            // though it is assigned after RunWorkerAsync.
                            _fullRestoreCompleted = succeeded =>
                            {
                                try
                                {
                                    // Roll back to the original config file if the import has failed
                                    if (!succeeded)
                                    {
                                        _logger.LogError("Import failed - restoring from backup");

                                        File.Copy(called_config_file, config_file_location, true);
                                        _appContext.AppConfig = original_app_config;
                                        _appContext.ConfigFile = original_config_file;
                                    }
                                    else
                                    {
                                        // Reset all of the values in the replaced settings
                                        original_app_config.ConnectionProfiles.Clear();
                                        // Empties the item collections of the replaced
                                        // configuration object, which the context no longer holds.
                                        original_app_config.Jobs.Clear();
                                        original_app_config.Kfis.Clear();
                                        original_app_config.Uploads.Clear();
                                        original_app_config.Routes.Clear();
                                        original_app_config.Reports.Clear();
                                        original_app_config.BarcodePrintTemplates.Clear();
                                    }

                                    // Saved in both cases, so whichever configuration the context
                                    // now holds, restored or new, is written to disk.
                                    SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
                                }
                                catch (Exception ex)
                                {
                                    _logger.LogError(ex, ex.ToString());
                                }
                            };
                            
                        }
                        else
                        {
                            LoggingNotification.LogErrorAndShowUser(@"Settings validation and repair failed - restoring from backup", @"Failed");

                            File.Copy(called_config_file,config_file_location, true);
                            _appContext.AppConfig = original_app_config;
                            _appContext.ConfigFile = original_config_file;
                            return;
                        }
                    }
                    else
                    {
                        LoggingNotification.LogErrorAndShowUser(@"Failed to load new config file - restoring from backup", @"Failed");

                        File.Copy(called_config_file,config_file_location, true);
                        _appContext.AppConfig = original_app_config;
                        _appContext.ConfigFile = original_config_file;
                        return;
                    }
                }
            }
            else
            {
                // Export and partial import need no file swap.
                InitialiseProgressBar();
                ApplyWorkerOptions();
                Export_BackgroundWorker.RunWorkerAsync();
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Closing returns Cancel; only a successful transfer closes the dialog with OK.
    /// </summary>
    private void Close_Button_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    /// <summary>
    /// Normalises the export name, then reloads the same folder so the overwrite prompt and the
    /// file-side tree reflect the new name.
    /// </summary>
    private void ChangeFile()
    {
        ExportFileName_TextBox.Text = GetExportFileName();
        _exportFileName = GetExportFileName();
        ChangePath(_filePath);
    }

    private void ExportFileName_TextBox_Leave(object sender, EventArgs e)
    {
        ChangeFile();
    }

    /// <summary>
    /// Dropping on the source tree unmarks the target tree's selected node; a root unmarks all its
    /// children.
    /// </summary>
    private void Source_TreeView_DragDrop(object? sender, DragEventArgs e)
    {
        if (_sourceTree == Target_TreeView) //Only handle items dragged from Target_TreeView
        {
            if (Target_TreeView.SelectedNode != null && //from existing node
                IsSelectedItemsBackupRestore)
            {
                if (Target_TreeView.SelectedNode.Parent == null) //Parent
                {
                    UnsetParent(Target_TreeView.SelectedNode);
                }
                else //Child
                {
                    UnsetItem(Target_TreeView.SelectedNode, false);
                }
            }
        }
    }

    /// <summary>
    /// Drags start only in selected-items mode.
    /// </summary>
    private void Source_TreeView_ItemDrag(object? sender, ItemDragEventArgs e)
    {
        if (IsSelectedItemsBackupRestore)
        {
            //Set the sender tree view for dragged data
            _sourceTree = Source_TreeView;
            // The payload is only text for the drop targets' format check; the drop handlers act
            // on the selected nodes instead.
            DoDragDrop(e.Item.ToString(), DragDropEffects.Copy | DragDropEffects.Move);
        }
    }

    /// <summary>
    /// Accepts any text payload, which every drag started in these trees carries.
    /// </summary>
    private void Source_TreeView_DragEnter(object? sender, DragEventArgs e)
    {
        if (IsSelectedItemsBackupRestore)
        {
            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                e.Effect = DragDropEffects.Move;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }
    }

    private void Target_TreeView_ItemDrag(object? sender, ItemDragEventArgs e)
    {
        if (IsSelectedItemsBackupRestore)
        {
            //Set the sender tree view for dragged data
            _sourceTree = Target_TreeView;
            DoDragDrop(e.Item.ToString(), DragDropEffects.Copy | DragDropEffects.Move);
        }
    }

    private void Target_TreeView_DragEnter(object? sender, DragEventArgs e)
    {
        if (IsSelectedItemsBackupRestore)
        {
            if (e.Data != null && e.Data.GetDataPresent(DataFormats.Text))
            {
                e.Effect = DragDropEffects.Move;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }
    }

    /// <summary>
    /// Dropping on the target tree moves the source tree's selected node, which
    /// Source_TreeView_MouseDown set to the node under the pointer, then selects and focuses the
    /// matching target node.
    /// </summary>
    private void Target_TreeView_DragDrop(object? sender, DragEventArgs e)
    {
        // Names are read before the move so the matching target node can be found afterwards.
        var node_name = Source_TreeView.SelectedNode?.Name;
        var parent_name = Source_TreeView.SelectedNode?.Parent?.Name;

        if (_sourceTree == Source_TreeView && IsSelectedItemsBackupRestore)
        {
            TransferSelectedItem();

            // Stops at the first root with the parent's name whether or not the item is found
            // under it.
            foreach (TreeNode parent in Target_TreeView.Nodes)
            {
                if (parent.Name != parent_name)
                    continue;

                foreach (TreeNode node in parent.Nodes)
                {
                    if (node.Name != node_name)
                        continue;

                    Target_TreeView.SelectedNode = node;
                    Target_TreeView.Focus();
                    return;
                }

                break;
            }
        }
    }

    /// <summary>
    /// Passing true keeps the list labels enabled; the arrow buttons still depend on the new mode.
    /// </summary>
    private void ImportExport_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        EnableImportExportButton(ImportExport_ComboBox.Enabled);
        EnableDisableSelectionButtons(true);
        ConfigureOptionCheckBoxes();
    }

    /// <summary>
    /// Sets the option checkboxes from the mode and the availability flags. A full export disables
    /// them all, since that path copies every folder regardless. Full mode ticks each available
    /// extra; other modes leave them unticked except template images, ticked when available.
    /// Example: a full import with dictionaries but no resources folder ticks Dictionaries and
    /// leaves Resources unticked and disabled.
    /// </summary>
    private void ConfigureOptionCheckBoxes()
    {
        try
        {
            // Referenced items are shown and ticked by default whenever they can be used.
            IncludeReferencedItems_CheckBox.Visible = IsSelectedItemsBackupRestore;
            IncludeReferencedItems_CheckBox.Checked = IsSelectedItemsBackupRestore;

            // In a full export the template images tick is left as it was, since that path does
            // not read it.
            if (!(IsFullBackupRestore && _exportMode))
            {
                ImportExportKFITemplates_CheckBox.Checked = _templateImagesAvailable;
            }

            var for_full_export = IsFullBackupRestore && _exportMode;
            ImportExportKFITemplates_CheckBox.Enabled = !for_full_export && _templateImagesAvailable;
            ImportExportAnnotations_CheckBox.Checked = IsFullBackupRestore && _annotationsAvailable;
            ImportExportAnnotations_CheckBox.Enabled = !for_full_export && _annotationsAvailable;
            ImportExportJobButtons_CheckBox.Checked = IsFullBackupRestore && _jobButtonsAvailable;
            ImportExportJobButtons_CheckBox.Enabled = !for_full_export && _jobButtonsAvailable;
            ImportExportCustomSeparators_CheckBox.Checked = IsFullBackupRestore && _customSeparatorsAvailable;
            ImportExportCustomSeparators_CheckBox.Enabled = !for_full_export && _customSeparatorsAvailable;
            Dictionaries_CheckBox.Checked = IsFullBackupRestore && _dictionariesAvailable;
            Dictionaries_CheckBox.Enabled = !for_full_export && _dictionariesAvailable;
            Resources_CheckBox.Checked = IsFullBackupRestore && _resourcesAvailable;
            Resources_CheckBox.Enabled = !for_full_export && _resourcesAvailable;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Double-click acts only when the arrow buttons are enabled.
    /// </summary>
    private void Source_TreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
    {
        if (_allowDoubleClick)
        {
            TransferSelectedItem();
        }
    }

    /// <summary>
    /// Double-clicking a target node unmarks it, the same way as dropping it on the source tree.
    /// </summary>
    private void Target_TreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
    {
        if (_allowDoubleClick)
        {
            if (Target_TreeView.SelectedNode.Parent == null)
            {
                UnsetParent(Target_TreeView.SelectedNode);
            }
            else
            {
                UnsetItem(Target_TreeView.SelectedNode, false);
            }
        }
    }

    /// <summary>
    /// Runs on a pool thread; the result is stored in a field for the completion handler, and
    /// exceptions are caught inside the transfer methods.
    /// </summary>
    private void Export_BackgroundWorker_DoWork(object? sender, DoWorkEventArgs e)
    {
        if (_exportMode) //Export
        {
            //Export to a folder
            _logger.LogInformation("Exporting Settings");

            _transferSuccessful = ExportToFolder();
        }
        else //Import
        {
            //Import from a file
            _logger.LogInformation("Importing Settings");

            _transferSuccessful = ImportFromFolder();
        }
    }

    /// <summary>
    /// Runs on the UI thread for each ReportProgress; the value has already been clamped by
    /// UpdateProgressBar.
    /// </summary>
    private void Export_BackgroundWorker_ProgressChanged(object? sender, ProgressChangedEventArgs e)
    {
        if(!string.IsNullOrEmpty(_statusMessage)) _logger.LogInformation(_statusMessage);
        ImportExport_ProgressBar.Value = e.ProgressPercentage;
        Progress_Label.Text = _statusMessage;
    }

    /// <summary>
    /// Runs on the UI thread once the worker has finished.
    /// </summary>
    private void Export_BackgroundWorker_RunWorkerCompleted(object? sender, RunWorkerCompletedEventArgs e)
    {
        // The field is cleared before the call, so the restore callback runs at most once.
        if (_fullRestoreCompleted != null)
        {
            var full_restore_completed = _fullRestoreCompleted;
            _fullRestoreCompleted = null;
            full_restore_completed(_transferSuccessful);
        }

        CompleteProgressBar();

        if (_transferSuccessful)
        {
            _transferMessage = (_exportMode ? "Export" : "Import") + " completed successfully.";
            // A new license needs a restart, so the message is shown at once with a note and then
            // cleared, so that ShowImportExportDialog does not show it again.
            if (_importedLicenseFile)
            {
                _transferMessage += "\n\nA new license file was installed. Restart PriraTor to activate it.";
                _importedLicenseFile = false;
                LoggingNotification.LogInformationAndShowUser(_transferMessage, string.Empty);
                _transferMessage = null;
            }

            ImportExport_ProgressBar.Visible = false;
            // Only a successful run remembers the mode and closes the dialog with OK.
            SaveSelectionType();

            DialogResult = DialogResult.OK;
            Close();
        }
        else
        {
            // On failure the dialog stays open with the bar in its error state, so the user can
            // change the choices and try again.
            ImportExport_ProgressBar.ModifyState(ProgressBarStates.Error);
        }
    }

    /// <summary>
    /// Selects the node under the pointer on mouse down, so a drag or a following button click acts
    /// on that node rather than on a previously selected one.
    /// </summary>
    private void Source_TreeView_MouseDown(object sender, MouseEventArgs e)
    {
        if (Source_TreeView.GetNodeAt(e.Location) != null)
        {
            if (Source_TreeView.GetNodeAt(e.Location).IsSelected == false)
            {
                Source_TreeView.SelectedNode = Source_TreeView.GetNodeAt(e.Location);
            }
        }
    }

    /// <summary>
    /// Each extra checkbox that SomethingIsSelected counts re-evaluates the action button when
    /// toggled.
    /// </summary>
    private void ImportExportJobButtons_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        EnableImportExportButton(ImportExport_ComboBox.Enabled);
    }

    private void ImportExportAnnotations_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        EnableImportExportButton(ImportExport_ComboBox.Enabled);
    }

    private void ImportExportCustomSeparators_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        EnableImportExportButton(ImportExport_ComboBox.Enabled);
    }

    private void Dictionaries_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        EnableImportExportButton(ImportExport_ComboBox.Enabled);
    }

    private void Resources_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        EnableImportExportButton(ImportExport_ComboBox.Enabled);
    }

    #endregion

    #endregion
}
