/*
 * Runs a modal dialog for moving settings between the running application and an external config
 * file, in either export or import mode. SetupForm fills one tree with the current settings, and
 * LoadFromFile fills the other with the file's contents. In import mode the file tree is the
 * source; in export mode the current-settings tree is the source. The user marks items in the
 * target tree by node style, either appended or overwritten, and may pull in items that the chosen
 * ones reference. The import/export buttons turn the marked nodes into item lists and hand them to
 * ConfigurationImporter or ConfigurationExporter on a worker task. Progress reports come back
 * through IImportExportProgress and are marshalled onto the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Validation;
using PriraTor.Core.Common;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.JobButtons;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Settings.ImportExport;
using PriraTor.IO;
using PriraTor.IO.Compression;
using PriraTor.Primitives.Extensions;
using PriraTor.Settings;
using PriraTor.Settings.Serialisers.IniSerialisers;
using PriraTor.Windows.Native;
using PriraTor.Windows.WinForms.Controls;
using static PriraTor.Desktop.UI.WinForms.CustomMessageBox_Dialog;
using static PriraTor.Core.Common.ApplicationConstants;
using static PriraTor.Desktop.Settings.ImportExport.TransferType;
using static System.IO.Path;
using static System.Windows.Forms.DialogResult;
using static System.Windows.Forms.MessageBoxButtons;
using static System.Windows.Forms.MessageBoxIcon;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.UI.WinForms
{
    /// <summary>
    /// Dialogue to display while importing / exporting & restoring / backing up settings.
    /// </summary>
    internal class ImportExport_Form : FenveTia, IImportExportProgress
    {
        #region Private Object Variables
        /// <summary>
        /// Supplies the application name, product name and version numbers used in captions and in
        /// the newer-file version checks.
        /// </summary>
        private readonly IApplicationInfo _applicationInfo;
        /// <summary>
        /// Success text shown by ShowImportExportDialog after the dialog closes. It is cleared when
        /// a license message has already been shown to the user.
        /// </summary>
        private string _transferMessage = string.Empty;
        /// <summary>
        /// In export mode this holds the chosen folder; in import mode it holds the chosen .cfg
        /// file. ExternalConfigurationFolder and IsValidPath read it differently depending on the
        /// mode.
        /// </summary>
        private string _filePath = string.Empty;
        /// <summary>
        /// Export file name, always ending in .cfg once it has passed through GetExportFileName. It
        /// is combined with the export folder to form the target config path.
        /// </summary>
        private string _exportFileName = string.Empty;
        /// <summary>
        /// Last status reported through UpdateProgressBar, so that CompleteProgressBar can show and
        /// log it again.
        /// </summary>
        private string _statusMessage = string.Empty;
        /// <summary>
        /// Set once per call of ShowImportExportDialog. Almost every method branches on it to
        /// decide which tree, which file and which SettingItems play the source and target roles.
        /// </summary>
        private bool _exportMode;
        private bool _transferSuccessful;
        /// <summary>
        /// Set by LoadFromFile when the user answers Yes to clearing an existing export file. It is
        /// then passed to the exporter and also makes LoadFromFile skip reading that file.
        /// </summary>
        private bool _clearExistingContents;
        /// <summary>
        /// Makes sure the remembered backup or restore type is applied to the combo box only on the
        /// first successful load, so later reloads keep the user's current choice.
        /// </summary>
        private bool _lastModeHasBeenSet;
        /// <summary>
        /// Mirrors whether the arrow buttons are enabled, meaning a valid path in selected-items
        /// mode. The tree double-click handlers check it before moving nodes.
        /// </summary>
        private bool _allowDoubleClick;
        /// <summary>
        /// Guards SetupForm so the mode-dependent captions, combo items and current-settings tree
        /// are built only once per form instance.
        /// </summary>
        private bool _setupHasRun;
        /// <summary>
        /// Items read from the external config file by LoadFromFile. It acts as the source when
        /// importing and as the target when exporting.
        /// </summary>
        private SettingItems _fileItems;
        /// <summary>
        /// Names of lookup files found in the application's lookups folder, sorted.
        /// GetApplicationItems reuses it as the Lookups list of the current settings.
        /// </summary>
        private List<string> _installedLookups = new List<string>();
        /// <summary>
        /// These availability flags are set by LoadFromFile and decide which "also import/export"
        /// check boxes ConfigureOptionCheckBoxes can enable or tick.
        /// </summary>
        private bool _annotationsAvailable;
        private bool _templateImagesAvailable;
        private bool _customSeparatorsAvailable;
        private bool _jobButtonsAvailable;
        private bool _dictionariesAvailable;
        private bool _resourcesAvailable;
        /// <summary>
        /// Records which tree started the current drag, so each DragDrop handler acts only on drags
        /// coming from the other tree.
        /// </summary>
        private TreeView _sourceTree;
        #endregion Private Object Variables

        #region Constants
        /// <summary>
        /// Fixed-name copy of the live config written before a full restore. It is copied back over
        /// the live config if the restore fails.
        /// </summary>
        private const string CONFIG_BACKUP_FILE = "PriraTor_Backup.cfg";
        /// <summary>
        /// {0} is the current time and {1} is the config file name. This gives a timestamp-prefixed
        /// copy that is kept alongside the live config.
        /// </summary>
        private const string CONFIG_BACKUP_FORMAT = "{0:yyyyMMdd_HHmmss}_{1}";
        private const string LICENSE_FILE = "PriraTor.lic";
        /// <summary>
        /// Each category name doubles as the key of a top-level tree node, so tree_view.Nodes[...]
        /// lookups and GetSelectedItems depend on these exact strings. LOOKUPS_NODE_NAME is also
        /// used as a folder name in DataFolders.
        /// </summary>
        private const string CONNECTION_PROFILES_NODE_NAME = "Connection Profiles";
        private const string JOBS_NODE_NAME = "Jobs";
        private const string KFIS_NODE_NAME = "KFIs";
        private const string ROUTES_NODE_NAME = "Routes";
        private const string UPLOADS_NODE_NAME = "Uploads";
        private const string REPORTS_NODE_NAME = "Reports";
        private const string BARCODES_NODE_NAME = "Barcodes";
        private const string LOOKUPS_NODE_NAME = "Lookups";
        #endregion Constants

        #region Constructors
        /// <summary>
        /// Only stores the dependencies and builds the controls. The mode is not known until
        /// ShowImportExportDialog runs.
        /// </summary>
        public ImportExport_Form(AppContext app_context, IApplicationInfo application_info, ILogger logger) : base(app_context, logger)
        {
            _applicationInfo = application_info;
            InitializeComponent();
        }
        #endregion Constructors

        #region Form Event Handlers
        /// <summary>
        /// Making both tree fonts bold underpins the node-style scheme. Nodes whose NodeFont is
        /// null inherit this bold font, and IsNodeStyle and NodeHasRegularStyle tell the styles
        /// apart by boldness.
        /// </summary>
        private void ImportExport_Form_Load(object sender, EventArgs e)
        {
            try
            {
                // Set the text of the tree caption bolder
                Source_TreeView.Font = new Font(Source_TreeView.Font, FontStyle.Bold);
                Target_TreeView.Font = new Font(Target_TreeView.Font, FontStyle.Bold);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }
        #endregion Form Event Handlers

        #region Public Methods
        /// <summary>
        /// Records the mode before showing the dialog, because SetupForm is handed to ShowOIDialog
        /// and reads _exportMode when it runs. After the dialog closes, the success notification is
        /// shown only if a transfer succeeded and its message was not already shown.
        /// </summary>
        public DialogResult ShowImportExportDialog(IWin32Window owner, bool exporting)
        {
            _exportMode = exporting;
            DialogResult result = ShowOIDialog(owner, SetupForm);
            if (_transferSuccessful && !string.IsNullOrEmpty(_transferMessage))
                FadingNotification.Show(_transferMessage, _owner, null, _logger);
            return result;
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// The combo index follows the item order added in SetupForm: 0 is the entire
        /// configuration, 1 is all items and 2 is selected items only. An index of -1 makes both
        /// properties false.
        /// </summary>
        private bool IsFullBackupRestore => ImportExport_ComboBox.SelectedIndex == 0;
        private bool IsSelectedItemsBackupRestore => ImportExport_ComboBox.SelectedIndex == 2;
        /// <summary>
        /// Stores the combo index separately for export and import. LoadFromFile reads these values
        /// back the first time it succeeds.
        /// </summary>
        private void SaveSelectionType()
        {
            if (_exportMode)
                _appContext.AppConfig.LastBackupType = ImportExport_ComboBox.SelectedIndex;
            else
                _appContext.AppConfig.LastRestoreType = ImportExport_ComboBox.SelectedIndex;
        }

        /// <summary>
        /// Resets the bar to 0–100 in the normal state and shows the wait cursor.
        /// CompleteProgressBar, which the click handlers call in their finally blocks, restores the
        /// default cursor.
        /// </summary>
        private void InitialiseProgressBar()
        {
            Progress_Label.Text = string.Empty;
            ImportExport_ProgressBar.Minimum = 0;
            ImportExport_ProgressBar.Maximum = 100;
            ImportExport_ProgressBar.Value = 0;
            Progress_Label.Visible = true;
            ImportExport_ProgressBar.ModifyState(ProgressBarStates.Normal);
            ImportExport_ProgressBar.Visible = true;
            Cursor = Cursors.WaitCursor;
        }
        /// <summary>
        /// The reported value is clamped to the bar's range, so 120 shows as 100 and -5 shows as 0.
        /// Empty messages still replace the label but are not logged.
        /// </summary>
        private void UpdateProgressBar(string status_message, int status_value)
        {
            _statusMessage = status_message;
            if (!string.IsNullOrEmpty(_statusMessage))
                _logger.LogInformation(_statusMessage);
            ImportExport_ProgressBar.Value = status_value.Clamp(0, 100);
            Progress_Label.Text = status_message;
        }
        /// <summary>
        /// Called from the click handlers' finally blocks, so it runs after success, failure,
        /// cancel or an early return. It shows the last status again and fills the bar completely.
        /// </summary>
        private void CompleteProgressBar()
        {
            _logger.LogInformation(_statusMessage);
            ImportExport_ProgressBar.Value = 100;
            Progress_Label.Text = _statusMessage;
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Returns true after the setup has run. Export mode starts with an empty path, so
        /// ChangePath leaves the buttons and group box disabled until a folder is chosen, and only
        /// the source tree is filled at once. Import mode fills the target tree with the current
        /// settings and waits for a file to be chosen.
        /// </summary>
        private bool SetupForm()
        {
            if (_setupHasRun)
                return true;
            _setupHasRun = true;
            Main_ToolTip.SetToolTip(IncludeReferencedItems_CheckBox, "Include Referenced Jobs, KFIs, Uploads and Lookups");
            if (_exportMode)
            {
                Text = _applicationInfo.ApplicationName + " - Export Settings";
                // This runs before the combo items are added. EnableButtons therefore sees no
                // items and does not try to pick index 0.
                ChangePath(string.Empty);
                ImportFromExportTo_Label.Text = "Select export folder";
                Settings_GroupBox.Text = "Select settings to export";
                ImportExport_Button.Text = "Export";
                ExportToZip_Button.Visible = true;
                Main_ToolTip.SetToolTip(ChooseFile_Button, "Browse to specify an export folder");
                File_Label.Text = "Settings to be exported";
                CurrentSettings_Label.Text = "Current settings";
                AlsoImportExport_Label.Text = "Also export";
                Main_ToolTip.SetToolTip(ImportExport_ComboBox, "Select the type of export to perform");
                ImportExport_ComboBox.Items.Clear();
                ImportExport_ComboBox.Items.Add("Backup entire PriraTor configuration");
                ImportExport_ComboBox.Items.Add("Export all items (below)");
                ImportExport_ComboBox.Items.Add("Export selected items (below)");
                Main_ToolTip.SetToolTip(Target_TreeView, "Exported items appear here");
                // The export name defaults to the live config's file name. The import branch sets
                // the same text but hides the box.
                ExportFileName_TextBox.Text = GetFileName(_appContext.ConfigFile.FilePath);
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
                Text = _applicationInfo.ApplicationName + " - Import Settings";
                ImportFromExportTo_Label.Text = "Select import file";
                Settings_GroupBox.Text = "Select settings to import";
                ImportExport_Button.Text = "Import";
                ExportToZip_Button.Visible = false;
                Main_ToolTip.SetToolTip(ChooseFile_Button, "Browse to specify an import config file");
                File_Label.Text = "Current settings";
                CurrentSettings_Label.Text = "Settings available for import";
                AlsoImportExport_Label.Text = "Also import";
                Main_ToolTip.SetToolTip(ImportExport_ComboBox, "Select the type of import to perform");
                ImportExport_ComboBox.Items.Clear();
                ImportExport_ComboBox.Items.Add("Restore entire PriraTor configuration");
                ImportExport_ComboBox.Items.Add("Import all items (below)");
                ImportExport_ComboBox.Items.Add("Import selected items (below)");
                Main_ToolTip.SetToolTip(Target_TreeView, "Imported items appear here");
                ExportFileName_TextBox.Text = GetFileName(_appContext.ConfigFile.FilePath);
                ExportFileName_Label.Visible = false;
                ExportFileName_TextBox.Visible = false;
                ExportFileName_FlowLayoutPanel.Visible = false;
                FillCurrentSettingsTree(Target_TreeView);
            }
            return true;
        }

        /// <summary>
        /// Adds the eight top-level category nodes in a fixed order, each holding the current
        /// configuration's item names in natural order. Lookups come from the files in the lookups
        /// folder rather than from AppConfig, and they are cached in _installedLookups for
        /// GetApplicationItems.
        /// </summary>
        private void FillCurrentSettingsTree(TreeView tree_view)
        {
            AddNodeArray(tree_view, CONNECTION_PROFILES_NODE_NAME, _appContext.AppConfig.ConnectionProfiles.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase));
            AddNodeArray(tree_view, JOBS_NODE_NAME, _appContext.AppConfig.Jobs.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase));
            AddNodeArray(tree_view, KFIS_NODE_NAME, _appContext.AppConfig.Kfis.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase));
            AddNodeArray(tree_view, UPLOADS_NODE_NAME, _appContext.AppConfig.Uploads.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase));
            AddNodeArray(tree_view, ROUTES_NODE_NAME, _appContext.AppConfig.Routes.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase));
            AddNodeArray(tree_view, REPORTS_NODE_NAME, _appContext.AppConfig.Reports.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase));
            AddNodeArray(tree_view, BARCODES_NODE_NAME, _appContext.AppConfig.BarcodePrintTemplates.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase));
            _installedLookups = GetLookupNamesFromLookupsFolder(AppFolderPaths.Lookups(_appContext));
            _installedLookups.Sort();
            AddNodeArray(tree_view, LOOKUPS_NODE_NAME, _installedLookups.ToArray());
        }

        /// <summary>
        /// A lookup's name is its file name without the extension, so "Suppliers.csv" gives
        /// "Suppliers". A missing folder gives an empty list rather than an error.
        /// </summary>
        private List<string> GetLookupNamesFromLookupsFolder(string lookups_folder)
        {
            if (!Directory.Exists(lookups_folder))
                return new List<string>();
            return Directory.GetFiles(lookups_folder)
                .Select(file_path => GetFileNameWithoutExtension(file_path))
                .ToList();
        }
        /// <summary>
        /// The category node is always created, even when node_names is null or empty. Later code
        /// indexes Nodes[...] by category key and relies on every category existing. All nodes
        /// start in the existing (regular, unselected) style.
        /// </summary>
        private void AddNodeArray(TreeView tree_view, string parent_key, IEnumerable<string> node_names)
        {
            TreeNode parent_node = AddNode(tree_view, null, parent_key, NodeStyle.StyleExisting);
            if (node_names != null)
                foreach (string node_name in node_names)
                    AddNode(tree_view, parent_node, node_name, NodeStyle.StyleExisting);
        }

        /// <summary>
        /// Folder names relative to the common data folder (current settings) or to the external
        /// configuration folder (import file). LoadFromFile probes these to decide which extra
        /// options are available.
        /// </summary>
        private static class DataFolders
        {
            public const string Dictionaries = "Dictionaries";
            public const string JobButtonPageLogos = "Job Buttons\\Pages";
            public const string JobButtonColumnLogos = "Job Buttons\\Columns";
            public const string Lookups = LOOKUPS_NODE_NAME;
            public const string Templates = "Templates";
            public const string Resources = "Resources";
        }

        /// <summary>
        /// Node state is encoded in the look of the node. StyleExisting is regular black (present
        /// but not chosen). StyleAppend is bold black (new item to be added to the target).
        /// StyleOverwrite is bold blue (item that replaces one already there).
        /// </summary>
        private enum NodeStyle
        {
            StyleExisting,
            StyleAppend,
            StyleOverwrite
        }

        /// <summary>
        /// Applies a newly chosen path and reloads the file tree. The combo box's Enabled value
        /// reflects whether its parent group box was just enabled by EnableButtons, so it works as
        /// a "path is valid" test. If loading fails or is cancelled, the path is cleared again and
        /// the combo box is reset to no selection.
        /// </summary>
        private void ChangePath(string new_file_path)
        {
            _filePath = new_file_path;
            EnableButtons();
            FilePath_TextBox.Text = ImportExport_ComboBox.Enabled ? _filePath : string.Empty;
            if (ImportExport_ComboBox.Enabled)
            {
                ImportExportKFITemplates_CheckBox.Checked = true;
                if (LoadFromFile())
                {
                    // On import, every marking is cleared after a successful load so nothing from
                    // the current settings starts out selected.
                    if (!_exportMode)
                        UnselectAll();
                }
                else
                {
                    FilePath_TextBox.Text = string.Empty;
                    _filePath = string.Empty;
                    EnableButtons();
                    ImportExport_ComboBox.SelectedIndex = -1;
                }
            }
        }

        /// <summary>
        /// Builds the file-side tree from the config at the external location and sets the
        /// availability flags. It returns false on cancel, on a refused newer version or on any
        /// exception, and ChangePath then clears the path. The wait cursor is always reset in
        /// finally.
        /// </summary>
        private bool LoadFromFile()
        {
            try
            {
                _clearExistingContents = false;
                TreeView tree_view;
                if (_exportMode)
                {
                    // ExternalConfigurationFolder is already valid
                    if (File.Exists(Combine(ExternalConfigurationFolder, _exportFileName)))
                    {
                        // Yes clears the existing export file, Cancel aborts the path change, and
                        // No falls through. With No, the existing file's items are loaded and the
                        // export merges into them.
                        DialogResult exists_dialog_result = MessageBox.Show(
                            "An exported config file already exists with this name. Do you want to clear the existing contents?",
                            string.Empty,
                            YesNoCancel);
                        switch (exists_dialog_result)
                        {
                            case Cancel:
                                return false;
                            case Yes:
                                _clearExistingContents = true;
                                break;
                        }
                    }
                    // Only the file-side tree is cleared. The other tree keeps its
                    // current-settings nodes and markings.
                    Target_TreeView.Nodes.Clear();
                }
                else
                    Source_TreeView.Nodes.Clear();
                Cursor = Cursors.WaitCursor;

                IConfigFile config;
                config = new RobustIniConfig(_logger);
                if (_exportMode)
                {
                    config.FilePath = Combine(ExternalConfigurationFolder, _exportFileName);
                    tree_view = Target_TreeView;
                }
                else
                {
                    // The import file is opened read-only, since it is only a source.
                    config.ReadOnly = true;
                    config.FilePath = _filePath;
                    tree_view = Source_TreeView;
                }

                // True unless an export is replacing an existing file. In that case the file is
                // not read, so the target tree gets empty categories and no lookups.
                bool configFileExists = !_exportMode || !_clearExistingContents;
                ApplicationConfiguration app_config = new ApplicationConfiguration();

                if (configFileExists)
                {
                    if (File.Exists(config.FilePath ?? string.Empty))
                    {
                        config.Load(config.FilePath);
                        IniSerialiser config_serialiser = new IniSerialiser(config, _logger);
                        config_serialiser.Deserialise(app_config);

                        //Warn if importing a newer build version than the version of this application - serialiser handles any known breaking changes.
                        if (app_config.Meta.BuildVersion > PrimaryMetaSettings.CurrentBuildVersion)
                        {
                            _logger.LogInformation($"Loading config with newer build version of {app_config.Meta.BuildVersion} - application build version is {PrimaryMetaSettings.CurrentBuildVersion}");
                        }
                        // We Log a Warning and Show a Warning Dialog if we are unable to load a newer config file
                        if (Version.TryParse(app_config.ApplicationVersion, out Version cfgVersion))
                        {
                            // The load is refused only when the file's major.minor is above the
                            // application's. For example, a file at 5.3 is refused by version 5.2,
                            // while a file at 5.2.9 loads in version 5.2 because build and
                            // revision are ignored here.
                            if (cfgVersion.Major > _applicationInfo.Version.Major || (cfgVersion.Major == _applicationInfo.Version.Major && cfgVersion.Minor > _applicationInfo.Version.Minor))
                            {
                                string message = $"Unable to load newer configuration file '{config.FilePath}'. This file has been saved with the newer version {cfgVersion.Major}.{cfgVersion.Minor} of {_applicationInfo.ProductName} which may not be compatible with the current version {_applicationInfo.Version.Major}.{_applicationInfo.Version.Minor}";
                                LoggingNotification.LogWarningAndShowUser(message, $"Failed to Import Configuration File - {_applicationInfo.ApplicationInstanceName}");
                                return false;
                            }
                        }

                        // We Log a Warning and Show a Warning Dialog if the config file was saved with a serialiser version that is newer than this PriraTor.
                        {
                            Version serialiserVersion;
                            if (Version.TryParse(app_config.SerialiserVersion, out serialiserVersion))
                            {
                                // A newer serialiser version does not block the load outright. The
                                // user picks Import or Cancel in the custom dialog, and choosing
                                // Import is recorded in the settings log before loading continues.
                                if (serialiserVersion > IniSerialiser.Version)
                                {
                                    string message = $"The selected configuration file '{config.FilePath}' was saved with the newer version {cfgVersion.Major}.{cfgVersion.Minor} (Build: {cfgVersion.Build}.{cfgVersion.Revision}) of {_applicationInfo.ProductName} which may not be compatible with the current version {_applicationInfo.Version.Major}.{_applicationInfo.Version.Minor} (Build: {_applicationInfo.Version.Build}.{_applicationInfo.Version.Revision})."
                                    + "\n\nIt's recommended that you only continue with the import if you understand the risks involved (e.g some settings may be lost or not imported correctly)";
                                    _logger.LogWarning(message);
                                    List<CustomMessageBoxButton<bool>> message_options = new List<CustomMessageBoxButton<bool>>()
                                    {
                                        new CustomMessageBoxButton<bool>("&Import", true, "Import Newer (Possibly Incompatible) Configuration File", true),
                                        new CustomMessageBoxButton<bool>("&Cancel", false, "Cancel Loading Configuration File", true)
                                    };
                                    if (CustomMessageBox_Dialog.Show(_appContext, this, message, message_options, CustomMessageBoxIcons.Exclamation, 0, 1, $"Import a Configuration from a Newer Version of {_applicationInfo.ProductName}?", _logger))
                                    {
                                        _logger.LogInformation("User continued loading the newer configuration file");
                                        SettingsUtil.WriteToSettingsLog(_appContext.Startup.LogFilePath, _appContext.CommonDataFolder, $"The selected configuration file '{config.FilePath}' was saved with the newer version {cfgVersion.Major}.{cfgVersion.Minor} (Build: {cfgVersion.Build}.{cfgVersion.Revision}) of {_applicationInfo.ProductName} which may not be compatible with the current version {_applicationInfo.Version.Major}.{_applicationInfo.Version.Minor} (Build: {_applicationInfo.Version.Build}.{_applicationInfo.Version.Revision})", _logger);
                                    }
                                    else
                                    {
                                        _logger.LogInformation("User cancelled loading the newer configuration file");
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }

                // Wraps the deserialised configuration together with its config file. This object
                // becomes the file side passed to GetSourceItems or GetTargetItems.
                _fileItems = new SettingItems(app_config, config);
                AddNodeArray(tree_view, CONNECTION_PROFILES_NODE_NAME, _fileItems.ConnectionProfiles.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase));
                AddNodeArray(tree_view, JOBS_NODE_NAME, _fileItems.Jobs.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase));
                AddNodeArray(tree_view, KFIS_NODE_NAME, _fileItems.Kfis.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase));
                AddNodeArray(tree_view, UPLOADS_NODE_NAME, _fileItems.Uploads.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase));
                AddNodeArray(tree_view, ROUTES_NODE_NAME, _fileItems.Routes.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase));
                AddNodeArray(tree_view, REPORTS_NODE_NAME, _fileItems.Reports.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase));
                AddNodeArray(tree_view, BARCODES_NODE_NAME, _fileItems.Barcodes.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase));

                // Lookups on the file side are read from a "Lookups" folder next to the config. In
                // export mode this is the export folder itself.
                string lookupDir = Combine(ExternalConfigurationFolder, "Lookups");
                _fileItems.Lookups = configFileExists ? GetLookupNamesFromLookupsFolder(lookupDir) : new List<string>();
                AddNodeArray(tree_view, LOOKUPS_NODE_NAME, _fileItems.Lookups.NaturalSort(StringComparison.CurrentCultureIgnoreCase));
                // When exporting, the current settings are the source, so annotations, templates
                // and separators are always offered. Job buttons, dictionaries and resources are
                // offered only when they exist locally.
                if (_exportMode)
                {
                    _annotationsAvailable = true;
                    _templateImagesAvailable = true;
                    _customSeparatorsAvailable = true;
                    _jobButtonsAvailable = JobButtonsUtil.AreJobButtonsDefined(_appContext.AppConfig.JobButtons);
                    _dictionariesAvailable = Directory.Exists(PathUtil.Combine(_appContext.CommonDataFolder, DataFolders.Dictionaries));
                    _resourcesAvailable = Directory.Exists(PathUtil.Combine(_appContext.CommonDataFolder, DataFolders.Resources));
                }
                else
                {
                    // When importing, each extra is offered only when the file has an Annotations
                    // section or the matching folder exists beside it.
                    _annotationsAvailable = config.SectionExists("Annotations");
                    _templateImagesAvailable = Directory.Exists(PathUtil.Combine(ExternalConfigurationFolder, DataFolders.Templates));
                    _customSeparatorsAvailable = Directory.Exists(PathUtil.Combine(ExternalConfigurationFolder, "Separator_Pages"));
                    _jobButtonsAvailable = JobButtonsUtil.AreJobButtonsDefined(_fileItems.JobButtons);
                    _dictionariesAvailable = Directory.Exists(PathUtil.Combine(ExternalConfigurationFolder, DataFolders.Dictionaries));
                    _resourcesAvailable = Directory.Exists(PathUtil.Combine(ExternalConfigurationFolder, DataFolders.Resources));
                }

                // Both trees are re-expanded because the file-side tree was rebuilt. Categories
                // for features the license does not cover stay collapsed.
                ExpandSettingsTreeView(Source_TreeView, false);
                ExpandSettingsTreeView(Target_TreeView, false);

                if (!_lastModeHasBeenSet)
                {
                    _lastModeHasBeenSet = true;
                    if (_exportMode)
                        ImportExport_ComboBox.SelectedIndex = _appContext.AppConfig.LastBackupType;
                    else
                        ImportExport_ComboBox.SelectedIndex = _appContext.AppConfig.LastRestoreType;
                }
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// When expand_selected_only is true, only categories that hold marked items are expanded.
        /// Otherwise everything is expanded and the unlicensed categories are collapsed again. A
        /// missing category key makes the indexer return null, and the exception is logged rather
        /// than thrown.
        /// </summary>
        private void ExpandSettingsTreeView(TreeView tree_view, bool expand_selected_only)
        {
            try
            {
                if (expand_selected_only)
                {
                    foreach (TreeNode parent_node in tree_view.Nodes)
                        if (!IsNodeStyle(parent_node, NodeStyle.StyleExisting))
                            parent_node.ExpandAll();
                }
                else
                {
                    tree_view.ExpandAll();
                    // The KFI license covers both the KFIs and Lookups categories.
                    if (!_appContext.License.LicensedForKfi)
                    {
                        tree_view.Nodes[KFIS_NODE_NAME].Collapse();
                        tree_view.Nodes[LOOKUPS_NODE_NAME].Collapse();
                    }

                    if (!_appContext.License.LicensedForUpload)
                        tree_view.Nodes[UPLOADS_NODE_NAME].Collapse();

                    if (!_appContext.License.LicensedForRouting)
                        tree_view.Nodes[ROUTES_NODE_NAME].Collapse();

                    if (!_appContext.License.LicensedForAudit)
                        tree_view.Nodes[REPORTS_NODE_NAME].Collapse();

                    if (!_appContext.License.LicensedForBarcodePrinting)
                        tree_view.Nodes[BARCODES_NODE_NAME].Collapse();
                }
                // Scrolls so the first two categories are in view after expanding.
                tree_view.Nodes[CONNECTION_PROFILES_NODE_NAME].EnsureVisible();
                tree_view.Nodes[JOBS_NODE_NAME].EnsureVisible();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }
        /// <summary>
        /// Enables the whole settings area only for a valid path. A valid path with no type
        /// selected defaults to index 0, the full backup or restore. Item selection controls stay
        /// disabled in that full mode.
        /// </summary>
        private void EnableButtons()
        {
            bool enable = IsValidPath();
            EnableDisableImportExportButtons(enable);
            if (ImportExport_ComboBox.SelectedIndex == -1 & enable && ImportExport_ComboBox.Items.Count > 0)
                ImportExport_ComboBox.SelectedIndex = 0;
            EnableDisableSelectionButtons(enable && !IsFullBackupRestore);
        }

        /// <summary>
        /// The column labels follow the value passed in. The arrow buttons and double-click
        /// transfer are further limited to selected-items mode, so "all items" shows the trees but
        /// does not allow picking.
        /// </summary>
        private void EnableDisableSelectionButtons(bool enable)
        {
            File_Label.Enabled = enable;
            CurrentSettings_Label.Enabled = enable;
            enable &= IsSelectedItemsBackupRestore;
            SelectOne_Button.Enabled = enable;
            SelectAll_Button.Enabled = enable;
            UnselectOne_Button.Enabled = enable;
            UnselectAll_Button.Enabled = enable;
            _allowDoubleClick = enable;
        }
        /// <summary>
        /// Export needs an existing folder; import needs an existing file. An empty path fails both
        /// checks.
        /// </summary>
        private bool IsValidPath()
        {
            if (_exportMode)
                return Directory.Exists(ExternalConfigurationFolder);
            return File.Exists(_filePath);
        }

        /// <summary>
        /// In export mode _filePath is itself the folder. In import mode it is the folder
        /// containing the chosen .cfg, which is where lookups, templates and other data folders are
        /// looked for.
        /// </summary>
        private string ExternalConfigurationFolder
        {
            get
            {
                if (_exportMode)
                    return _filePath;
                return GetDirectoryName(_filePath);
            }
        }

        private void EnableDisableImportExportButtons(bool enable)
        {
            EnableImportExportButton(enable);
            Settings_GroupBox.Enabled = enable;
        }
        /// <summary>
        /// Outside selected-items mode, a valid path is enough to enable the buttons. In
        /// selected-items mode at least one marked node or ticked extra is also required. Both the
        /// main button and the ZIP button follow the same rule.
        /// </summary>
        private void EnableImportExportButton(bool enable)
        {
            bool is_something_selected = true;
            if (IsSelectedItemsBackupRestore)
                is_something_selected = SomethingIsSelected();
            ImportExport_Button.Enabled = enable & is_something_selected;
            ExportToZip_Button.Enabled = enable & is_something_selected;
        }
        /// <summary>
        /// Counts five of the extra check boxes plus any child node in the target tree that is not
        /// in the existing style. The KFI templates box alone does not count as a selection.
        /// </summary>
        private bool SomethingIsSelected()
        {
            if (ImportExportAnnotations_CheckBox.Checked ||
                ImportExportJobButtons_CheckBox.Checked ||
                ImportExportCustomSeparators_CheckBox.Checked ||
                Dictionaries_CheckBox.Checked ||
                Resources_CheckBox.Checked)
                return true;
            TreeNodeCollection parent_collection = Target_TreeView.Nodes;
            foreach (TreeNode parent_node in parent_collection)
            {
                TreeNodeCollection child_collection = parent_node.Nodes;
                foreach (TreeNode child_node in child_collection)
                    if (child_node.Parent != null && !IsNodeStyle(child_node, NodeStyle.StyleExisting))
                        return true;
            }
            return false;
        }
        /// <summary>
        /// Reads the style back from the node's look. A null NodeFont means the node inherits the
        /// bold tree font set in Form_Load, so appended and overwritten nodes appear bold and only
        /// blue tells them apart.
        /// </summary>
        private bool IsNodeStyle(TreeNode current_node, NodeStyle node_style)
        {
            Font node_font = current_node.NodeFont != null ? current_node.NodeFont : current_node.TreeView.Font;
            switch (node_style)
            {
                case NodeStyle.StyleAppend:
                    return node_font.Bold && current_node.ForeColor != Color.Blue;
                case NodeStyle.StyleOverwrite:
                    return node_font.Bold && current_node.ForeColor == Color.Blue;
                case NodeStyle.StyleExisting:
                    return !node_font.Bold && current_node.ForeColor != Color.Blue;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Marshals to the UI thread when called from another thread, because it changes tree
        /// nodes.
        /// </summary>
        private void SelectAllNodes()
        {
            if (InvokeRequired)
                Invoke((Action)(() => SelectAllNodes_Internal()));
            else
                SelectAllNodes_Internal();
        }

        /// <summary>
        /// Marks every category and every item in the source tree for transfer, category by
        /// category. It then refreshes the button state and the expansion, and restores the cursor
        /// even if a transfer throws.
        /// </summary>
        private void SelectAllNodes_Internal()
        {
            this.SetWaitCursor();
            try
            {   // Connection Profiles (includes Connectors)
                TransferNode(Source_TreeView.Nodes[CONNECTION_PROFILES_NODE_NAME].Text, null);
                TransferChildNodes(Source_TreeView.Nodes[CONNECTION_PROFILES_NODE_NAME]);

                // Jobs
                TransferNode(Source_TreeView.Nodes[JOBS_NODE_NAME].Text, null);
                TransferChildNodes(Source_TreeView.Nodes[JOBS_NODE_NAME]);

                // KFIs
                TransferNode(KFIS_NODE_NAME, null);
                TransferChildNodes(Source_TreeView.Nodes[KFIS_NODE_NAME]);

                // Uploads
                TransferNode(UPLOADS_NODE_NAME, null);
                TransferChildNodes(Source_TreeView.Nodes[UPLOADS_NODE_NAME]);

                // Routes
                TransferNode(ROUTES_NODE_NAME, null);
                TransferChildNodes(Source_TreeView.Nodes[ROUTES_NODE_NAME]);

                // Reports
                TransferNode(REPORTS_NODE_NAME, null);
                TransferChildNodes(Source_TreeView.Nodes[REPORTS_NODE_NAME]);

                // Barcodes
                TransferNode(BARCODES_NODE_NAME, null);
                TransferChildNodes(Source_TreeView.Nodes[BARCODES_NODE_NAME]);

                // Lookups
                TransferNode(LOOKUPS_NODE_NAME, null);
                TransferChildNodes(Source_TreeView.Nodes[LOOKUPS_NODE_NAME]);

                EnableImportExportButton(ImportExport_ComboBox.Enabled);
                ExpandSettingsTreeView(Target_TreeView, false);
            }
            finally
            {
                this.SetDefaultCursor();
            }
        }

        /// <summary>
        /// Looks up the category by name in the source tree and transfers each of its children
        /// under that category.
        /// </summary>
        private void TransferChildNodes(TreeNode source_parent_node)
        {
            foreach (TreeNode source_child_node in Source_TreeView.Nodes[source_parent_node.Name].Nodes)
                TransferNode(source_child_node.Name, source_parent_node);
        }

        /// <summary>
        /// Invokes itself on the UI thread when needed. The real work happens in
        /// TransferNode_Internal.
        /// </summary>
        private void TransferNode(string node_key, TreeNode source_parent_node)
        {
            if (InvokeRequired)
            {
                Action<string, TreeNode> d = new(TransferNode);
                Invoke(d, new object[] { node_key, source_parent_node });
            }
            else
                TransferNode_Internal(node_key, source_parent_node);
        }

        /// <summary>
        /// True only for nodes given an explicit non-bold font, which is what StyleExisting does.
        /// Nodes using the inherited bold font are treated as selected.
        /// </summary>
        private static bool NodeHasRegularStyle(TreeNode node)
        {
            return node.NodeFont != null && !node.NodeFont.Bold;
        }

        /// <summary>
        /// Marks one node as moving from the source tree into the target tree. For example, moving
        /// "Job A" under Jobs turns the target Jobs category blue. If the target already has "Job
        /// A", both copies turn blue (overwrite). Otherwise a bold "Job A" is appended to the
        /// target and the source node turns bold. Nodes already marked keep their style, and errors
        /// are logged.
        /// </summary>
        private void TransferNode_Internal(string node_key, TreeNode source_parent_node)
        {
            try
            {
                TreeNode target_parent_node = null;
                TreeNode target_node;
                // Parent level
                if (source_parent_node != null)
                {
                    if (Target_TreeView.Nodes.ContainsKey(source_parent_node.Name))
                    {
                        target_parent_node = Target_TreeView.Nodes[source_parent_node.Name];
                        if (NodeHasRegularStyle(target_parent_node))
                            SetNodeStyle(target_parent_node, NodeStyle.StyleOverwrite);
                    }
                    else
                        target_parent_node = AddNode(Target_TreeView, null, source_parent_node.Name, NodeStyle.StyleAppend);
                    if (NodeHasRegularStyle(source_parent_node))
                        SetNodeStyle(source_parent_node, NodeStyle.StyleOverwrite);
                }

                // Child node level
                TreeNode source_node = source_parent_node != null ? source_parent_node.Nodes[node_key] : Source_TreeView.Nodes[node_key];
                TreeNodeCollection childNodeCollection = target_parent_node != null ? target_parent_node.Nodes : Target_TreeView.Nodes;
                if (!childNodeCollection.ContainsKey(node_key))
                {
                    target_node = AddNode(Target_TreeView, target_parent_node, node_key, NodeStyle.StyleAppend);
                    if (NodeHasRegularStyle(source_node))
                        SetNodeStyle(source_node, NodeStyle.StyleAppend);
                }
                else
                {
                    target_node = childNodeCollection[node_key];
                    if (NodeHasRegularStyle(target_node))
                        SetNodeStyle(target_node, NodeStyle.StyleOverwrite);
                    if (NodeHasRegularStyle(source_node))
                        SetNodeStyle(source_node, NodeStyle.StyleOverwrite);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Creates a node whose Name and Text are both the key. This lets collections be indexed by
        /// item name and lets GetSelectedItems read names from Text.
        /// </summary>
        private TreeNode AddNode(TreeView tree_view, TreeNode parent_node, string node_key, NodeStyle initial_style)
        {
            TreeNode current_node = new TreeNode()
            {
                Name = node_key,
                Text = node_key
            };
            SetNodeStyle(current_node, initial_style);
            if (parent_node == null)
                tree_view.Nodes.Add(current_node);
            else
                parent_node.Nodes.Add(current_node);
            return current_node;
        }

        /// <summary>
        /// StyleExisting sets an explicit regular font based on the target tree's font. The other
        /// two styles clear NodeFont so the bold tree font shows through.
        /// </summary>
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
                    current_node.NodeFont = new Font(Target_TreeView.Font, FontStyle.Regular);
                    current_node.ForeColor = Color.Black;
                    break;
            }
        }

        private void SelectAll_Button_Click(object sender, EventArgs e) => SelectAllNodes();

        /// <summary>
        /// Builds the export file name. An entry with no name part falls back to the live config's
        /// file name, and a missing .cfg extension is added or swapped in. For example, "backup"
        /// becomes "backup.cfg" and "x.txt" becomes "x.cfg".
        /// </summary>
        private string GetExportFileName()
        {
            string export_file_name = ExportFileName_TextBox.Text.Trim();
            if (string.IsNullOrEmpty(GetFileNameWithoutExtension(export_file_name)))
                export_file_name = GetFileName(_appContext.ConfigFile.FilePath);
            if (!PathUtil.FileHasExtension(export_file_name, ".cfg"))
                export_file_name = ChangeExtension(export_file_name, "cfg");
            return export_file_name;
        }
        /// <summary>
        /// Export browses for a folder and import browses for a single .cfg file, both starting in
        /// the last remembered directory. Only a confirmed, non-empty choice updates the remembered
        /// directory, reloads through ChangePath and refreshes the extra options. For an import
        /// file, its parent folder is what gets remembered.
        /// </summary>
        private void ChooseFile_Button_Click(object sender, EventArgs e)
        {
            string selected_path = string.Empty;
            bool app_folder_selected = false;
            try
            {
                if (_exportMode)
                {   // Choose Export Folder
                    if (OIFileDialog.BrowseForFolder(this, "Choose a folder to export to", (string)_appContext.AppConfig.LastImportExportDirectory, out selected_path))
                        app_folder_selected = true;
                }
                else
                {   // Choose Import file
                    using (OpenFileDialog openFileDialog = new OpenFileDialog())
                    {
                        openFileDialog.Filter = "Configuration File|*.cfg";
                        openFileDialog.FilterIndex = 0;
                        openFileDialog.DefaultExt = ".cfg";
                        openFileDialog.Multiselect = false;
                        openFileDialog.InitialDirectory = (string)_appContext.AppConfig.LastImportExportDirectory;
                        if (openFileDialog.ShowDialog() == DialogResult.OK)
                        {
                            selected_path = openFileDialog.FileName;
                            app_folder_selected = true;
                        }
                    }
                }

                if (app_folder_selected && !string.IsNullOrEmpty(selected_path))
                {
                    _appContext.AppConfig.LastImportExportDirectory = _exportMode ? new PathSetting(selected_path) : new PathSetting(Path.GetDirectoryName(selected_path));
                    ChangePath(selected_path);
                    ConfigureOptionCheckBoxes();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Reads each category's marked names from the target tree. This snapshot is what the
        /// importer and exporter receive, and what the reference walk extends as it goes.
        /// </summary>
        private SelectedItems GetAllSelectedItems()
        {
            return new SelectedItems
            {
                ConnectionProfiles = GetSelectedItems(CONNECTION_PROFILES_NODE_NAME),
                Jobs = GetSelectedItems(JOBS_NODE_NAME),
                Kfis = GetSelectedItems(KFIS_NODE_NAME),
                Routes = GetSelectedItems(ROUTES_NODE_NAME),
                Uploads = GetSelectedItems(UPLOADS_NODE_NAME),
                Reports = GetSelectedItems(REPORTS_NODE_NAME),
                Barcodes = GetSelectedItems(BARCODES_NODE_NAME),
                Lookups = GetSelectedItems(LOOKUPS_NODE_NAME),
            };
        }

        /// <summary>
        /// Current settings wrapped the same way as the file side, with lookups taken from the
        /// installed lookup files rather than from the configuration.
        /// </summary>
        private SettingItems GetApplicationItems()
        {
            return new SettingItems(_appContext.AppConfig, _appContext.ConfigFile)
            {
                Lookups = _installedLookups
            };
        }

        /// <summary>
        /// Source and target swap with the mode. Export reads from the application and writes to
        /// the file; import does the reverse.
        /// </summary>
        private SettingItems GetSourceItems()
        {
            if (_exportMode)
                return GetApplicationItems();
            return _fileItems;
        }

        private SettingItems GetTargetItems()
        {
            if (_exportMode)
                return _fileItems;
            return GetApplicationItems();
        }

        /// <summary>
        /// Entry point for "Include Referenced Items" on one child node. It snapshots the current
        /// markings and walks references from the chosen item through the source items, telling the
        /// user if any step failed or was declined.
        /// </summary>
        private void TransferReferencedItems(string node_key, string parent_key)
        {
            try
            {
                SelectedItems selected_items = GetAllSelectedItems();
                SettingItems source_items = GetSourceItems();
                if (!TransferReferencedNode(node_key, parent_key, selected_items, source_items, "Initial"))
                    LoggingNotification.LogErrorAndShowUser("Error selecting referenced items. Some items may not have been selected when selecting reference items for " + node_key, "Error selecting referenced items");
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }
        /// <summary>
        /// Marks the node, records it in the selected lists, then recursively marks what the item
        /// references. Each recursive call is guarded by a "not already selected" test, which also
        /// stops reference cycles: if Job A cascades to B and B cascades back to A, A is already
        /// listed when B is processed. Once transfer_succeeded turns false, the later guarded steps
        /// are skipped.
        /// </summary>
        private bool TransferReferencedNode(string node_text, string parent_key, SelectedItems selected, SettingItems source, string node_type)
        {
            bool transfer_succeeded = true;
            try
            {
                _logger.LogInformation($"Transfering referenced node ({node_type}): {node_text} to {parent_key}");
                TreeNode source_parent_node = Source_TreeView.Nodes[parent_key];
                TransferNode(node_text, source_parent_node);

                // Connection Profiles
                // NOTE: No connection profiles are referenced by lookups so we don't need to account for those here
                void BackFillConnectionProfileIfNeeded(ConnectionProfileReference connection_profile_reference, string source_hint)
                {
                    if (connection_profile_reference.IsAssigned && !connection_profile_reference.UseDynamicName && !selected.ConnectionProfiles.Contains(connection_profile_reference.Name, StringComparer.CurrentCultureIgnoreCase))
                    {
                        if (source.ConnectionProfiles.ContainsName(connection_profile_reference.Name))
                            transfer_succeeded &= TransferReferencedNode(connection_profile_reference.Name, CONNECTION_PROFILES_NODE_NAME, selected, source, source_hint);
                        else
                        {
                            string warning_message = $"The selected node '{node_text}' of type '{parent_key}' relies on a configuration profile '{connection_profile_reference.Name}' that does not exist.\n\nDo you still want to continue with the operation?";
                            string dialog_title = $"Missing {parent_key}";
                            DialogResult response = MessageBox.Show(warning_message, dialog_title, YesNo, Warning);
                            transfer_succeeded &= response == Yes;
                        }
                    }
                }

                switch (parent_key)
                {
                    // A job pulls in its import and output connection profiles, its cascaded job,
                    // its KFI and available KFIs, its upload, and its audit report and barcode
                    // template. The audit report is followed only when reporting is on, and the
                    // barcode template only when barcode printing is on. Names that are absent
                    // from the source are skipped silently.
                    case JOBS_NODE_NAME:
                        selected.Jobs.Add(node_text);
                        JobConfiguration jobDef = source.Jobs[node_text];

                        foreach (ImportConnectorProfile connProfile in jobDef.ImportFileConnectorProfiles)
                            if (transfer_succeeded)
                                BackFillConnectionProfileIfNeeded(connProfile.ConnectionProfileReference, "Job -> Import File Profile -> Connection Profile");

                        foreach (ImportConnectorProfile connProfile in jobDef.ImportFolderConnectorProfiles)
                            if (transfer_succeeded)
                                BackFillConnectionProfileIfNeeded(connProfile.ConnectionProfileReference, "Job -> Import Folder Profile -> Connection Profile");

                        if (transfer_succeeded)
                            BackFillConnectionProfileIfNeeded(jobDef.OutputConnectionProfileReference, "Job -> Output -> Connection Profile");

                        if (transfer_succeeded && !string.IsNullOrEmpty(jobDef.CascadedJob.Name) && source.Jobs.ContainsName(jobDef.CascadedJob.Name) && !selected.Jobs.Contains(jobDef.CascadedJob.Name, StringComparer.CurrentCultureIgnoreCase))
                            transfer_succeeded &= transfer_succeeded && TransferReferencedNode(jobDef.CascadedJob.Name, JOBS_NODE_NAME, selected, source, "Cascaded Job");
                        if (source.Kfis != null)
                        {
                            if (transfer_succeeded && !string.IsNullOrEmpty(jobDef.Kfi.Name) && source.Kfis.ContainsName(jobDef.Kfi.Name) && !selected.Kfis.Contains(jobDef.Kfi.Name, StringComparer.CurrentCultureIgnoreCase))
                                transfer_succeeded &= transfer_succeeded && TransferReferencedNode(jobDef.Kfi.Name, KFIS_NODE_NAME, selected, source, "Job KFI");

                            // Include Available KFIs
                            foreach (string availKFIName in jobDef.AvailableKfis?.Where(r => !string.IsNullOrEmpty(r.Name) && !selected.Kfis.Contains(r.Name, StringComparer.CurrentCultureIgnoreCase) && source.Kfis.ContainsName(r.Name)).Select(r => r.Name) ?? Array.Empty<string>())
                                transfer_succeeded &= transfer_succeeded && TransferReferencedNode(availKFIName, KFIS_NODE_NAME, selected, source, "Job Available KFI");
                        }

                        if (source.Uploads != null && transfer_succeeded && !string.IsNullOrEmpty(jobDef.Upload.Name) && source.Uploads.ContainsName(jobDef.Upload.Name) && !selected.Uploads.Contains(jobDef.Upload.Name, StringComparer.CurrentCultureIgnoreCase))
                            transfer_succeeded &= TransferReferencedNode(jobDef.Upload.Name, UPLOADS_NODE_NAME, selected, source, "Job Upload");
                        if (source.Reports != null && transfer_succeeded && jobDef.RunAuditReport && !jobDef.AuditReport.IsEmpty && source.Reports.ContainsName(jobDef.AuditReport.Name) && !selected.Reports.Contains(jobDef.AuditReport.Name, StringComparer.CurrentCultureIgnoreCase))
                            transfer_succeeded &= TransferReferencedNode(jobDef.AuditReport.Name, REPORTS_NODE_NAME, selected, source, "Job Report");
                        if (source.Barcodes != null && transfer_succeeded && jobDef.PrintERDMSRecordNumbersAsBarcodes && !string.IsNullOrEmpty(jobDef.EdrmsBarcodePrintTemplate.Name) && source.Barcodes.ContainsName(jobDef.EdrmsBarcodePrintTemplate.Name) && !selected.Barcodes.Contains(jobDef.EdrmsBarcodePrintTemplate.Name, StringComparer.CurrentCultureIgnoreCase))
                            transfer_succeeded &= TransferReferencedNode(jobDef.EdrmsBarcodePrintTemplate.Name, BARCODES_NODE_NAME, selected, source, "Job Barcode");
                        break;

                    // A KFI pulls in its connection profile and the profiles of its grid input
                    // documents. It also pulls in its exception and rego exception jobs, its Kfi2
                    // and upload, and any lookup whose name appears after FROM in one of its
                    // CSV-lookup SQL statements.
                    case KFIS_NODE_NAME:
                        selected.Kfis.Add(node_text);
                        KfiConfiguration kfiDef = source.Kfis[node_text];

                        if (transfer_succeeded)
                            BackFillConnectionProfileIfNeeded(kfiDef.ConnectionProfileReference, "KFI -> Connection Profile");

                        foreach (GridInputDocumentConfiguration gridInputDoc in kfiDef.Fields.SelectMany(f => f.GridInputDocuments))
                            if (transfer_succeeded)
                                BackFillConnectionProfileIfNeeded(gridInputDoc.ConnectionProfileReference, "KFI -> Field -> Grid Input Document -> Connection Profile");

                        // Exception Jobs
                        if (transfer_succeeded && source.Jobs != null)
                        {
                            foreach (string exceptionJobName in kfiDef.DataExceptionJobs?.Where(r => !string.IsNullOrEmpty(r.Name) && !selected.Jobs.Contains(r.Name, StringComparer.CurrentCultureIgnoreCase) && source.Jobs.ContainsName(r.Name)).Select(r => r.Name) ?? Array.Empty<string>())
                                transfer_succeeded &= transfer_succeeded && TransferReferencedNode(exceptionJobName, JOBS_NODE_NAME, selected, source, "Exception Job");
                        }

                        // Rego Exception Jobs
                        if (transfer_succeeded && source.Jobs != null)
                        {
                            foreach (string regoExceptionJobName in kfiDef.RegoExceptionJobs?.Where(r => !string.IsNullOrEmpty(r.Name) && !selected.Jobs.Contains(r.Name, StringComparer.CurrentCultureIgnoreCase) && source.Jobs.ContainsName(r.Name)).Select(r => r.Name) ?? Array.Empty<string>())
                                transfer_succeeded &= transfer_succeeded && TransferReferencedNode(regoExceptionJobName, JOBS_NODE_NAME, selected, source, "Rego Exception Job");
                        }

                        if (transfer_succeeded && !string.IsNullOrEmpty(kfiDef.Kfi2.Name) && source.Kfis != null && source.Kfis.ContainsName(kfiDef.Kfi2.Name) && !selected.Kfis.Contains(kfiDef.Kfi2.Name, StringComparer.CurrentCultureIgnoreCase))
                            transfer_succeeded &= transfer_succeeded && TransferReferencedNode(kfiDef.Kfi2.Name, KFIS_NODE_NAME, selected, source, "Secondary KFI");
                        if (transfer_succeeded && !string.IsNullOrEmpty(kfiDef.Upload.Name) && source.Uploads != null && source.Uploads.ContainsName(kfiDef.Upload.Name) && !selected.Uploads.Contains(kfiDef.Upload.Name, StringComparer.CurrentCultureIgnoreCase))
                            transfer_succeeded &= transfer_succeeded && TransferReferencedNode(kfiDef.Upload.Name, UPLOADS_NODE_NAME, selected, source, "KFI Upload");

                        // Transfer lookups used in SQL statements
                        if (transfer_succeeded)
                            foreach (string lookupName in GetLookupNamesReferencedByKfi(kfiDef, source.Lookups).Where(n => !selected.Lookups.Contains(n, StringComparer.CurrentCultureIgnoreCase)))
                                transfer_succeeded &= transfer_succeeded && TransferReferencedNode(lookupName, LOOKUPS_NODE_NAME, selected, source, "KFI Lookups");
                        break;
                    // An upload pulls in its connection profile, its source KFI and the upload it
                    // chains to.
                    case UPLOADS_NODE_NAME:
                        selected.Uploads.Add(node_text);
                        UploadConfiguration uploadDef = source.Uploads[node_text];
                        if (transfer_succeeded)
                            BackFillConnectionProfileIfNeeded(uploadDef.ConnectionProfileReference, "Upload -> Connection Profile");
                        if (transfer_succeeded && source.Kfis.ContainsName(uploadDef.SourceKfi.Name) && !selected.Kfis.Contains(uploadDef.SourceKfi.Name, StringComparer.CurrentCultureIgnoreCase))
                            transfer_succeeded &= transfer_succeeded && TransferReferencedNode(uploadDef.SourceKfi.Name, KFIS_NODE_NAME, selected, source, "Upload KFI");
                        if (transfer_succeeded && source.Uploads.ContainsName(uploadDef.ChainToUpload.Name) && !selected.Uploads.Contains(uploadDef.ChainToUpload.Name, StringComparer.CurrentCultureIgnoreCase))
                            transfer_succeeded &= transfer_succeeded && TransferReferencedNode(uploadDef.ChainToUpload.Name, UPLOADS_NODE_NAME, selected, source, "Chained Upload");
                        break;

                    // A route pulls in its recognition routes, the connection profiles of its
                    // import folders and rule outputs, and its cascaded route. It pulls in its KFI
                    // and upload only when it uses rego routing or names something other than the
                    // default item.
                    case ROUTES_NODE_NAME:
                        selected.Routes.Add(node_text);
                        RouteConfiguration routeDef = source.Routes[node_text];

                        // Referenced Routes
                        foreach (string referencedRouteName in routeDef.RecognitionRoutes?.Where(r => !string.IsNullOrEmpty(r.Name) && !selected.Routes.Contains(r.Name, StringComparer.CurrentCultureIgnoreCase) && source.Routes.ContainsName(r.Name)).Select(r => r.Name) ?? Array.Empty<string>())
                            transfer_succeeded &= transfer_succeeded && TransferReferencedNode(referencedRouteName, ROUTES_NODE_NAME, selected, source, "Referenced Routes");

                        foreach (ImportConnectorProfile connProfile in routeDef.ImportFolderConnectorProfiles)
                            if (transfer_succeeded)
                                BackFillConnectionProfileIfNeeded(connProfile.ConnectionProfileReference, "Route -> Import Folder Profile -> Connection Profile");

                        foreach (OutputConnectorProfileConfiguration connProfile in routeDef.RoutingRules.SelectMany(r => r.OutputConnectorProfiles))
                            if (transfer_succeeded)
                                BackFillConnectionProfileIfNeeded(connProfile.ConnectionProfileReference, "Route -> Rule -> Output Profile -> Connection Profile");

                        // KFI and Upload are only required for 'Rego Only' Routes - not KFI Routes (we just need the name of the KFI that the original Job that went the route used)
                        //      For a 'Standard' route, these values will always be default_kfi and default_upload - and don't need to be imported
                        //      For a 'Rego Only' route, these values will be customisable - we should prompt the user only if the original KFI or Upload no longer exists (e.g they won't be importing it anyway)
                        if (transfer_succeeded && source.Kfis.ContainsName(routeDef.Kfi.Name))
                            if (routeDef.RoutingType == RoutingModes.RegoRouting || !DEFAULT_ITEM.Equals(routeDef.Kfi.Name, StringComparison.InvariantCultureIgnoreCase))
                            {
                                _logger.LogTrace($"Preparing to transfer route KFI: {routeDef.Kfi.Name}");
                                if (!selected.Kfis.Contains(routeDef.Kfi.Name, StringComparer.CurrentCultureIgnoreCase))
                                {
                                    _logger.LogTrace($"Transferring route KFI: {routeDef.Kfi.Name}");
                                    transfer_succeeded &= transfer_succeeded && TransferReferencedNode(routeDef.Kfi.Name, KFIS_NODE_NAME, selected, source, "Route KFI");
                                }
                            }

                        if (transfer_succeeded && source.Uploads.ContainsName(routeDef.Upload.Name))
                        {
                            if (routeDef.RoutingType == RoutingModes.RegoRouting || !DEFAULT_ITEM.Equals(routeDef.Upload.Name, StringComparison.InvariantCultureIgnoreCase))
                            {
                                _logger.LogTrace($"Preparing to transfer route Upload: {routeDef.Upload.Name}");
                                if (!selected.Uploads.Contains(routeDef.Upload.Name, StringComparer.CurrentCultureIgnoreCase))
                                {
                                    _logger.LogTrace($"Transferring route Upload: {routeDef.Upload.Name}");
                                    transfer_succeeded &= transfer_succeeded && TransferReferencedNode(routeDef.Upload.Name, UPLOADS_NODE_NAME, selected, source, "Route Upload");
                                }
                            }
                        }

                        if (transfer_succeeded && source.Routes.ContainsName(routeDef.CascadedRoute.Name) && !selected.Routes.Contains(routeDef.CascadedRoute.Name, StringComparer.CurrentCultureIgnoreCase))
                            transfer_succeeded &= transfer_succeeded && TransferReferencedNode(routeDef.CascadedRoute.Name, ROUTES_NODE_NAME, selected, source, "Cascaded Route");
                        break;

                    // A report follows its job or route name unless the name is empty or "(All)".
                    // isForJob picks which category to search.
                    case REPORTS_NODE_NAME:
                        selected.Reports.Add(node_text);
                        ReportConfiguration reportDef = source.Reports[node_text];
                        if (transfer_succeeded && !String.IsNullOrEmpty(reportDef.JobOrRouteName) && !reportDef.JobOrRouteName.Equals("(All)", StringComparison.CurrentCultureIgnoreCase))
                        {
                            if (reportDef.isForJob && source.Jobs.ContainsName(reportDef.JobOrRouteName) && !selected.Jobs.Contains(reportDef.JobOrRouteName, StringComparer.CurrentCultureIgnoreCase))
                                transfer_succeeded &= transfer_succeeded && TransferReferencedNode(reportDef.JobOrRouteName, JOBS_NODE_NAME, selected, source, "Report Job");
                            else if (!reportDef.isForJob && source.Routes.ContainsName(reportDef.JobOrRouteName) && !selected.Routes.Contains(reportDef.JobOrRouteName, StringComparer.CurrentCultureIgnoreCase))
                                transfer_succeeded &= transfer_succeeded && TransferReferencedNode(reportDef.JobOrRouteName, ROUTES_NODE_NAME, selected, source, "Report Route");
                        }
                        break;

                    // Barcode templates and lookups reference nothing further, so they are only
                    // recorded.
                    case BARCODES_NODE_NAME:
                        selected.Barcodes.Add(node_text);
                        break;

                    case LOOKUPS_NODE_NAME:
                        selected.Lookups.Add(node_text);
                        break;
                }
                return transfer_succeeded;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// A data source counts as a lookup source only when its connector id is "CsvLookups",
        /// compared case-insensitively. All SQL gathering below is limited to such sources.
        /// </summary>
        private static bool DataSourceUsesCsvLookups(DataSourceConnectionSettings data_source)
        {
            return string.Equals(data_source.ConnectorId, "CsvLookups", StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Keeps the names from lookups that appear in at least one non-blank field or
        /// registration-point SQL statement. The statement sequences are lazy and are rebuilt for
        /// each lookup name tested.
        /// </summary>
        private List<string> GetLookupNamesReferencedByKfi(KfiConfiguration kfi, List<string> lookups)
        {
            var fields = kfi.Fields;
            IEnumerable<string> odbc_field_sql = fields.SelectMany(field => GetFieldSqlStatements(field)).Where(s => !string.IsNullOrWhiteSpace(s));

            var odbc_rego_sql =
                kfi.TemplatePages
                    .SelectMany(p => p.RegistrationPoints
                                      .Where(r => r.EnableOdbcLookup && DataSourceUsesCsvLookups(r.DataSource) && !string.IsNullOrWhiteSpace(r.OdbcSQLStatement))
                                      .Select(r => r.OdbcSQLStatement));

            return
                lookups
                    .Where(l =>
                        odbc_field_sql.Any(s => SqlStatementContainsLookupName(s, l))
                        || odbc_rego_sql.Any(s => SqlStatementContainsLookupName(s, l)))
                    .ToList();
        }

        /// <summary>
        /// Collects the SQL of every CSV-lookup use on one field: lookup, validation and output
        /// queries, discovery profiles that fill search strings by query, and grid input and output
        /// columns when the field is a grid. Entries may be blank; the caller filters them out.
        /// </summary>
        private List<string> GetFieldSqlStatements(KfiFieldConfiguration field)
        {
            List<string> results = new List<string>();
            if (DataSourceUsesCsvLookups(field.LookupDataSource))
                results.Add(field.OdbcSQLStatement);
            if (DataSourceUsesCsvLookups(field.ValidateDataSource))
                results.Add(field.ValidateOdbcSQLStatement);
            if (DataSourceUsesCsvLookups(field.OutputDataSource))
                results.Add(field.OutputOdbcSQLStatement);
            if (field.RecognitionType == RecognitionTypes.Discovery)
                results.AddRange(field.DiscoveryProfiles
                                    .Where(dp => dp.PopulateDiscoverySearchStringsUsingODBC && DataSourceUsesCsvLookups(dp.LookupDataSource))
                                    .Select(dp => dp.DiscoveryOdbcSQLStatement));
            if (field.IsGrid)
            {
                results.AddRange(field.GridInputDocuments
                    .Where((id) => id.GridType == GridTypes.OdbcLookup && DataSourceUsesCsvLookups(id.DataSource))
                    .Select((id) => id.SqlQuery));
                results.AddRange(field.GridOutputDocuments
                    .SelectMany(od => od.Columns)
                    .SelectMany((odc) => GetOutputSqlStatements(odc)));
            }
            return results;
        }

        /// <summary>
        /// An output column adds its lookup query only when its alternate source involves a lookup.
        /// It adds its value and total validation queries only when those validations are
        /// lookup-based and use a CSV-lookup source.
        /// </summary>
        internal static List<string> GetOutputSqlStatements(GridOutputColumnConfiguration output_column)
        {
            List<string> results = new List<string>();
            if (DataSourceUsesCsvLookups(output_column.LookupDataSource))
            {
                if (output_column.AlternateSource == CellValueSources.Lookup ||
                    output_column.AlternateSource == CellValueSources.FieldOrLookup ||
                    output_column.AlternateSource == CellValueSources.LookupOrField)
                    results.Add(output_column.SqlQuery);
            }
            if (output_column.ValueValidationType == ColumnValidationTypes.Lookup && DataSourceUsesCsvLookups(output_column.ValidationDataSource))
                results.Add(output_column.ValueValidationQuery);
            if (output_column.TotalValidationType == ColumnValidationTypes.Lookup && DataSourceUsesCsvLookups(output_column.ValidationDataSource))
                results.Add(output_column.TotalValidationQuery);
            return results;
        }

        /// <summary>
        /// Matches, ignoring case, a FROM followed later on the same line by the lookup name as a
        /// whole word. The name is regex-escaped so characters such as "." are matched literally.
        /// For example, "SELECT Code FROM Suppliers" matches "Suppliers" but not "Supp". A regex
        /// error is logged and treated as no match.
        /// </summary>
        private bool SqlStatementContainsLookupName(string sql_statement, string lookup_name)
        {
            try
            {
                return System.Text.RegularExpressions.Regex.IsMatch(sql_statement, "FROM.*\\b" + System.Text.RegularExpressions.Regex.Escape(lookup_name) + "\\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            return false;
        }

        /// <summary>
        /// Returns the text of every non-regular child node, meaning both appended and overwritten
        /// ones. A missing category gives an empty list.
        /// </summary>
        private List<string> GetSelectedItems(string target_parent_key)
        {
            try
            {
                if (Target_TreeView.Nodes.ContainsKey(target_parent_key))
                    return Target_TreeView.Nodes[target_parent_key].Nodes.Cast<TreeNode>().Where(n => !NodeHasRegularStyle(n)).Select(n => n.Text).ToList();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            return new List<string>();
        }

        /// <summary>
        /// A selected category moves with all its children. A selected child moves alone, or with
        /// everything it references when the reference box is ticked, and the target tree then
        /// expands to show the marked categories.
        /// </summary>
        private void TransferSelectedItem()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                if (Source_TreeView.SelectedNode != null)
                {
                    if (Source_TreeView.SelectedNode.Parent == null)
                    {   // Clicked on parent node
                        TransferNode(Source_TreeView.SelectedNode.Name, null);
                        TransferChildNodes(Source_TreeView.Nodes[Source_TreeView.SelectedNode.Name]);
                    }
                    else
                    {   // Clicked on a child node
                        if (IncludeReferencedItems_CheckBox.Checked)
                            TransferReferencedItems(Source_TreeView.SelectedNode.Name, Source_TreeView.SelectedNode.Parent.Name);
                        else
                            TransferNode(Source_TreeView.SelectedNode.Name, Source_TreeView.SelectedNode.Parent);
                        ExpandSettingsTreeView(Target_TreeView, true);
                    }
                    EnableImportExportButton(ImportExport_ComboBox.Enabled);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
        private void SelectOne_Button_Click(object sender, EventArgs e)
        {
            if (Source_TreeView.SelectedNode != null)
                TransferSelectedItem();
        }
        private void UnselectAll_Button_Click(object sender, EventArgs e) => UnselectAll();

        /// <summary>
        /// Clears the markings of all eight categories. Appended items disappear from the target
        /// tree and overwritten ones return to the existing style.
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
                _logger.LogError("{ex}", ex);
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
                        UnsetParent(Target_TreeView.SelectedNode);
                    else
                        UnsetItem(Target_TreeView.SelectedNode, false);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Walks every category and child by index from the end, because UnsetItem can remove nodes
        /// and counting down keeps the remaining indexes valid. It matches children by their
        /// parent's name, then returns the category itself to the existing style.
        /// </summary>
        private void UnsetParent(TreeNode parent_node)
        {
            if (Target_TreeView.Nodes.Contains(parent_node))
            {
                for (int i = Target_TreeView.Nodes.Count - 1; i >= 0; i--)
                {
                    TreeNode target_parent_node = Target_TreeView.Nodes[i];
                    for (int t = target_parent_node.Nodes.Count - 1; t >= 0; t--)
                    {
                        TreeNode child_node = target_parent_node.Nodes[t];
                        if (child_node.Parent != null && child_node.Parent.Name == parent_node.Name)
                            UnsetItem(child_node, true);
                    }
                }
                SetNodeStyle(parent_node, NodeStyle.StyleExisting);
            }
        }
        /// <summary>
        /// Appended nodes are removed from the target tree, and overwritten nodes go back to the
        /// existing style. When a single item is unmarked, its category is reset too if no marked
        /// sibling remains.
        /// </summary>
        private void UnsetItem(TreeNode item_node, bool unset_parent_node)
        {
            TreeNode parent_node = item_node.Parent;
            if (IsNodeStyle(item_node, NodeStyle.StyleAppend))
                Target_TreeView.Nodes.Remove(item_node);
            else if (IsNodeStyle(item_node, NodeStyle.StyleOverwrite))
                SetNodeStyle(item_node, NodeStyle.StyleExisting);
            if (!unset_parent_node)
            {
                if (ShouldUnsetParent(parent_node))
                    SetNodeStyle(parent_node, NodeStyle.StyleExisting);
            }
        }
        /// <summary>
        /// Returns false as soon as any child of the named category is still appended or
        /// overwritten. A category with no children gives true.
        /// </summary>
        private bool ShouldUnsetParent(TreeNode target_parent_node)
        {
            bool should_unset_parent = true;
            TreeNodeCollection parent_node_collection = Target_TreeView.Nodes;
            foreach (TreeNode parent_node in parent_node_collection)
            {
                TreeNodeCollection child_node_collection = parent_node.Nodes;
                foreach (TreeNode child_node in child_node_collection)
                {
                    if (child_node.Parent != null && child_node.Parent.Name == target_parent_node.Name && !IsNodeStyle(child_node, NodeStyle.StyleExisting))
                    {
                        should_unset_parent = false;
                        break;
                    }
                }
            }
            return should_unset_parent;
        }

        /// <summary>
        /// Runs export, full restore or item import according to mode and combo selection. On
        /// success it stores the message, remembers the selection type and closes with OK. On
        /// cancel it hides the bar; on failure it puts the bar in the error state.
        /// CompleteProgressBar runs in every case, including after Close or the early return.
        /// </summary>
        private async void ImportExport_Button_Click(object sender, EventArgs e)
        {
            InitialiseProgressBar();
            try
            {
                TransferResult result;

                if (_exportMode)
                {
                    var target_folder = ExternalConfigurationFolder;
                    var target_config_file_path = PathUtil.Combine(target_folder, _exportFileName);
                    result = await ExportToFolder(target_folder, target_config_file_path);
                }
                else if (IsFullBackupRestore)
                {
                    result = await ImportFullRestore();
                }
                else
                {
                    result = await ImportFromFolder();
                }

                _transferSuccessful = result.Succeeded;
                if (result.Succeeded)
                {
                    _transferMessage = (_exportMode ? "Export" : "Import") + " completed successfully.";

                    // The license notice is shown here straight away, and the message is then
                    // cleared so ShowImportExportDialog does not show it again as a fading
                    // notification.
                    if (result.ImportedLicenseFile)
                    {
                        _transferMessage += "\n\nA new license file was installed. Restart PriraTor to activate it.";
                        LoggingNotification.LogInformationAndShowUser(
                            _transferMessage,
                            string.Empty
                        );
                        _transferMessage = string.Empty;
                    }

                    ImportExport_ProgressBar.Visible = false;
                    SaveSelectionType();
                    DialogResult = DialogResult.OK;
                    Close();
                }
                else if (result.UserCancelled)
                {
                    ImportExport_ProgressBar.Visible = false;
                    return;
                }
                else
                {
                    ImportExport_ProgressBar.ModifyState(ProgressBarStates.Error);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                CompleteProgressBar();
            }
        }

        /// <summary>
        /// Outcome of one transfer. A cancel is reported as not succeeded but with UserCancelled
        /// set, so callers must check UserCancelled before treating a failure as an error.
        /// </summary>
        private sealed class TransferResult
        {
            public bool Succeeded { get; init; }
            public bool ImportedLicenseFile { get; init; }
            public bool UserCancelled { get; init; }

            public static TransferResult Ok() => new() { Succeeded = true };
            public static TransferResult Cancel() => new() { Succeeded = false, UserCancelled = true };
            public static TransferResult Fail() => new() { Succeeded = false };
        }

        /// <summary>
        /// Replaces the live configuration with the chosen file. It makes a timestamped copy and a
        /// fixed-name backup, copies the file over the live config, then reloads, deserialises and
        /// validates it before running the item import. If any stage fails, the backup file is
        /// copied back and the previous config objects are put back in AppContext.
        /// </summary>
        private async Task<TransferResult> ImportFullRestore()
        {
            if (MessageBox.Show(this,
                    "Warning: Restoring all settings will replace ALL of your current settings with the ones from the file.\n\nAll current settings will be lost! Are you sure you want to do this?",
                    string.Empty, YesNo, Warning)
                != Yes)
            {
                return TransferResult.Cancel();
            }

            // First make a backup of the current config file
            File.Copy(
                _appContext.ConfigFile.FilePath,
                Path.Combine(
                    Path.GetDirectoryName(_appContext.ConfigFile.FilePath),
                    string.Format(CONFIG_BACKUP_FORMAT, DateTime.Now, Path.GetFileName(_appContext.ConfigFile.FilePath))
                ),
                true
            );

            string backup_file = Path.Combine(Path.GetDirectoryName(_appContext.ConfigFile.FilePath), CONFIG_BACKUP_FILE);

            File.Copy(_appContext.ConfigFile.FilePath, backup_file, true);
            // Copy the source configuration file and load it
            File.Copy(_filePath, _appContext.ConfigFile.FilePath, true);

            // The previous config file and settings objects are kept so the rollback branches can
            // restore them without reloading from disk.
            string old_file_path = _appContext.ConfigFile.FilePath;
            IConfigFile old_config = _appContext.ConfigFile;
            _appContext.ConfigFile = new RobustIniConfig(_logger);
            _appContext.ConfigFile.Load(old_file_path);

            ApplicationConfiguration oldSettings = _appContext.AppConfig;
            _appContext.AppConfig = new ApplicationConfiguration();
            if (new IniSerialiser(_appContext.ConfigFile, _logger).Deserialise(_appContext.AppConfig).Succeeded)
            {
                _logger.LogInformation("Finished settings load");
                if (SettingsValidator.ValidateFullConfig(_appContext.AppConfig, true))
                {
                    _logger.LogInformation("Finished settings validation");
                    // The combo box is on the full-restore index here, so ImportFromFolder runs
                    // with that transfer type to bring in the extras and data beside the file.
                    TransferResult result = await ImportFromFolder();
                    if (!result.Succeeded || result.UserCancelled)
                    {
                        _logger.LogError("Import failed - restoring from backup");
                        File.Copy(backup_file, old_file_path, true);
                        _appContext.AppConfig = oldSettings;
                        _appContext.ConfigFile = old_config;
                    }
                    else
                    {
                        // Clear the replaced settings once the restore has succeeded
                        oldSettings.ConnectionProfiles.Clear();
                        oldSettings.Jobs.Clear();
                        oldSettings.Kfis.Clear();
                        oldSettings.Uploads.Clear();
                        oldSettings.Routes.Clear();
                        oldSettings.Reports.Clear();
                        oldSettings.BarcodePrintTemplates.Clear();
                        // Leave Lookups and JobButtons because they are installed
                    }
                    // The settings are saved after both a successful import and a rolled-back one.
                    // A rollback therefore writes the restored in-memory settings back out.
                    SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
                    return result;
                }
                else
                {
                    LoggingNotification.LogErrorAndShowUser("Settings validation and repair failed - restoring from backup", "Failed");
                    File.Copy(backup_file, old_file_path, true);
                    _appContext.AppConfig = oldSettings;
                    _appContext.ConfigFile = old_config;
                }
                return TransferResult.Fail();
            }
            else
            {
                LoggingNotification.LogErrorAndShowUser("Failed to load new config file - restoring from backup", "Failed");
                File.Copy(backup_file, old_file_path, true);
                _appContext.AppConfig = oldSettings;
                _appContext.ConfigFile = old_config;
                return TransferResult.Fail();
            }
        }
        /// <summary>
        /// When the chosen type matches TransferLeavingAllExisting, every node is marked first so
        /// the selected lists hold everything. The options and item lists are gathered on the UI
        /// thread, and only the importer call itself runs on a worker task. This form is passed in
        /// as the progress sink.
        /// </summary>
        private async Task<TransferResult> ImportFromFolder()
        {
            _logger.LogInformation("Importing Settings");
            if ((int)TransferLeavingAllExisting == ImportExport_ComboBox.SelectedIndex)
                SelectAllNodes();

            var importOptions = new ImportConfigurationOptions()
            {
                SourceConfigFilePath = _filePath,
                SourceFolder = ExternalConfigurationFolder,
                TransferAnnotations = ImportExportAnnotations_CheckBox.Checked,
                TransferCustomSeparators = ImportExportCustomSeparators_CheckBox.Checked,
                TransferDictionaries = Dictionaries_CheckBox.Checked,
                TransferJobButtons = ImportExportJobButtons_CheckBox.Checked,
                TransferKfiTemplates = ImportExportKFITemplates_CheckBox.Checked,
                TransferResources = Resources_CheckBox.Checked,
                TransferType = (TransferType)ImportExport_ComboBox.SelectedIndex
            };
            var selectedItems = GetAllSelectedItems();
            var sourceItems = GetSourceItems();
            var targetItems = GetTargetItems();

            var importer = new ConfigurationImporter(_appContext, this, _logger);
            var (success, importedLicense) = await Task.Run(() =>
                importer.ImportFromFolder(importOptions, selectedItems, sourceItems, targetItems));

            return new TransferResult { Succeeded = success, ImportedLicenseFile = importedLicense };
        }

        /// <summary>
        /// Mirrors ImportFromFolder for export, adding the clear-existing flag and the target
        /// folder and file. The caller decides the folder, which lets the ZIP export reuse this
        /// with a temporary folder.
        /// </summary>
        private async Task<TransferResult> ExportToFolder(string target_folder, string target_config_file_path)
        {
            _logger.LogInformation("Exporting Settings");
            if ((int)TransferLeavingAllExisting == ImportExport_ComboBox.SelectedIndex)
                SelectAllNodes();

            var exportOptions = new ExportConfigurationOptions()
            {
                ClearExistingContents = _clearExistingContents,
                TargetConfigFilePath = target_config_file_path,
                TargetFolder = target_folder,
                TransferAnnotations = ImportExportAnnotations_CheckBox.Checked,
                TransferCustomSeparators = ImportExportCustomSeparators_CheckBox.Checked,
                TransferDictionaries = Dictionaries_CheckBox.Checked,
                TransferJobButtons = ImportExportJobButtons_CheckBox.Checked,
                TransferKfiTemplates = ImportExportKFITemplates_CheckBox.Checked,
                TransferResources = Resources_CheckBox.Checked,
                TransferType = (TransferType)ImportExport_ComboBox.SelectedIndex
            };
            var selectedItems = GetAllSelectedItems();
            var sourceItems = GetSourceItems();
            var targetItems = GetTargetItems();

            var exporter = new ConfigurationExporter(_appContext, this, _logger);
            var success = await Task.Run(() =>
               exporter.ExportToFolder(exportOptions, selectedItems, sourceItems, targetItems));

            return new TransferResult { Succeeded = success };
        }

        /// <summary>
        /// Asks for a ZIP path and exports into it, with the same success, cancel and failure
        /// handling as the main button. Cancelling the save dialog returns early, but finally still
        /// resets the progress bar and cursor.
        /// </summary>
        private async void ExportToZip_Button_Click(object sender, EventArgs e)
        {
            InitialiseProgressBar();
            try
            {
                using (var save_file_dialog = new SaveFileDialog())
                {
                    save_file_dialog.Filter = "ZIP File|*.zip";
                    save_file_dialog.FilterIndex = 0;
                    save_file_dialog.DefaultExt = ".zip";
                    save_file_dialog.InitialDirectory = (string)_appContext.AppConfig.LastImportExportDirectory;
                    save_file_dialog.OverwritePrompt = true;
                    if (save_file_dialog.ShowDialog() != DialogResult.OK)
                        return;
                    var zip_path = save_file_dialog.FileName;

                    var result = await TaskExportToZip(zip_path);

                    _transferSuccessful = result.Succeeded;
                    if (result.Succeeded)
                    {
                        _transferMessage = "Export to ZIP completed successfully.";
                        ImportExport_ProgressBar.Visible = false;
                        SaveSelectionType();
                        DialogResult = DialogResult.OK;
                        Close();
                    }
                    else if (result.UserCancelled)
                    {
                        ImportExport_ProgressBar.Visible = false;
                        return;
                    }
                    else
                    {
                        ImportExport_ProgressBar.ModifyState(ProgressBarStates.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("Export to zip failed. Ex={ex}", ex);
            }
            finally
            {
                CompleteProgressBar();
            }
        }

        /// <summary>
        /// Exports into a freshly generated temporary folder, packs that folder's contents into the
        /// chosen ZIP, and deletes the temporary folder in finally whether the export worked or
        /// not. A failed export result is passed back unchanged.
        /// </summary>
        private async Task<TransferResult> TaskExportToZip(string zip_path)
        {
            var temp_folder = PathUtil.GenerateTempFolderPath(Path.GetTempPath());
            var target_config_file_path = PathUtil.Combine(temp_folder, _exportFileName);
            try
            {
                // Create the temp folder
                if (DirectoryUtil.Create(temp_folder, _logger) != FileSystemResult.Success)
                {
                    MessageBox.Show("Unable to create temp directory for ZIP output");
                    UpdateProgressBar("Unable to create temp directory", 100);
                    return TransferResult.Fail();
                }
                // Export the config files into the temp folder
                var export_result = await ExportToFolder(temp_folder, target_config_file_path);
                if (!export_result.Succeeded)
                    return export_result;
                // Package all the files in temp folder into the zip
                Directory.CreateDirectory(Path.GetDirectoryName(zip_path)!);
                _logger.LogInformation("Creating zip {zip_path}", zip_path);
                using (var zip = new ZipArchive(zip_path, ZipArchiveMode.Create))
                {
                    _logger.LogInformation("Added export files from {temp_folder}", temp_folder);
                    zip.AddFolderContents(temp_folder);
                    return TransferResult.Ok();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("Export to zip failed. Ex={ex}", ex);
                return TransferResult.Fail();
            }
            finally
            {
                DirectoryUtil.SafeDelete(temp_folder, true, _logger);
            }
        }
        private void Close_Button_Click(object sender, EventArgs e)
        {
            DialogResult = Cancel;
            Close();
        }

        /// <summary>
        /// Normalises the typed export name and reloads using the same folder. Renaming can
        /// therefore trigger the "already exists" prompt and rebuild the file-side tree.
        /// </summary>
        private void ChangeFile()
        {
            ExportFileName_TextBox.Text = GetExportFileName();
            _exportFileName = GetExportFileName();
            ChangePath(_filePath);
        }
        private void ExportFileName_TextBox_Leave(object sender, EventArgs e) => ChangeFile();

        /// <summary>
        /// A drop on the source tree that began in the target tree unmarks the target's selected
        /// node, but only in selected-items mode.
        /// </summary>
        private void Source_TreeView_DragDrop(object sender, DragEventArgs e)
        {
            if (_sourceTree == Target_TreeView)
                if (Target_TreeView.SelectedNode != null && IsSelectedItemsBackupRestore)
                {
                    if (Target_TreeView.SelectedNode.Parent == null)
                        UnsetParent(Target_TreeView.SelectedNode);
                    else
                        UnsetItem(Target_TreeView.SelectedNode, false);
                }
        }

        /// <summary>
        /// Drags carry the node's text only as a payload. The drop handlers act on the trees'
        /// SelectedNode, so the node under the mouse has to be selected first.
        /// </summary>
        private void Source_TreeView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (IsSelectedItemsBackupRestore)
            {
                _sourceTree = Source_TreeView;
                DoDragDrop(e.Item.ToString(), DragDropEffects.Copy | DragDropEffects.Move);
            }
        }
        private void Source_TreeView_DragEnter(object sender, DragEventArgs e)
        {
            if (IsSelectedItemsBackupRestore)
            {
                if (e.Data.GetDataPresent(DataFormats.Text))
                    e.Effect = DragDropEffects.Move;
                else
                    e.Effect = DragDropEffects.None;
            }
        }
        private void Target_TreeView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (IsSelectedItemsBackupRestore)
            {
                _sourceTree = Target_TreeView;
                DoDragDrop(e.Item.ToString(), DragDropEffects.Copy | DragDropEffects.Move);
            }
        }
        private void Target_TreeView_DragEnter(object sender, DragEventArgs e)
        {
            if (IsSelectedItemsBackupRestore)
            {
                if (e.Data.GetDataPresent(DataFormats.Text))
                    e.Effect = DragDropEffects.Move;
                else
                    e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// The selected source node's name and category are captured before the transfer. After the
        /// transfer, the matching node in the target tree is selected and focused.
        /// </summary>
        private void Target_TreeView_DragDrop(object sender, DragEventArgs e)
        {
            string node_name = Source_TreeView.SelectedNode?.Name;
            string parent_name = Source_TreeView.SelectedNode?.Parent?.Name;
            if (_sourceTree == Source_TreeView)
                if (IsSelectedItemsBackupRestore)
                {
                    TransferSelectedItem();
                    foreach (TreeNode parent_node in Target_TreeView.Nodes)
                    {
                        if (parent_node.Name == parent_name)
                        {
                            foreach (TreeNode child_node in parent_node.Nodes)
                            {
                                if (child_node.Name == node_name)
                                {
                                    Target_TreeView.SelectedNode = child_node;
                                    Target_TreeView.Focus();
                                    break;
                                }
                            }
                            break;
                        }
                    }
                }
        }

        /// <summary>
        /// A changed transfer type re-evaluates the button state, the item-selection controls and
        /// the extra check boxes.
        /// </summary>
        private void ImportExport_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableImportExportButton(ImportExport_ComboBox.Enabled);
            EnableDisableSelectionButtons(true);
            ConfigureOptionCheckBoxes();
        }
        /// <summary>
        /// The reference box is shown and ticked only in selected-items mode. KFI templates are
        /// ticked whenever available, except that a full export keeps its current tick. The other
        /// extras are ticked only in full mode and when available. During a full export every extra
        /// is disabled so the backup cannot leave anything out. For example, a full import with
        /// dictionaries available ticks them but leaves them editable.
        /// </summary>
        private void ConfigureOptionCheckBoxes()
        {
            try
            {
                IncludeReferencedItems_CheckBox.Visible = IsSelectedItemsBackupRestore;
                IncludeReferencedItems_CheckBox.Checked = IsSelectedItemsBackupRestore;

                if (!IsFullBackupRestore || !_exportMode)
                    ImportExportKFITemplates_CheckBox.Checked = _templateImagesAvailable;
                bool restoring_all = IsFullBackupRestore && _exportMode;
                ImportExportKFITemplates_CheckBox.Enabled = !restoring_all && _templateImagesAvailable;

                ImportExportAnnotations_CheckBox.Checked = IsFullBackupRestore && _annotationsAvailable;
                ImportExportAnnotations_CheckBox.Enabled = !restoring_all && _annotationsAvailable;

                ImportExportJobButtons_CheckBox.Checked = IsFullBackupRestore && _jobButtonsAvailable;
                ImportExportJobButtons_CheckBox.Enabled = !restoring_all && _jobButtonsAvailable;

                ImportExportCustomSeparators_CheckBox.Checked = IsFullBackupRestore && _customSeparatorsAvailable;
                ImportExportCustomSeparators_CheckBox.Enabled = !restoring_all && _customSeparatorsAvailable;

                Dictionaries_CheckBox.Checked = IsFullBackupRestore && _dictionariesAvailable;
                Dictionaries_CheckBox.Enabled = !restoring_all && _dictionariesAvailable;

                Resources_CheckBox.Checked = IsFullBackupRestore && _resourcesAvailable;
                Resources_CheckBox.Enabled = !restoring_all && _resourcesAvailable;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Double-click moves nodes in the same way as the arrow buttons, but only when those
        /// buttons are active.
        /// </summary>
        private void Source_TreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (_allowDoubleClick)
                TransferSelectedItem();
        }
        private void Target_TreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (_allowDoubleClick)
            {
                if (Target_TreeView.SelectedNode.Parent == null)
                    UnsetParent(Target_TreeView.SelectedNode);
                else
                    UnsetItem(Target_TreeView.SelectedNode, false);
            }
        }

        /// <summary>
        /// Selects the node under the mouse on press, so a drag that starts right away acts on that
        /// node.
        /// </summary>
        private void Source_TreeView_MouseDown(object sender, MouseEventArgs e)
        {
            TreeNode n = Source_TreeView.GetNodeAt(e.Location);
            if (n?.IsSelected == false)
                Source_TreeView.SelectedNode = n;
        }
        /// <summary>
        /// Ticking or unticking an extra can be the only selection in selected-items mode, so it
        /// re-checks whether the action buttons may be enabled.
        /// </summary>
        private void ImportExportJobButtons_CheckBox_CheckedChanged(object sender, EventArgs e) => EnableImportExportButton(ImportExport_ComboBox.Enabled);
        private void ImportExportAnnotations_CheckBox_CheckedChanged(object sender, EventArgs e) => EnableImportExportButton(ImportExport_ComboBox.Enabled);
        private void ImportExportCustomSeparators_CheckBox_CheckedChanged(object sender, EventArgs e) => EnableImportExportButton(ImportExport_ComboBox.Enabled);
        private void Dictionaries_CheckBox_CheckedChanged(object sender, EventArgs e) => EnableImportExportButton(ImportExport_ComboBox.Enabled);
        private void Resources_CheckBox_CheckedChanged(object sender, EventArgs e) => EnableImportExportButton(ImportExport_ComboBox.Enabled);

        #endregion Private Methods

        #region Implementations

        /// <summary>
        /// The importer and exporter report progress from a worker task. BeginInvoke posts the
        /// update to the UI thread without waiting for it.
        /// </summary>
        void IImportExportProgress.UpdateProgress(string status_message, int status_value)
        {
            if (InvokeRequired)
                BeginInvoke(new Action(() => UpdateProgressBar(status_message, status_value)));
            else
                UpdateProgressBar(status_message, status_value);
        }

        #endregion Implementations

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private TableLayoutPanel Main_TableLayoutPanel;
        private Label ImportFromExportTo_Label;
        private FlowLayoutPanel ImportExportFromTo_FlowLayoutPanel;
        private TextBox FilePath_TextBox;
        private Button ChooseFile_Button;
        private FlowLayoutPanel ExportFileName_FlowLayoutPanel;
        private Label ExportFileName_Label;
        private TextBox ExportFileName_TextBox;
        private GroupBox Settings_GroupBox;
        private TableLayoutPanel Settings_TableLayoutPanel;
        private ComboBox ImportExport_ComboBox;
        private CheckBox IncludeReferencedItems_CheckBox;
        private Label CurrentSettings_Label;
        private Label File_Label;
        private TreeView Source_TreeView;
        private TreeView Target_TreeView;
        private FlowLayoutPanel SelectButtons_FlowLayoutPanel;
        private Button SelectOne_Button;
        private Button SelectAll_Button;
        private Button UnselectAll_Button;
        private Button UnselectOne_Button;
        private FlowLayoutPanel AlsoImportExport_FlowLayoutPanel;
        private Label AlsoImportExport_Label;
        private CheckBox ImportExportAnnotations_CheckBox;
        private CheckBox ImportExportJobButtons_CheckBox;
        private CheckBox ImportExportKFITemplates_CheckBox;
        private CheckBox ImportExportCustomSeparators_CheckBox;
        private FlowLayoutPanel Buttons_FlowLayoutPanel;
        private Button Close_Button;
        private Button ImportExport_Button;
        private ToolTip Main_ToolTip;
        private ProgressBar ImportExport_ProgressBar;
        private Label Progress_Label;
        private CheckBox Dictionaries_CheckBox;
        private CheckBox Resources_CheckBox;
        private Button ExportToZip_Button;

        /// <summary>
        /// Disposes the designer container, which owns the tooltip, before the base form cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout. The settings group box and both action buttons start disabled
        /// until a valid path is chosen. Both trees accept drops, and every handler above is wired
        /// here, except that the KFI templates box has no change handler.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportExport_Form));
            Main_TableLayoutPanel = new TableLayoutPanel();
            ImportFromExportTo_Label = new Label();
            ImportExportFromTo_FlowLayoutPanel = new FlowLayoutPanel();
            FilePath_TextBox = new TextBox();
            ChooseFile_Button = new Button();
            ExportFileName_FlowLayoutPanel = new FlowLayoutPanel();
            ExportFileName_Label = new Label();
            ExportFileName_TextBox = new TextBox();
            Settings_GroupBox = new GroupBox();
            Settings_TableLayoutPanel = new TableLayoutPanel();
            ImportExport_ComboBox = new ComboBox();
            IncludeReferencedItems_CheckBox = new CheckBox();
            CurrentSettings_Label = new Label();
            File_Label = new Label();
            Source_TreeView = new TreeView();
            Target_TreeView = new TreeView();
            SelectButtons_FlowLayoutPanel = new FlowLayoutPanel();
            SelectOne_Button = new Button();
            SelectAll_Button = new Button();
            UnselectAll_Button = new Button();
            UnselectOne_Button = new Button();
            AlsoImportExport_FlowLayoutPanel = new FlowLayoutPanel();
            AlsoImportExport_Label = new Label();
            ImportExportAnnotations_CheckBox = new CheckBox();
            ImportExportJobButtons_CheckBox = new CheckBox();
            ImportExportKFITemplates_CheckBox = new CheckBox();
            ImportExportCustomSeparators_CheckBox = new CheckBox();
            Dictionaries_CheckBox = new CheckBox();
            Resources_CheckBox = new CheckBox();
            ImportExport_ProgressBar = new ProgressBar();
            Progress_Label = new Label();
            Buttons_FlowLayoutPanel = new FlowLayoutPanel();
            Close_Button = new Button();
            ImportExport_Button = new Button();
            ExportToZip_Button = new Button();
            Main_ToolTip = new ToolTip(components);
            Main_TableLayoutPanel.SuspendLayout();
            ImportExportFromTo_FlowLayoutPanel.SuspendLayout();
            ExportFileName_FlowLayoutPanel.SuspendLayout();
            Settings_GroupBox.SuspendLayout();
            Settings_TableLayoutPanel.SuspendLayout();
            SelectButtons_FlowLayoutPanel.SuspendLayout();
            AlsoImportExport_FlowLayoutPanel.SuspendLayout();
            Buttons_FlowLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // Main_TableLayoutPanel
            // 
            Main_TableLayoutPanel.ColumnCount = 1;
            Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            Main_TableLayoutPanel.Controls.Add(ImportFromExportTo_Label, 0, 0);
            Main_TableLayoutPanel.Controls.Add(ImportExportFromTo_FlowLayoutPanel, 0, 1);
            Main_TableLayoutPanel.Controls.Add(ExportFileName_FlowLayoutPanel, 0, 2);
            Main_TableLayoutPanel.Controls.Add(Settings_GroupBox, 0, 3);
            Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 0, 4);
            Main_TableLayoutPanel.Dock = DockStyle.Fill;
            Main_TableLayoutPanel.Location = new Point(0, 0);
            Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            Main_TableLayoutPanel.RowCount = 5;
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Main_TableLayoutPanel.Size = new Size(717, 609);
            Main_TableLayoutPanel.TabIndex = 0;
            // 
            // ImportFromExportTo_Label
            // 
            ImportFromExportTo_Label.Anchor = AnchorStyles.Left;
            ImportFromExportTo_Label.AutoSize = true;
            ImportFromExportTo_Label.Location = new Point(3, 0);
            ImportFromExportTo_Label.Name = "ImportFromExportTo_Label";
            ImportFromExportTo_Label.Size = new Size(135, 15);
            ImportFromExportTo_Label.TabIndex = 0;
            ImportFromExportTo_Label.Text = "Import From /Export To:";
            // 
            // ImportExportFromTo_FlowLayoutPanel
            // 
            ImportExportFromTo_FlowLayoutPanel.Controls.Add(FilePath_TextBox);
            ImportExportFromTo_FlowLayoutPanel.Controls.Add(ChooseFile_Button);
            ImportExportFromTo_FlowLayoutPanel.Dock = DockStyle.Fill;
            ImportExportFromTo_FlowLayoutPanel.Location = new Point(3, 18);
            ImportExportFromTo_FlowLayoutPanel.Name = "ImportExportFromTo_FlowLayoutPanel";
            ImportExportFromTo_FlowLayoutPanel.Size = new Size(711, 26);
            ImportExportFromTo_FlowLayoutPanel.TabIndex = 1;
            // 
            // FilePath_TextBox
            // 
            FilePath_TextBox.Anchor = AnchorStyles.Left;
            FilePath_TextBox.BackColor = SystemColors.Window;
            FilePath_TextBox.Location = new Point(3, 3);
            FilePath_TextBox.Name = "FilePath_TextBox";
            FilePath_TextBox.ReadOnly = true;
            FilePath_TextBox.Size = new Size(519, 21);
            FilePath_TextBox.TabIndex = 0;
            // 
            // ChooseFile_Button
            // 
            ChooseFile_Button.Anchor = AnchorStyles.Left;
            ChooseFile_Button.Location = new Point(528, 3);
            ChooseFile_Button.Name = "ChooseFile_Button";
            ChooseFile_Button.Size = new Size(31, 21);
            ChooseFile_Button.TabIndex = 1;
            ChooseFile_Button.Text = "...";
            ChooseFile_Button.UseVisualStyleBackColor = true;
            ChooseFile_Button.Click += new EventHandler(ChooseFile_Button_Click);
            // 
            // ExportFileName_FlowLayoutPanel
            // 
            ExportFileName_FlowLayoutPanel.Controls.Add(ExportFileName_Label);
            ExportFileName_FlowLayoutPanel.Controls.Add(ExportFileName_TextBox);
            ExportFileName_FlowLayoutPanel.Dock = DockStyle.Fill;
            ExportFileName_FlowLayoutPanel.Location = new Point(3, 50);
            ExportFileName_FlowLayoutPanel.Name = "ExportFileName_FlowLayoutPanel";
            ExportFileName_FlowLayoutPanel.Size = new Size(711, 26);
            ExportFileName_FlowLayoutPanel.TabIndex = 2;
            // 
            // ExportFileName_Label
            // 
            ExportFileName_Label.Anchor = AnchorStyles.Left;
            ExportFileName_Label.AutoSize = true;
            ExportFileName_Label.Location = new Point(3, 6);
            ExportFileName_Label.Name = "ExportFileName_Label";
            ExportFileName_Label.Size = new Size(105, 15);
            ExportFileName_Label.TabIndex = 0;
            ExportFileName_Label.Text = "Export File Name:";
            // 
            // ExportFileName_TextBox
            // 
            ExportFileName_TextBox.Anchor = AnchorStyles.Left;
            ExportFileName_TextBox.Location = new Point(114, 3);
            ExportFileName_TextBox.Name = "ExportFileName_TextBox";
            ExportFileName_TextBox.Size = new Size(368, 21);
            ExportFileName_TextBox.TabIndex = 1;
            ExportFileName_TextBox.Leave += new EventHandler(ExportFileName_TextBox_Leave);
            // 
            // Settings_GroupBox
            // 
            Settings_GroupBox.AutoSize = true;
            Settings_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Settings_GroupBox.Controls.Add(Settings_TableLayoutPanel);
            Settings_GroupBox.Dock = DockStyle.Fill;
            Settings_GroupBox.Enabled = false;
            Settings_GroupBox.Location = new Point(3, 82);
            Settings_GroupBox.Name = "Settings_GroupBox";
            Settings_GroupBox.Size = new Size(711, 482);
            Settings_GroupBox.TabIndex = 3;
            Settings_GroupBox.TabStop = false;
            Settings_GroupBox.Text = "Settings";
            // 
            // Settings_TableLayoutPanel
            // 
            Settings_TableLayoutPanel.AutoSize = true;
            Settings_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Settings_TableLayoutPanel.ColumnCount = 3;
            Settings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            Settings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 50F));
            Settings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            Settings_TableLayoutPanel.Controls.Add(ImportExport_ComboBox, 0, 0);
            Settings_TableLayoutPanel.Controls.Add(IncludeReferencedItems_CheckBox, 2, 0);
            Settings_TableLayoutPanel.Controls.Add(CurrentSettings_Label, 0, 1);
            Settings_TableLayoutPanel.Controls.Add(File_Label, 2, 1);
            Settings_TableLayoutPanel.Controls.Add(Source_TreeView, 0, 2);
            Settings_TableLayoutPanel.Controls.Add(Target_TreeView, 2, 2);
            Settings_TableLayoutPanel.Controls.Add(SelectButtons_FlowLayoutPanel, 1, 2);
            Settings_TableLayoutPanel.Controls.Add(AlsoImportExport_FlowLayoutPanel, 0, 3);
            Settings_TableLayoutPanel.Controls.Add(ImportExport_ProgressBar, 0, 5);
            Settings_TableLayoutPanel.Controls.Add(Progress_Label, 0, 4);
            Settings_TableLayoutPanel.Dock = DockStyle.Fill;
            Settings_TableLayoutPanel.Location = new Point(3, 17);
            Settings_TableLayoutPanel.Name = "Settings_TableLayoutPanel";
            Settings_TableLayoutPanel.RowCount = 6;
            Settings_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            Settings_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            Settings_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            Settings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Settings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Settings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Settings_TableLayoutPanel.Size = new Size(705, 462);
            Settings_TableLayoutPanel.TabIndex = 0;
            // 
            // ImportExport_ComboBox
            // 
            ImportExport_ComboBox.Anchor = AnchorStyles.Left;
            Settings_TableLayoutPanel.SetColumnSpan(ImportExport_ComboBox, 2);
            ImportExport_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            ImportExport_ComboBox.FormattingEnabled = true;
            ImportExport_ComboBox.Location = new Point(3, 3);
            ImportExport_ComboBox.Name = "ImportExport_ComboBox";
            ImportExport_ComboBox.Size = new Size(347, 23);
            ImportExport_ComboBox.TabIndex = 0;
            ImportExport_ComboBox.SelectedIndexChanged += new EventHandler(ImportExport_ComboBox_SelectedIndexChanged);
            // 
            // IncludeReferencedItems_CheckBox
            // 
            IncludeReferencedItems_CheckBox.Anchor = AnchorStyles.Left;
            IncludeReferencedItems_CheckBox.AutoSize = true;
            IncludeReferencedItems_CheckBox.Location = new Point(380, 5);
            IncludeReferencedItems_CheckBox.Name = "IncludeReferencedItems_CheckBox";
            IncludeReferencedItems_CheckBox.Size = new Size(166, 19);
            IncludeReferencedItems_CheckBox.TabIndex = 1;
            IncludeReferencedItems_CheckBox.Text = "Include Referenced Items";
            Main_ToolTip.SetToolTip(IncludeReferencedItems_CheckBox, "Include Referenced Jobs, KFIs, Uploads and Lookups");
            IncludeReferencedItems_CheckBox.UseVisualStyleBackColor = true;
            IncludeReferencedItems_CheckBox.Visible = false;
            // 
            // CurrentSettings_Label
            // 
            CurrentSettings_Label.Anchor = AnchorStyles.Left;
            CurrentSettings_Label.AutoSize = true;
            CurrentSettings_Label.Location = new Point(3, 37);
            CurrentSettings_Label.Name = "CurrentSettings_Label";
            CurrentSettings_Label.Size = new Size(94, 15);
            CurrentSettings_Label.TabIndex = 2;
            CurrentSettings_Label.Text = "Current Settings";
            // 
            // File_Label
            // 
            File_Label.Anchor = AnchorStyles.Left;
            File_Label.AutoSize = true;
            File_Label.Location = new Point(380, 37);
            File_Label.Name = "File_Label";
            File_Label.Size = new Size(27, 15);
            File_Label.TabIndex = 3;
            File_Label.Text = "File";
            // 
            // Source_TreeView
            // 
            Source_TreeView.AllowDrop = true;
            Source_TreeView.Dock = DockStyle.Fill;
            Source_TreeView.Location = new Point(3, 63);
            Source_TreeView.Name = "Source_TreeView";
            Source_TreeView.Size = new Size(321, 315);
            Source_TreeView.TabIndex = 4;
            Source_TreeView.ItemDrag += new ItemDragEventHandler(Source_TreeView_ItemDrag);
            Source_TreeView.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(Source_TreeView_NodeMouseDoubleClick);
            Source_TreeView.DragDrop += new DragEventHandler(Source_TreeView_DragDrop);
            Source_TreeView.DragEnter += new DragEventHandler(Source_TreeView_DragEnter);
            Source_TreeView.MouseDown += new MouseEventHandler(Source_TreeView_MouseDown);
            // 
            // Target_TreeView
            // 
            Target_TreeView.AllowDrop = true;
            Target_TreeView.Dock = DockStyle.Fill;
            Target_TreeView.Location = new Point(380, 63);
            Target_TreeView.Name = "Target_TreeView";
            Target_TreeView.Size = new Size(322, 315);
            Target_TreeView.TabIndex = 5;
            Target_TreeView.ItemDrag += new ItemDragEventHandler(Target_TreeView_ItemDrag);
            Target_TreeView.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(Target_TreeView_NodeMouseDoubleClick);
            Target_TreeView.DragDrop += new DragEventHandler(Target_TreeView_DragDrop);
            Target_TreeView.DragEnter += new DragEventHandler(Target_TreeView_DragEnter);
            // 
            // SelectButtons_FlowLayoutPanel
            // 
            SelectButtons_FlowLayoutPanel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            SelectButtons_FlowLayoutPanel.Controls.Add(SelectOne_Button);
            SelectButtons_FlowLayoutPanel.Controls.Add(SelectAll_Button);
            SelectButtons_FlowLayoutPanel.Controls.Add(UnselectAll_Button);
            SelectButtons_FlowLayoutPanel.Controls.Add(UnselectOne_Button);
            SelectButtons_FlowLayoutPanel.Location = new Point(330, 139);
            SelectButtons_FlowLayoutPanel.Name = "SelectButtons_FlowLayoutPanel";
            SelectButtons_FlowLayoutPanel.Size = new Size(44, 163);
            SelectButtons_FlowLayoutPanel.TabIndex = 6;
            // 
            // SelectOne_Button
            // 
            SelectOne_Button.Location = new Point(3, 3);
            SelectOne_Button.Name = "SelectOne_Button";
            SelectOne_Button.Size = new Size(38, 35);
            SelectOne_Button.TabIndex = 0;
            SelectOne_Button.Text = ">";
            SelectOne_Button.UseVisualStyleBackColor = true;
            SelectOne_Button.Click += new EventHandler(SelectOne_Button_Click);
            // 
            // SelectAll_Button
            // 
            SelectAll_Button.Location = new Point(3, 44);
            SelectAll_Button.Name = "SelectAll_Button";
            SelectAll_Button.Size = new Size(38, 35);
            SelectAll_Button.TabIndex = 1;
            SelectAll_Button.Text = ">>";
            SelectAll_Button.UseVisualStyleBackColor = true;
            SelectAll_Button.Click += new EventHandler(SelectAll_Button_Click);
            // 
            // UnselectAll_Button
            // 
            UnselectAll_Button.Location = new Point(3, 85);
            UnselectAll_Button.Name = "UnselectAll_Button";
            UnselectAll_Button.Size = new Size(38, 35);
            UnselectAll_Button.TabIndex = 2;
            UnselectAll_Button.Text = "<<";
            UnselectAll_Button.UseVisualStyleBackColor = true;
            UnselectAll_Button.Click += new EventHandler(UnselectAll_Button_Click);
            // 
            // UnselectOne_Button
            // 
            UnselectOne_Button.Location = new Point(3, 126);
            UnselectOne_Button.Name = "UnselectOne_Button";
            UnselectOne_Button.Size = new Size(38, 35);
            UnselectOne_Button.TabIndex = 3;
            UnselectOne_Button.Text = "<";
            UnselectOne_Button.UseVisualStyleBackColor = true;
            UnselectOne_Button.Click += new EventHandler(UnselectOne_Button_Click);
            // 
            // AlsoImportExport_FlowLayoutPanel
            // 
            Settings_TableLayoutPanel.SetColumnSpan(AlsoImportExport_FlowLayoutPanel, 3);
            AlsoImportExport_FlowLayoutPanel.Controls.Add(AlsoImportExport_Label);
            AlsoImportExport_FlowLayoutPanel.Controls.Add(ImportExportAnnotations_CheckBox);
            AlsoImportExport_FlowLayoutPanel.Controls.Add(ImportExportJobButtons_CheckBox);
            AlsoImportExport_FlowLayoutPanel.Controls.Add(ImportExportKFITemplates_CheckBox);
            AlsoImportExport_FlowLayoutPanel.Controls.Add(ImportExportCustomSeparators_CheckBox);
            AlsoImportExport_FlowLayoutPanel.Controls.Add(Dictionaries_CheckBox);
            AlsoImportExport_FlowLayoutPanel.Controls.Add(Resources_CheckBox);
            AlsoImportExport_FlowLayoutPanel.Dock = DockStyle.Fill;
            AlsoImportExport_FlowLayoutPanel.Location = new Point(3, 384);
            AlsoImportExport_FlowLayoutPanel.Name = "AlsoImportExport_FlowLayoutPanel";
            AlsoImportExport_FlowLayoutPanel.Size = new Size(699, 25);
            AlsoImportExport_FlowLayoutPanel.TabIndex = 7;
            AlsoImportExport_FlowLayoutPanel.WrapContents = false;
            // 
            // AlsoImportExport_Label
            // 
            AlsoImportExport_Label.Anchor = AnchorStyles.Left;
            AlsoImportExport_Label.AutoSize = true;
            AlsoImportExport_Label.Location = new Point(3, 5);
            AlsoImportExport_Label.Name = "AlsoImportExport_Label";
            AlsoImportExport_Label.Size = new Size(71, 15);
            AlsoImportExport_Label.TabIndex = 0;
            AlsoImportExport_Label.Text = "Also Export:";
            // 
            // ImportExportAnnotations_CheckBox
            // 
            ImportExportAnnotations_CheckBox.Anchor = AnchorStyles.Left;
            ImportExportAnnotations_CheckBox.AutoSize = true;
            ImportExportAnnotations_CheckBox.Location = new Point(80, 3);
            ImportExportAnnotations_CheckBox.Name = "ImportExportAnnotations_CheckBox";
            ImportExportAnnotations_CheckBox.Size = new Size(90, 19);
            ImportExportAnnotations_CheckBox.TabIndex = 1;
            ImportExportAnnotations_CheckBox.Text = "Annotations";
            ImportExportAnnotations_CheckBox.UseVisualStyleBackColor = true;
            ImportExportAnnotations_CheckBox.CheckedChanged += new EventHandler(ImportExportAnnotations_CheckBox_CheckedChanged);
            // 
            // ImportExportJobButtons_CheckBox
            // 
            ImportExportJobButtons_CheckBox.Anchor = AnchorStyles.Left;
            ImportExportJobButtons_CheckBox.AutoSize = true;
            ImportExportJobButtons_CheckBox.Location = new Point(176, 3);
            ImportExportJobButtons_CheckBox.Name = "ImportExportJobButtons_CheckBox";
            ImportExportJobButtons_CheckBox.Size = new Size(90, 19);
            ImportExportJobButtons_CheckBox.TabIndex = 2;
            ImportExportJobButtons_CheckBox.Text = "Job Buttons";
            ImportExportJobButtons_CheckBox.UseVisualStyleBackColor = true;
            ImportExportJobButtons_CheckBox.CheckedChanged += new EventHandler(ImportExportJobButtons_CheckBox_CheckedChanged);
            // 
            // ImportExportKFITemplates_CheckBox
            // 
            ImportExportKFITemplates_CheckBox.Anchor = AnchorStyles.Left;
            ImportExportKFITemplates_CheckBox.AutoSize = true;
            ImportExportKFITemplates_CheckBox.Location = new Point(272, 3);
            ImportExportKFITemplates_CheckBox.Name = "ImportExportKFITemplates_CheckBox";
            ImportExportKFITemplates_CheckBox.Size = new Size(105, 19);
            ImportExportKFITemplates_CheckBox.TabIndex = 4;
            ImportExportKFITemplates_CheckBox.Text = "KFI Templates";
            ImportExportKFITemplates_CheckBox.UseVisualStyleBackColor = true;
            // 
            // ImportExportCustomSeparators_CheckBox
            // 
            ImportExportCustomSeparators_CheckBox.Anchor = AnchorStyles.Left;
            ImportExportCustomSeparators_CheckBox.AutoSize = true;
            ImportExportCustomSeparators_CheckBox.Location = new Point(383, 3);
            ImportExportCustomSeparators_CheckBox.Name = "ImportExportCustomSeparators_CheckBox";
            ImportExportCustomSeparators_CheckBox.Size = new Size(131, 19);
            ImportExportCustomSeparators_CheckBox.TabIndex = 5;
            ImportExportCustomSeparators_CheckBox.Text = "Custom Separators";
            ImportExportCustomSeparators_CheckBox.UseVisualStyleBackColor = true;
            ImportExportCustomSeparators_CheckBox.CheckedChanged += new EventHandler(ImportExportCustomSeparators_CheckBox_CheckedChanged);
            // 
            // Dictionaries_CheckBox
            // 
            Dictionaries_CheckBox.Anchor = AnchorStyles.Left;
            Dictionaries_CheckBox.AutoSize = true;
            Dictionaries_CheckBox.Location = new Point(520, 3);
            Dictionaries_CheckBox.Name = "Dictionaries_CheckBox";
            Dictionaries_CheckBox.Size = new Size(91, 19);
            Dictionaries_CheckBox.TabIndex = 6;
            Dictionaries_CheckBox.Text = "Dictionaries";
            Dictionaries_CheckBox.UseVisualStyleBackColor = true;
            Dictionaries_CheckBox.CheckedChanged += new EventHandler(Dictionaries_CheckBox_CheckedChanged);
            // 
            // Resources_CheckBox
            // 
            Resources_CheckBox.Anchor = AnchorStyles.Left;
            Resources_CheckBox.AutoSize = true;
            Resources_CheckBox.Location = new Point(617, 3);
            Resources_CheckBox.Name = "Resources_CheckBox";
            Resources_CheckBox.Size = new Size(85, 19);
            Resources_CheckBox.TabIndex = 7;
            Resources_CheckBox.Text = "Resources";
            Resources_CheckBox.UseVisualStyleBackColor = true;
            Resources_CheckBox.CheckedChanged += new EventHandler(Resources_CheckBox_CheckedChanged);
            // 
            // ImportExport_ProgressBar
            // 
            Settings_TableLayoutPanel.SetColumnSpan(ImportExport_ProgressBar, 3);
            ImportExport_ProgressBar.Dock = DockStyle.Bottom;
            ImportExport_ProgressBar.Location = new Point(3, 430);
            ImportExport_ProgressBar.Name = "ImportExport_ProgressBar";
            ImportExport_ProgressBar.Size = new Size(699, 29);
            ImportExport_ProgressBar.TabIndex = 8;
            ImportExport_ProgressBar.Visible = false;
            // 
            // Progress_Label
            // 
            Progress_Label.AutoSize = true;
            Settings_TableLayoutPanel.SetColumnSpan(Progress_Label, 3);
            Progress_Label.Dock = DockStyle.Fill;
            Progress_Label.Location = new Point(3, 412);
            Progress_Label.Name = "Progress_Label";
            Progress_Label.Size = new Size(699, 15);
            Progress_Label.TabIndex = 9;
            Progress_Label.Text = "Progress...";
            Progress_Label.TextAlign = ContentAlignment.MiddleLeft;
            Progress_Label.Visible = false;
            // 
            // Buttons_FlowLayoutPanel
            // 
            Buttons_FlowLayoutPanel.AutoSize = true;
            Buttons_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Buttons_FlowLayoutPanel.Controls.Add(Close_Button);
            Buttons_FlowLayoutPanel.Controls.Add(ImportExport_Button);
            Buttons_FlowLayoutPanel.Controls.Add(ExportToZip_Button);
            Buttons_FlowLayoutPanel.Dock = DockStyle.Fill;
            Buttons_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
            Buttons_FlowLayoutPanel.Location = new Point(3, 570);
            Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            Buttons_FlowLayoutPanel.Size = new Size(711, 36);
            Buttons_FlowLayoutPanel.TabIndex = 4;
            // 
            // Close_Button
            // 
            Close_Button.AutoSize = true;
            Close_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Close_Button.Location = new Point(613, 3);
            Close_Button.MinimumSize = new Size(95, 30);
            Close_Button.Name = "Close_Button";
            Close_Button.Size = new Size(95, 30);
            Close_Button.TabIndex = 0;
            Close_Button.Text = "Close";
            Close_Button.UseVisualStyleBackColor = true;
            Close_Button.Click += new EventHandler(Close_Button_Click);
            // 
            // ImportExport_Button
            // 
            ImportExport_Button.AutoSize = true;
            ImportExport_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ImportExport_Button.Enabled = false;
            ImportExport_Button.Location = new Point(512, 3);
            ImportExport_Button.MinimumSize = new Size(95, 30);
            ImportExport_Button.Name = "ImportExport_Button";
            ImportExport_Button.Size = new Size(95, 30);
            ImportExport_Button.TabIndex = 1;
            ImportExport_Button.Text = "Import/Export";
            ImportExport_Button.UseVisualStyleBackColor = true;
            ImportExport_Button.Click += new EventHandler(ImportExport_Button_Click);
            // 
            // ExportToZip_Button
            // 
            ExportToZip_Button.AutoSize = true;
            ExportToZip_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ExportToZip_Button.Enabled = false;
            ExportToZip_Button.Location = new Point(411, 3);
            ExportToZip_Button.MinimumSize = new Size(95, 30);
            ExportToZip_Button.Name = "ExportToZip_Button";
            ExportToZip_Button.Size = new Size(95, 30);
            ExportToZip_Button.TabIndex = 2;
            ExportToZip_Button.Text = "Export to ZIP";
            ExportToZip_Button.UseVisualStyleBackColor = true;
            ExportToZip_Button.Click += new EventHandler(ExportToZip_Button_Click);
            // 
            // ImportExport_Form
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(717, 609);
            Controls.Add(Main_TableLayoutPanel);
            Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MinimumSize = new Size(733, 500);
            Name = "ImportExport_Form";
            Text = "Import/Export";
            Load += new EventHandler(ImportExport_Form_Load);
            Main_TableLayoutPanel.ResumeLayout(false);
            Main_TableLayoutPanel.PerformLayout();
            ImportExportFromTo_FlowLayoutPanel.ResumeLayout(false);
            ImportExportFromTo_FlowLayoutPanel.PerformLayout();
            ExportFileName_FlowLayoutPanel.ResumeLayout(false);
            ExportFileName_FlowLayoutPanel.PerformLayout();
            Settings_GroupBox.ResumeLayout(false);
            Settings_GroupBox.PerformLayout();
            Settings_TableLayoutPanel.ResumeLayout(false);
            Settings_TableLayoutPanel.PerformLayout();
            SelectButtons_FlowLayoutPanel.ResumeLayout(false);
            AlsoImportExport_FlowLayoutPanel.ResumeLayout(false);
            AlsoImportExport_FlowLayoutPanel.PerformLayout();
            Buttons_FlowLayoutPanel.ResumeLayout(false);
            Buttons_FlowLayoutPanel.PerformLayout();
            ResumeLayout(false);
        }

        #endregion Windows Form Designer generated code
    }
}
