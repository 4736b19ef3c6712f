/*
 * Hosts the KFI administration dialog, which prepares its state, shows itself modally and loads
 * every settings area before the user sees it. The constructor stores two services and builds the
 * controls. ShowDialog records the restriction type, viewer document and progress factory, creates
 * a fresh connection-profile helper, then hands SetupForm to ShowOIDialog as the setup callback.
 * SetupForm unlocks the imaging control, applies license settings and restores the last tab, and
 * runs LoadAllSettings only when the license step succeeds. The Output splitter position is read
 * from and written back to the application config, so it persists between sessions. Once the
 * dialog returns, the template image is disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using PriraTor.Collections;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Connectors;
using PriraTor.Core.Connectors.Manifest;
using PriraTor.Core.Drawing.Barcodes;
using PriraTor.Core.Drawing.Barcodes.DataMatrix;
using PriraTor.Core.Prirator.Discovery.Xml;
using PriraTor.Core.Prirator.Xml.Kfis;
using PriraTor.Core.Prirator.Xml.Kfis.Barcodes;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.Discovery.UI.Models;
using PriraTor.Core.Kfis.Ids;
using PriraTor.Core.Kfis.Serialisers;
using PriraTor.Core.KFIs.Serialisers;
using PriraTor.Core.Integrations;
using PriraTor.Core.Text;
using PriraTor.Core.Text.ReusableFields;
using PriraTor.Desktop;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Controls;
using PriraTor.Desktop.Extensions;
using PriraTor.Desktop.Integrations.UI.Wpf;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Images.Drarivan;
using PriraTor.Platform.Configuration;
using PriraTor.Windows.WinForms.Controls.Dialogs;
using PriraTor.Windows.WinForms.Extensions;
using Property = PriraTor.Desktop.Controls.PropertyGrid.Models.Property;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Text.TextSearch;
using PriraTor.Core.Text.SmartLists;
using PriraTor.Desktop.UI.Images;
using PriraTor.Core.Common.Ocr;
using PriraTor.Connectors;
using PriraTor.Core.Integrations.SharePointOnline;
using PriraTor.Windows.WinForms.Controls.DataGridViews;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using DialogResult = System.Windows.Forms.DialogResult;
using Rectangle = System.Drawing.Rectangle;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class KFI_Form : FenveTia
    {
        /// <summary>
        /// Set once in the constructor and kept for the life of the dialog.
        /// </summary>
        private readonly IEventNotifier _eventNotifier;
        private readonly IMemoryServices _memoryServices;
        private KfiConfiguration _kfiCopy;
        private ActiveViewerDocument _activeViewerDocument;
        /// <summary>
        /// This field, _activeViewerDocument and _restrictionType are overwritten by each
        /// ShowDialog call before setup runs.
        /// </summary>
        private IItemProgressFactory _itemProgressFactory;
        /// <summary>
        /// Raised only while LoadAllSettings selects the stored KFI name in KFI_ComboBox, and
        /// lowered straight after, so the selection is marked as made by code.
        /// </summary>
        private bool _ignoreKFIChange;
        private bool _addingNewKFI;
        private bool _kfiSettingsChanged;
        private bool _kfiFieldPositionsAltered;
        private bool _warnAboutChangedMapping;
        private bool _kfiChanged;
        private int _currentField;
        private RestrictionTypes _restrictionType;
        private bool _resettingFields;
        private bool _templateMissingWarningShown;

        /// <summary>
        /// True while SetupForm or ReloadSettings is loading values into the controls.
        /// </summary>
        private bool _isLoading;
        /// <summary>
        /// Cleared when the form closes, so a later showing does not start with the previous path.
        /// </summary>
        private string _debugImageFilePath;
        /// <summary>
        /// Replaced with a new helper built from the app context on every ShowDialog call.
        /// </summary>
        private ConnectionProfilesUIHelper _connectionProfilesHelper;

        private Dictionary<string, ConnectionProfileItem> _connectionProfileItems;

        // Current Connection Profile information
        private IIntegrationWrapper _currentIntegration;

        private IIntegrationSettings _currentConnectionSettings;
        private IIntegrationSettings _connectionProfileSettings;
        private IIntegrationSettings _localConnectionSettings;
        private IntegrationAuthenticationDialogPresenter _authenticationPresenter;

        /// <summary>
        /// Text identifiers for connection-related settings; they are fixed strings, so a change
        /// here changes what any lookup by these IDs matches.
        /// </summary>
        private const string CONNECTION_PROFILE_PROPERTY_ID = "Connection Profile";
        private const string DYNAMIC_CONNECTION_PROFILE_NAME_PROPERTY_ID = "Dynamic Connection Profile Name";
        private const string CONNECTION_CATEGORY_ID = "Connection";
        private const string CONNECTION_PREFIX = "Connection.";
        private const string DEFAULT_FIELD_NAME = "(new)";
        private const string FIELD_NAME_COLUMN_INDEX = "FIELD_NAME_COLUMN";
        private const string DEFAULT_VALUE_COLUMN_INDEX = "DEFAULT_VALUE_COLUMN";
        private const string MANDATORY_COLUMN_INDEX = "MANDATORY_COLUMN";
        private const string PROPERTIES_COLUMN_INDEX = "PROPERTIES_COLUMN";
        private const string MANAGE_OAUTH_TOKEN_PROPERTY_ID = "ManageOAuthToken";

        private DataGridViewTextBoxColumn _fieldNameColumn;

        /// <summary>
        /// Three fixed display texts for the choice of when reusable fields are cleared.
        /// </summary>
        private const string DONT_CLEAR = "Don't Clear";
        private const string CLEAR_ON_BATCH_START = "On Batch Start";
        private const string CLEAR_ON_JOB_START = "On Job Start";

        private const string INDEX_FILE_SETTINGS_ID = "Index File";
        /// <summary>
        /// This description, like the other empty description strings below, is a readonly field
        /// rather than a const.
        /// </summary>
        private readonly string INDEX_FILE_SETTINGS_DESCRIPTION = string.Empty;

        /// <summary>
        /// Created and added to IndexFile_DropDownButton in LoadAllSettings, so they stay null
        /// until that method runs.
        /// </summary>
        private ToolStripMenuItem _addIndexFileMenuItem;
        private ToolStripMenuItem _deleteIndexFileMenuItem;
        private ToolStripSeparator _indexFileMenuSeparator;
        private bool _isLoadingIndexFile;
        private const int INDEX_MENU_OFFSET = 1;
        /// <summary>
        /// Initialised to -1.
        /// </summary>
        private int _selectedIndexFile = -1;

        /// <summary>
        /// Each setting from here on is described by a group of constants: an identifier, a display
        /// name and the description text shown for it.
        /// </summary>
        private const string FILE_FORMAT_ID = "FileType";
        private const string FILE_FORMAT_NAME = "Type";
        private const string FILE_FORMAT_DESCRIPTION = "Select the index file type";

        private const string FILE_ENCODING_ID = "TextEncoding";
        private const string FILE_ENCODING_NAME = "Encoding";
        private const string FILE_ENCODING_DESCRIPTION = "Select the index file text encoding";

        private const string USE_CUSTOM_FORMAT_ID = "CustomFormat";
        private const string USE_CUSTOM_FORMAT_NAME = "Custom Format";
        private const string USE_CUSTOM_FORMAT_DESCRIPTION = "Use a custom output format, otherwise the default format will be used";

        private const string FILE_EXTENSION_ID = "FileExtension";
        private const string FILE_EXTENSION_NAME = "Extension";
        private const string FILE_EXTENSION_DESCRIPTION = "The file extension to use";

        private const string FILE_ENABLED_ID = "FileEnabled";
        private const string FILE_ENABLED_NAME = "Enabled";
        private const string FILE_ENABLED_DESCRIPTION = "Whether the file will be output";

        private const string FILE_CONDITION_ID = "FileCondition";
        private const string FILE_CONDITION_NAME = "Output Condition";
        private const string FILE_CONDITION_DESCRIPTION = "Conditionally output the index file";

        private const string COMBINED_OUTPUT_ID = "CombinedOutput";
        private const string COMBINED_OUTPUT_NAME = "Combined Output";
        private const string COMBINED_OUTPUT_DESCRIPTION = "Whether the output will be combined in to a single index file";

        private const string USE_CUSTOM_NAME_ID = "UseCustomName";
        private const string USE_CUSTOM_NAME_NAME = "Use Custom Name";
        private const string USE_CUSTOM_NAME_DESCRIPTION = "Whether to name the file using the custom name setting";

        private const string CUSTOM_NAME_ID = "CustomName";
        private const string CUSTOM_NAME_NAME = "Custom Name";
        private const string CUSTOM_NAME_DESCRIPTION = "The custom file name (excluding extension)";

        private const string IGNORE_SUB_FOLDER_ID = "IgnoreSubFolders";
        private const string IGNORE_SUB_FOLDER_NAME = "Force to Top Level";
        private const string IGNORE_SUB_FOLDER_DESCRIPTION = "Force KFI output index file into top level output directory, whereas the images may be nested into subdirectories";

        private const string BACKUP_ID = "SaveBackup";
        private const string BACKUP_NAME = "Backup";
        private const string BACKUP_DESCRIPTION = "Create a backup copy of the index file (backup will be copied to the target folder and '_bak' will be appended to the filename)";

        private const string OUTPUT_FOLDER_ID = "OutputFolder";
        private const string OUTPUT_FOLDER_NAME = "Output Folder";
        private const string OUTPUT_FOLDER_DESCRIPTION = "Optional output directory for this output index file (leave blank to use the job's output directory)";

        private const string CSV_FIXED_WIDTH_ID = "FixedWidth";
        private const string CSV_FIXED_WIDTH_NAME = "Fixed Width";
        private const string CSV_FIXED_WIDTH_DESCRIPTION = "Use Fixed Width Columns";

        private const string CSV_SEPARATOR_ID = "CsvSeparator";
        private const string CSV_SEPARATOR_NAME = "Separator";
        /// <summary>
        /// The doubled backslash makes the text show the two characters \t rather than a real tab.
        /// </summary>
        private const string CSV_SEPARATOR_DESCRIPTION = "The character used to separate columns (e.g ',' or '|' or '\\t')";

        private const string CSV_APPLY_QUOTES_ID = "CsvApplyQuotes";
        private const string CSV_APPLY_QUOTES_NAME = "Quote Values";
        private const string CSV_APPLY_QUOTES_DESCRIPTION = "Automatically apply quotes around all column values (note: quotes will be hidden in the editor whilst columns are shown)";

        private const string CSV_GROUP_SEPARATOR_ID = "CsvGroupSeparator";
        private const string CSV_GROUP_SEPARATOR_NAME = "Group Separator";
        private const string CSV_GROUP_SEPARATOR_DESCRIPTION = "The character used to separate group values (e.g ',' or '|' or '\\t')";

        private readonly string CSV_LEGACY_FIXES_DESCRIPTION = string.Empty;

        private const string CSV_LEGACY_FIXES_ID = "CsvLegacyFixes";
        private const string CSV_LEGACY_FIXES_NAME = "Legacy Fixes";

        // Used to say we would like Upload to use CSV Headers to determine columns
        private const string CSV_USE_UPLOAD_HEADERS_ID = "CsvUseUploadHeaders";
        private const string CSV_USE_UPLOAD_HEADERS_DESCRIPTION = "Use when the custom header contains the column names to be used by Upload";
        private const string CSV_USE_UPLOAD_HEADERS_NAME = "Use Header for Upload";

        private const string XML_EXCLUDE_BLANKS_ID = "XmlExcludeBlanks";
        private const string XML_EXCLUDE_BLANKS_NAME = "Exclude Blanks";
        private const string XML_EXCLUDE_BLANKS_DESCRIPTION = "Exclude blank fields from the XML output";

        private const string XML_IMPORT_SOURCE_XPATH = "Import XML Source XPath";
        private const string XML_IMPORT_TARGET_XPATH = "Import XML Target XPath";

        private const string DISCARD_INDEX_FILE_ID = "DiscardIndex";
        private const string DISCARD_INDEX_FILE_NAME = "Discard";
        private const string DISCARD_INDEX_FILE_DESCRIPTION = "Discards the KFI output index file (normally used when creating files in subdirectories)";

        private const string DOCUMENT_SETTINGS_ID = "Document";
        private readonly string DOCUMENT_SETTINGS_DESCRIPTION = string.Empty;

        private const string DISCARD_DOCUMENT_ID = "DiscardDocument";
        private const string DISCARD_DOCUMENT_NAME = "Discard";
        private const string DISCARD_DOCUMENT_DESCRIPTION = "Discards the KFI output image file (normally used when capturing field data only)";

        private const string BACKUP_DELETED_DOCUMENT_ID = "BackupDeletedDocument";
        private const string BACKUP_DELETED_DOCUMENT_NAME = "Backup Deleted Documents";
        /// <summary>
        /// The doubled backslash puts a single backslash before Deleted in the displayed text.
        /// </summary>
        private const string BACKUP_DELETED_DOCUMENT_DESCRIPTION = "Backup deleted documents to a \\Deleted subdirectory under the output folder";

        private const string DUAL_FORMAT_DOCUMENT_ID = "DualFormatDocument";
        private const string DUAL_FORMAT_DOCUMENT_NAME = "Output Single & Multipage";
        private const string DUAL_FORMAT_DOCUMENT_DESCRIPTION = "Output pages in multipage and single page TIF format";

        private const string FILENAME_FIELD_DELIMITER_ID = "FilenameFieldDelimiter";
        private const string FILENAME_FIELD_DELIMITER_NAME = "Filename field delimiter";
        private const string FILENAME_FIELD_DELIMITER_DESCRIPTION = "Delimiter used to separate field values used as part of the document's output filename";

        private const string OTHER_SETTINGS_ID = "Other Settings";
        private readonly string OTHER_SETTINGS_DESCRIPTION = string.Empty;

        private const string DEFAULT_COMBINED_INDEX_ID = "Default Combined Index Filename";
        private const string DEFAULT_COMBINED_INDEX_DESCRIPTION = "Combined index files will be named using this method if no custom name is provided";
        /// <summary>
        /// Holds four display choices for naming a combined index file.
        /// </summary>
        private readonly string[] COMBINED_FILENAME_SOURCES = new string[] { "Use KFI name", "Prompt", "Prompt (default to Batch Suffix)", "Filename of the Source Document" };

        private const string SUPPRESS_MESSAGES_ID = "Suppress Messages";
        private const string SUPPRESS_MESSAGES_DESCRIPTION = "Suppress KFI success dialogs during profiling";

        private const string REPLACE_DATETIME_ID = "Replace System Date/Time with File Date/Time";
        private const string REPLACE_DATETIME_DESCRIPTION = "Replace any System Date/Time with File Date/Time Values";

        private const string RUN_VALIDATION_FIRST_ID = "Run Field Validation First";
        private const string RUN_VALIDATION_FIRST_DESCRIPTION = "Run field validation before re-routing or deleting";

        private const string UPLOAD_ID = "Upload";
        private const string UPLOAD_DESCRIPTION = "Select an Upload to run when there is no Upload set on a Job";

        private const string SECONDARY_KFI_ID = "Secondary KFI";
        private const string SECONDARY_KFI_DESCRIPTION = "Select a secondary KFI (only used when saving a file twice using a Job)";

        /// <summary>
        /// These are declared separately from the larger block of control fields below.
        /// </summary>
        private ColumnHeader OMRGroups_Column;
        private ToolStripMenuItem deleteAllFieldsToolStripMenuItem;
        private CustomCsvEditor CustomCsv_Editor;
        private CustomXmlEditor CustomXml_Editor;

        private GrabHandleSplitContainer Output_HSplitContainer;

        /// <summary>
        /// Set to true as the form starts closing, ahead of the other closing steps.
        /// </summary>
        private bool _ignoreColumnResizeEvents;
        /// <summary>
        /// Built in LoadAllSettings; null until then.
        /// </summary>
        private ValueMapper<IndexFileEncoding, string> _encodingMapper;

        /// <summary>
        /// The constructor calls InitializeComponent before it returns, and the methods below reach
        /// these fields through the dialog.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox SelectModifyKFIType_GroupBox;
        private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel KFI_TableLayoutPanel;
        private IconButton Delete_Button;
        private IconButton Rename_Button;
        private IconButton Copy_Button;
        private System.Windows.Forms.ComboBox KFI_ComboBox;
        private IconButton New_Button;
        private System.Windows.Forms.TabControl Main_TabControl;
        private System.Windows.Forms.TabPage Template_TabPage;
        private System.Windows.Forms.GroupBox TemplateSettings_GroupBox;
        private System.Windows.Forms.TableLayoutPanel TemplateSettings_TableLayoutPanel;
        private System.Windows.Forms.GroupBox PageAlignmentOptions_GroupBox;
        private System.Windows.Forms.TableLayoutPanel PageAlignmentOptions_TableLayoutPanel;
        private System.Windows.Forms.Label TemplateImage_Label;
        private System.Windows.Forms.Button LoadDebug_Button;
        private System.Windows.Forms.GroupBox AlignmentOptions_GroupBox;
        private System.Windows.Forms.TableLayoutPanel PageAlignmentSettings_TableLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel RegoPoints_FlowLayoutPanel;
        private System.Windows.Forms.Label MinimumPointsRequired_Label;
        private System.Windows.Forms.TextBox MinimumPointsRequired_TextBox;
        private System.Windows.Forms.Button SaveAlignment_Button;
        private System.Windows.Forms.Label SelectPage_Label;
        private System.Windows.Forms.Label ImagePath_Label;
        private System.Windows.Forms.ComboBox TemplatePageNumber_ComboBox;
        private System.Windows.Forms.Button DefineTemplate_Button;
        private System.Windows.Forms.Label HR_Label;
        private System.Windows.Forms.TextBox HR_TextBox;
        private System.Windows.Forms.Label VR_Label;
        private System.Windows.Forms.TextBox VR_TextBox;
        private System.Windows.Forms.Button Resize_Button;
        private System.Windows.Forms.Label ChooseTemplate_Label;
        private System.Windows.Forms.TextBox TemplateName_TextBox;
        private System.Windows.Forms.Button ChooseTemplateBrowse_Button;
        private System.Windows.Forms.Button ResetTemplate_Button;
        private System.Windows.Forms.TabPage EDRMS_TabPage;
        private System.Windows.Forms.TabPage Fields_TapPage;
        private System.Windows.Forms.TabPage Groups_TapPage;
        private System.Windows.Forms.TabPage Output_TapPage;
        private System.Windows.Forms.TabPage Viewer_TapPage;
        private System.Windows.Forms.TabPage Exceptions_TabPage;
        private System.Windows.Forms.GroupBox ExceptionSettings_GroupBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label JobTypesToRerouteData_Label;
        private System.Windows.Forms.Button EditExceptionJobData_Button;
        private System.Windows.Forms.CheckBox AutoRerouteDataExceptionsOnFirstError_CheckBox;
        private System.Windows.Forms.CheckBox HideZones_CheckBox;
        private System.Windows.Forms.CheckBox AutoRerouteDataExceptionsOnSubmit_CheckBox;
        private System.Windows.Forms.CheckBox EmailExceptionMessages_CheckBox;
        private System.Windows.Forms.TextBox EmailExceptionAddresses_TextBox;
        private System.Windows.Forms.Label JobTypesToRerouteRegoPoints_Label;
        private System.Windows.Forms.Button EditJobExceptionRego_Button;
        private System.Windows.Forms.CheckBox AutoRerouteRegoExceptionsOnFirstError_CheckBox;
        private System.Windows.Forms.CheckBox AudibleAlert_CheckBox;
        private System.Windows.Forms.Button Cancel_Button;
        private System.Windows.Forms.Button Apply_Button;
        private System.Windows.Forms.Button OK_Button;
        private System.Windows.Forms.Label LicenseStatus_Label;
        private System.Windows.Forms.GroupBox EDRMSSettings_GroupBox;
        private System.Windows.Forms.TableLayoutPanel EDRMS_TableLayoutPanel;
        private System.Windows.Forms.Label ChooseAnEDRMS_Label;
        private System.Windows.Forms.ComboBox EDRMS_ComboBox;
        private System.Windows.Forms.GroupBox Fields_GroupBox;
        private DoubleBufferedDataGridView Fields_DataGridView;
        private System.Windows.Forms.GroupBox FieldGroupsSettings_GroupBox;
        private System.Windows.Forms.TableLayoutPanel Groups_TableLayoutPanel;
        private System.Windows.Forms.Button EditGroup_Button;
        private System.Windows.Forms.Button NewGroup_Button;
        private System.Windows.Forms.Button EditAllGroups_Button;
        private System.Windows.Forms.Button DeleteGroup_Button;
        private System.Windows.Forms.ListView OMRGroups_ListView;
        private System.Windows.Forms.CheckBox EnableGroupZoneOmrNAValues_CheckBox;
        private System.Windows.Forms.GroupBox OutputSettings_GroupBox;
        private System.Windows.Forms.TableLayoutPanel Output_TableLayoutPanel;
        private System.Windows.Forms.GroupBox OutputFileFormat_GroupBox;
        private System.Windows.Forms.GroupBox ViewerSettings_GroupBox;
        private System.Windows.Forms.TableLayoutPanel Viewer_TableLayoutPanel;
        private System.Windows.Forms.Label EditLineFontSize_Label;
        private System.Windows.Forms.ComboBox FontSize_ComboBox;
        private System.Windows.Forms.CheckBox ShowHiddenFields_CheckBox;
        private System.Windows.Forms.CheckBox DisablePrint_CheckBox;
        private System.Windows.Forms.CheckBox DisableEmail_CheckBox;
        private System.Windows.Forms.CheckBox DisableDelete_CheckBox;
        private System.Windows.Forms.CheckBox DisableRoute_CheckBox;
        private System.Windows.Forms.CheckBox IgnoreSubmitUntilLastField_CheckBox;
        private System.Windows.Forms.Label DefaultViewerImagePosition_Label;
        private System.Windows.Forms.ComboBox DefaultViewerImagePosition_ComboBox;
        private System.Windows.Forms.Button ApplyFieldFlowAutomation_Button;
        private System.Windows.Forms.Button RemoveFieldFlowAutomation_Button;
        private System.Windows.Forms.ListView DataExceptions_ListView;
        private System.Windows.Forms.ListView RegoExceptions_ListView;
        /// <summary>
        /// UnlockControls passes this control to the licensing proxy before any settings are
        /// loaded.
        /// </summary>
        private ImagXpress ImagXpress_Control;
        /// <summary>
        /// ShowDialog disposes this view's image once the dialog has closed.
        /// </summary>
        private ImageXView Template_ImageXView;
        private System.Windows.Forms.GroupBox PluginsServerSettings_GroupBox;
        private PriraTor.Desktop.Controls.PropertyGrid Plugins_PropertyGrid;
        private System.Windows.Forms.RadioButton AlignmentNone_RadioButton;
        private System.Windows.Forms.RadioButton AlignmentUseRegoPoints_RadioButton;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn1;
        private System.Windows.Forms.ToolTip Main_ToolTip;
        private System.Windows.Forms.ContextMenuStrip Fields_ContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem insertANewFieldToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem duplicateFieldToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem duplicateFieldsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem deleteFieldToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem resetFieldSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem moveFieldUpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem moveFieldDownToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem moveFieldToFieldNumberToolStripMenuItem;
        private System.Windows.Forms.ColumnHeader DataExceptions_Column;
        private System.Windows.Forms.ColumnHeader RegoExceptions_Column;
        private System.Windows.Forms.FlowLayoutPanel EmailExceptions_FlowLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem arkAllFieldsMandatoryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markAllFieldsNotMandatoryToolStripMenuItem;
        private System.Windows.Forms.Label MinimumFormRecognitionPoints_Label;
        private System.Windows.Forms.TextBox MinimumFormRecognitionPoints_TextBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.GroupBox FormRecognitionSettings_GroupBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.CheckBox SkipMarkupWhenRouting_CheckBox;
        private System.Windows.Forms.ToolStripMenuItem markSelectedFieldsMandatoryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markSelectedFieldsNotMandatoryToolStripMenuItem;
        private System.Windows.Forms.TableLayoutPanel SummaryFrameLocation_TableLayoutPanel;
        private System.Windows.Forms.Label SummaryFrameLocation_Label;
        private System.Windows.Forms.ComboBox SummaryFrameLocation_ComboBox;
        private System.Windows.Forms.FlowLayoutPanel ViewerSettings1_FlowLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel ViewerSettings2_FlowLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel ProcessingMode_TableLayoutPanel;
        private System.Windows.Forms.ComboBox ProcessingMode_ComboBox;
        private System.Windows.Forms.Label ProcessingMode_Label;
        private System.Windows.Forms.Label ClearResueFields_Label;
        private System.Windows.Forms.ComboBox ClearReuseFields_ComboBox;
        private System.Windows.Forms.FlowLayoutPanel FontSize_FlowLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.Button EditNotes_Button;
        private System.Windows.Forms.ToolStripMenuItem CopyFields_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem PasteFields_ToolStripMenuItem;
        private PriraTor.Desktop.Controls.PropertyGrid Output_PropertyGrid;
        private System.Windows.Forms.TableLayoutPanel IndexName_TableLayoutPanel;
        /// <summary>
        /// LoadAllSettings appends a separator and Add and Delete menu items to this button and
        /// sets its tooltip manager.
        /// </summary>
        private DropDownButton IndexFile_DropDownButton;
        private System.Windows.Forms.Label IndexName_Label;
        private System.Windows.Forms.Button EditIndexFileNotes_Button;
        private System.Windows.Forms.TextBox Name_TextBox;
        private TablessTabControl Output_TablessTabs;
        private System.Windows.Forms.TabPage Csv_TabPage;
        private System.Windows.Forms.TabPage Xml_TabPage;
        private System.Windows.Forms.FlowLayoutPanel LabelFontSize_FlowLayoutPanel;
        private System.Windows.Forms.Label LabelFontSize_Label;
        private System.Windows.Forms.ComboBox LabelFontSize_ComboBox;
        private System.Windows.Forms.CheckBox DisplayGroupNames_CheckBox;
        private System.Windows.Forms.CheckBox HighlightQuestionableValues_CheckBox;
        private System.Windows.Forms.CheckBox DisableShowButton_CheckBox;
        private System.Windows.Forms.CheckBox HideAddZonesButton_CheckBox;
        private System.Windows.Forms.CheckBox HidePerformRecognitionButton_CheckBox;
        private System.Windows.Forms.Label ExceptionOutputFiles_Label;
        private System.Windows.Forms.ComboBox ExceptionOutputFiles_ComboBox;
        private System.Windows.Forms.CheckBox MaintainViewedPage_CheckBox;

        /// <summary>
        /// Returns the zero-based selection in TemplatePageNumber_ComboBox; choosing the second
        /// entry gives 1, and WinForms reports -1 when nothing is selected.
        /// </summary>
        private int CurrentPageIndex
        {
            get { return TemplatePageNumber_ComboBox.SelectedIndex; }
        }

        /// <summary>
        /// The base constructor receives the app context and logger, which the methods below reach
        /// as _appContext and _logger.
        /// </summary>
        public KFI_Form(PriraTor.Core.Common.AppContext app_context,
            IEventNotifier event_notifier,
            IMemoryServices memory_services,
            ILogger logger)
            : base(app_context, logger)
        {
            // Both services are stored before InitializeComponent runs, so they are already set
            // during control creation.
            _eventNotifier = event_notifier;
            _memoryServices = memory_services;
            InitializeComponent();
        }

        /// <summary>
        /// Stores the splitter position on close; SetSplitterDistances reads it back the next time
        /// the dialog is set up.
        /// </summary>
        private void KFI_Form_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Raised first, so any column resize events fired while the form tears down find the
            // flag already set.
            _ignoreColumnResizeEvents = true;
            _debugImageFilePath = string.Empty;
            // Writes to the shared application config; with the saved distance at, say, 250, the
            // next SetSplitterDistances call restores 250.
            _appContext.AppConfig.KfiOutputSplitterDistance = Output_HSplitContainer.SplitterDistance;
        }

        /// <summary>
        /// Applies the saved splitter distance again once the form is on screen, in addition to the
        /// call made during LoadAllSettings.
        /// </summary>
        private void KFI_Form_Shown(object sender, EventArgs e)
        {
            SetSplitterDistances();
        }

        /// <summary>
        /// Unlocks the imaging control through the external licensing proxy; SetupForm calls this
        /// before loading any settings.
        /// </summary>
        private void UnlockControls()
        {
            // If the proxy instance does not implement IImagXpressLicensing the cast throws; that
            // error, like any unlock failure, is logged and swallowed, so setup continues.
            try
            {
                ((IImagXpressLicensing) ExternalLicensingProxy.Instance).Unlock(ImagXpress_Control);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// The three arguments and a new connection-profile helper are stored before ShowOIDialog
        /// runs, so SetupForm, passed in as the callback, can use them; active_viewer_document
        /// defaults to null.
        /// </summary>
        internal DialogResult ShowDialog(IWin32Window owner,
            RestrictionTypes restriction_type,
            IItemProgressFactory item_progress_factory,
            ActiveViewerDocument active_viewer_document = null)
        {
            _restrictionType = restriction_type;
            _activeViewerDocument = active_viewer_document;
            _itemProgressFactory = item_progress_factory;
            _connectionProfilesHelper = new ConnectionProfilesUIHelper(_appContext);

            // The result is held while the template image is released, then returned unchanged
            // whatever the user chose.
            var result = ShowOIDialog(owner, SetupForm);

            // shut down the template image control and release its image
            CloseViewedImage(Template_ImageXView);
            return result;
        }

        /// <summary>
        /// Null-conditional access covers both a null control and a control with no image, and
        /// either case returns without action.
        /// </summary>
        private static void CloseViewedImage(ImageXView image_control)
        {
            if (image_control?.Image != null)
            {
                // Disposing before clearing the property releases the image's resources; setting
                // it to null afterwards means a second call finds no image and does nothing.
                image_control.Image.Dispose();
                image_control.Image = null;
            }
        }

        /// <summary>
        /// Returns false only when an exception is thrown; an unapplied license still returns true,
        /// with the controls left unloaded.
        /// </summary>
        private bool SetupForm()
        {
            try
            {
                // Marks the dialog as loading before any control receives values.
                _isLoading = true;

                // Unlocking comes first, before the template image control is used by the loading
                // steps.
                UnlockControls();

                Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - KFI Admin";

                // Its result decides below whether LoadAllSettings runs at all.
                var license_applied = ApplyLicenseSettings();

                // Restores the saved tab only when it is above 0 and below TabCount; with 7 tabs,
                // a stored 3 selects index 3, while 0 or 9 leaves the selection unchanged.
                if (_appContext.AppConfig.LastKfiTab > 0 && _appContext.AppConfig.LastKfiTab < Main_TabControl.TabCount)
                {
                    Main_TabControl.SelectedIndex = _appContext.AppConfig.LastKfiTab;
                }

                // The tab is restored even when the license is not applied; only loading is
                // skipped.
                if (license_applied)
                {
                    LoadAllSettings();
                }

                _isLoading = false;

                return true;
            }
            catch (Exception ex)
            {
                // Errors are logged with their full text, and the false return reports the failure
                // to the caller of the callback.
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Reloads only the current KFI through LoadKFI, marking the dialog as loading for the
        /// duration.
        /// </summary>
        private void ReloadSettings()
        {
            _isLoading = true;
            LoadKFI();
            _isLoading = false;
        }

        /// <summary>
        /// The steps run in order: the grid and combo boxes are prepared before the stored KFI is
        /// selected, the editors and splitter are prepared before LoadSettings, and
        /// ApplyRestrictions runs last, after every control has its values.
        /// </summary>
        private void LoadAllSettings()
        {
            SetupFieldsGrid();

            FillComboBoxes();

            // Maps two encoding values to their display texts, SystemDefault to Default and UTF8
            // to UTF8; it is built before LoadSettings runs.
            _encodingMapper = new ValueMapper<IndexFileEncoding, string>()
                .Add(IndexFileEncoding.SystemDefault, "Default")
                .Add(IndexFileEncoding.UTF8, "UTF8");

            // The flag spans only the programmatic selection of the stored KFI name and is cleared
            // immediately afterwards.
            _ignoreKFIChange = true;

            string KFI_name = _appContext.AppConfig.CurrentKfiName;
            FormUtil.SafeComboBoxTextSelect(KFI_ComboBox, KFI_name);
            _ignoreKFIChange = false;

            IndexFile_DropDownButton.ToolTipManager = Main_ToolTip;

            // The separator, Add and Delete entries are appended to the index file drop-down in
            // that order, after any items it already holds.
            _indexFileMenuSeparator = new ToolStripSeparator();

            _addIndexFileMenuItem = new ToolStripMenuItem("&Add", null, AddIndexFile_Clicked);
            _addIndexFileMenuItem.ToolTipText = "Add a new index file";

            _deleteIndexFileMenuItem = new ToolStripMenuItem("&Delete", null, DeleteIndexFile_Clicked);
            _deleteIndexFileMenuItem.ToolTipText = "Delete the currently selected index file";

            IndexFile_DropDownButton.AddItem(_indexFileMenuSeparator);
            IndexFile_DropDownButton.AddItem(_addIndexFileMenuItem);
            IndexFile_DropDownButton.AddItem(_deleteIndexFileMenuItem);

            // The separator and Delete entry start hidden, so Add is the only one of the three
            // shown at first.
            _indexFileMenuSeparator.Visible = false;
            _deleteIndexFileMenuItem.Visible = false;

            // The CSV and XML editors share the app context and logger but are initialised with
            // different flags, and the XML editor receives one extra argument.
            CustomCsv_Editor.Initialise(_appContext, _logger, true, null);
            CustomXml_Editor.Initialise(_appContext, _logger, false, null, true);

            // Sets the splitter before LoadSettings fills the output controls.
            SetSplitterDistances();

            LoadSettings();

            FillGroupColumnWidth();

            ApplyRestrictions();
        }

        /// <summary>
        /// Applies the saved Output splitter distance only when it is above -1, so a stored 250 is
        /// applied while -1 leaves the current distance in place.
        /// </summary>
        private void SetSplitterDistances()
        {
            if (_appContext.AppConfig.KfiOutputSplitterDistance > -1)
            {
                Output_HSplitContainer.SplitterDistance = _appContext.AppConfig.KfiOutputSplitterDistance;
            }
        }
    }
}
