/*
 * Sets up and runs the KFI administration dialog and keeps its output splitter position.
 * ShowDialog records the restriction type, the optional active viewer document and the progress
 * factory, and builds a connection-profile helper. It then hands SetupForm to ShowOIDialog, and
 * once that returns it disposes whatever image the template viewer still holds. SetupForm unlocks
 * the imaging control, applies license settings and restores the last tab. Only when
 * ApplyLicenseSettings reports that the controls loaded does it run LoadAllSettings, which builds
 * the grid and combo boxes, selects the saved KFI, adds the index-file menu items and loads the
 * rest. The output splitter distance is read from the application configuration during setup and
 * when the form is shown, and written back on closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using PriraTor.Collections;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Integrations;
using PriraTor.Core.Kfis.Discovery.UI.Models;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Integrations.UI.Wpf;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Images.Drarivan;
using PriraTor.Windows.WinForms.Controls.DataGridViews;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;
using PropertyGrid = PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
	internal partial class Kfi_Form : FenveTia
	{
		private KfiConfiguration _kfiCopy;
		private ActiveViewerDocument _activeViewerDocument;
		/// <summary>
		/// Read live from the page combo box on every access, so it is zero-based, follows the
		/// current selection at once, and is -1 whenever no page entry is selected.
		/// </summary>
		private int CurrentPageIndex => TemplatePageNumber_ComboBox.SelectedIndex;
		private IItemProgressFactory _itemProgressFactory;
		/// <summary>
		/// Raised only for the duration of the programmatic KFI selection in LoadAllSettings, so
		/// code that checks it can tell that selection apart from one made by the user.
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
		/// True for the whole of SetupForm and of ReloadSettings, marking the span in which
		/// controls are being filled from stored settings rather than edited.
		/// </summary>
		private bool _isLoading;

		private ConnectionProfilesUIHelper _connectionProfilesHelper;

		private Dictionary<string, ConnectionProfileItem> _connectionProfileItems;
		private IIntegrationWrapper _currentIntegration;
		private IIntegrationSettings _currentConnectionSettings;
		private IIntegrationSettings _connectionProfileSettings;
		private IIntegrationSettings _localConnectionSettings;
		private IntegrationAuthenticationDialogPresenter _authenticationPresenter;

		private const string CONNECTION_PROFILE_PROPERTY_ID = "Connection Profile";
		private const string DYNAMIC_CONNECTION_PROFILE_NAME_PROPERTY_ID = "Dynamic Connection Profile Name";

		private const string CONNECTION_CATEGORY_ID = "Connection";
		/// <summary>
		/// Built at compile time from the category ID, so it holds "Connection." (the category name
		/// followed by a dot).
		/// </summary>
		private const string CONNECTION_PREFIX = CONNECTION_CATEGORY_ID + ".";

		private const string DEFAULT_FIELD_NAME = "(new)";
		/// <summary>
		/// Despite the INDEX in their names, these four constants hold string keys, not numeric
		/// column positions.
		/// </summary>
		private const string FIELD_NAME_COLUMN_INDEX = "FIELD_NAME_COLUMN";
		private const string DEFAULT_VALUE_COLUMN_INDEX = "DEFAULT_VALUE_COLUMN";
		private const string MANDATORY_COLUMN_INDEX = "MANDATORY_COLUMN";
		private const string PROPERTIES_COLUMN_INDEX = "PROPERTIES_COLUMN";

		private const string MANAGE_OAUTH_TOKEN_PROPERTY_ID = "ManageOAuthToken";

		private DataGridViewTextBoxColumn _fieldNameColumn;
		private const string DONT_CLEAR = "Don't Clear";
		private const string CLEAR_ON_BATCH_START = "On Batch Start";
		private const string CLEAR_ON_JOB_START = "On Job Start";

		private readonly string INDEX_FILE_SETTINGS_DESCRIPTION = string.Empty;
		private const string INDEX_FILE_SETTINGS_ID = "Index File";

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
		/// <summary>
		/// Four display texts in a fixed order. Unlike the neighbouring constants this is a
		/// readonly instance field, because C# does not allow const arrays.
		/// </summary>
		private readonly string[] COMBINED_FILENAME_SOURCES = { "Use KFI name", "Prompt", "Prompt (default to Batch Suffix)", "Filename of the Source Document" };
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
		private const string CSV_SEPARATOR_DESCRIPTION = "The character used to separate columns (e.g ',' or '|' or '\\t')";
		private const string CSV_APPLY_QUOTES_ID = "CsvApplyQuotes";
		private const string CSV_APPLY_QUOTES_NAME = "Quote Values";
		private const string CSV_APPLY_QUOTES_DESCRIPTION = "Automatically apply quotes around all column values (note: quotes will be hidden in the editor whilst columns are shown)";
		private const string CSV_GROUP_SEPARATOR_ID = "CsvGroupSeparator";
		private const string CSV_GROUP_SEPARATOR_NAME = "Group Separator";
		private const string CSV_GROUP_SEPARATOR_DESCRIPTION = "The character used to separate group values (e.g ',' or '|' or '\\t')";
		private const string CSV_LEGACY_FIXES_ID = "CsvLegacyFixes";

		private readonly string CSV_LEGACY_FIXES_DESCRIPTION = string.Empty;
		private const string CSV_LEGACY_FIXES_NAME = "Legacy Fixes";
		private const string CSV_USE_UPLOAD_HEADERS_ID = "CsvUseUploadHeaders";
		private const string CSV_USE_UPLOAD_HEADERS_NAME = "Use Header for Upload";
		private const string CSV_USE_UPLOAD_HEADERS_DESCRIPTION = "Use when the custom header contains the column names to be used by Upload";

		private const string XML_EXCLUDE_BLANKS_ID = "XmlExcludeBlanks";
		private const string XML_EXCLUDE_BLANKS_NAME = "Exclude Blanks";
		private const string XML_EXCLUDE_BLANKS_DESCRIPTION = "Exclude blank fields from the XML output";
		private const string XML_IMPORT_SOURCE_XPATH = "Import XML Source XPath";
		private const string XML_IMPORT_TARGET_XPATH = "Import XML Target XPath";

		private const string DISCARD_INDEX_FILE_ID = "DiscardIndex";
		private const string DISCARD_INDEX_FILE_NAME = "Discard";
		private const string DISCARD_INDEX_FILE_DESCRIPTION = "Discards the KFI output index file (normally used when creating files in subdirectories)";

		private readonly string DOCUMENT_SETTINGS_DESCRIPTION = string.Empty;
		private const string DOCUMENT_SETTINGS_ID = "Document";
		private const string DISCARD_DOCUMENT_ID = "DiscardDocument";
		private const string DISCARD_DOCUMENT_NAME = "Discard";
		private const string DISCARD_DOCUMENT_DESCRIPTION = "Discards the KFI output image file (normally used when capturing field data only)";
		private const string BACKUP_DELETED_DOCUMENT_ID = "BackupDeletedDocument";
		private const string BACKUP_DELETED_DOCUMENT_NAME = "Backup Deleted Documents";
		private const string BACKUP_DELETED_DOCUMENT_DESCRIPTION = "Backup deleted documents to a \\Deleted subdirectory under the output folder";
		private const string DUAL_FORMAT_DOCUMENT_ID = "DualFormatDocument";
		private const string DUAL_FORMAT_DOCUMENT_NAME = "Output Single & Multipage";
		private const string DUAL_FORMAT_DOCUMENT_DESCRIPTION = "Output pages in multipage and single page TIF format";
		private const string FILENAME_FIELD_DELIMITER_ID = "FilenameFieldDelimiter";
		private const string FILENAME_FIELD_DELIMITER_NAME = "Filename field delimiter";
		private const string FILENAME_FIELD_DELIMITER_DESCRIPTION = "Delimiter used to separate field values used as part of the document's output filename";

		private readonly string OTHER_SETTINGS_DESCRIPTION = string.Empty;

		private const string OTHER_SETTINGS_ID = "Other Settings";
		private const string DEFAULT_COMBINED_INDEX_ID = "Default Combined Index Filename";
		private const string DEFAULT_COMBINED_INDEX_DESCRIPTION = "Combined index files will be named using this method if no custom name is provided";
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
		/// Both services are supplied once through the constructor and are readonly, so they stay
		/// the same for the lifetime of the form.
		/// </summary>
		private readonly IEventNotifier _eventNotifier;
		private readonly IMemoryServices _memoryServices;
		/// <summary>
		/// Starts empty and is reset to empty when the form closes, so a debug image path does not
		/// outlive one showing of the dialog.
		/// </summary>
		private string _debugImageFilePath = string.Empty;
		private DataGridViewTextBoxColumn _defaultValueColumn;

		/// <summary>
		/// Starts at -1 before any index file has been selected.
		/// </summary>
		private int _selectedIndexFile = -1;
		private const int INDEX_MENU_OFFSET = 1; // seperator

		private ToolStripMenuItem _addIndexFileMenuItem;

		private ToolStripMenuItem _deleteIndexFileMenuItem;
		private ToolStripSeparator _indexFileMenuSeparator;
		private bool _isLoadingIndexFile;
		/// <summary>
		/// Built in LoadAllSettings, so it stays null until setup has reached that point; it maps
		/// IndexFileEncoding.Default to "Default" and IndexFileEncoding.Utf8 to "UTF8".
		/// </summary>
		private ValueMapper<IndexFileEncoding, string> _encodingMapper;
		/// <summary>
		/// Set to true in FormClosing and never cleared in this code.
		/// </summary>
		private bool _ignoreColumnResizeEvents;

		private IContainer components;
		private GroupBox SelectModifyKFIType_GroupBox;
		private FlowLayoutPanel Buttons_FlowLayoutPanel;
		private TableLayoutPanel KFI_TableLayoutPanel;
		private IconButton Delete_Button;
		private IconButton Rename_Button;
		private IconButton Copy_Button;
		private ComboBox KFI_ComboBox;
		private IconButton New_Button;
		private TabControl Main_TabControl;
		private TabPage Template_TabPage;
		private GroupBox TemplateSettings_GroupBox;
		private TableLayoutPanel TemplateSettings_TableLayoutPanel;
		private GroupBox PageAlignmentOptions_GroupBox;
		private TableLayoutPanel PageAlignmentOptions_TableLayoutPanel;
		private Label TemplateImage_Label;
		private Button LoadDebug_Button;
		private GroupBox AlignmentOptions_GroupBox;
		private TableLayoutPanel PageAlignmentSettings_TableLayoutPanel;
		private FlowLayoutPanel RegoPoints_FlowLayoutPanel;
		private Label MinimumPointsRequired_Label;
		private TextBox MinimumPointsRequired_TextBox;
		private Button SaveAlignment_Button;
		private Label SelectPage_Label;
		private Label ImagePath_Label;
		private ComboBox TemplatePageNumber_ComboBox;
		private Button DefineTemplate_Button;
		private Label HR_Label;
		private TextBox HR_TextBox;
		private Label VR_Label;
		private TextBox VR_TextBox;
		private Button Resize_Button;
		private Label ChooseTemplate_Label;
		private TextBox TemplateName_TextBox;
		private Button ChooseTemplateBrowse_Button;
		private Button ResetTemplate_Button;
		private TabPage EDRMS_TabPage;
		private TabPage Fields_TapPage;
		private TabPage Groups_TapPage;
		private TabPage Output_TapPage;
		private TabPage Viewer_TapPage;
		private TabPage Exceptions_TabPage;
		private GroupBox ExceptionSettings_GroupBox;
		private TableLayoutPanel tableLayoutPanel2;
		private Label JobTypesToRerouteData_Label;
		private Button EditExceptionJobData_Button;
		private CheckBox AutoRerouteDataExceptionsOnFirstError_CheckBox;
		private CheckBox HideZones_CheckBox;
		private CheckBox AutoRerouteDataExceptionsOnSubmit_CheckBox;
		private CheckBox EmailExceptionMessages_CheckBox;
		private TextBox EmailExceptionAddresses_TextBox;
		private Label JobTypesToRerouteRegoPoints_Label;
		private Button EditJobExceptionRego_Button;
		private CheckBox AutoRerouteRegoExceptionsOnFirstError_CheckBox;
		private CheckBox AudibleAlert_CheckBox;
		private Button Cancel_Button;
		private Button Apply_Button;
		private Button OK_Button;
		private Label LicenseStatus_Label;
		private GroupBox EDRMSSettings_GroupBox;
		private TableLayoutPanel EDRMS_TableLayoutPanel;
		private Label ChooseAnEDRMS_Label;
		private ComboBox EDRMS_ComboBox;
		private GroupBox Fields_GroupBox;
		private DoubleBufferedDataGridView Fields_DataGridView;
		private GroupBox FieldGroupsSettings_GroupBox;
		private TableLayoutPanel Groups_TableLayoutPanel;
		private Button EditGroup_Button;
		private Button NewGroup_Button;
		private Button EditAllGroups_Button;
		private Button DeleteGroup_Button;
		private ListView OMRGroups_ListView;
		private CheckBox EnableGroupZoneOmrNAValues_CheckBox;
		private GroupBox OutputSettings_GroupBox;
		private TableLayoutPanel Output_TableLayoutPanel;
		private GroupBox OutputFileFormat_GroupBox;
		private GroupBox ViewerSettings_GroupBox;
		private TableLayoutPanel Viewer_TableLayoutPanel;
		private Label EditLineFontSize_Label;
		private ComboBox FontSize_ComboBox;
		private CheckBox ShowHiddenFields_CheckBox;
		private CheckBox DisablePrint_CheckBox;
		private CheckBox DisableEmail_CheckBox;
		private CheckBox DisableDelete_CheckBox;
		private CheckBox DisableRoute_CheckBox;
		private CheckBox IgnoreSubmitUntilLastField_CheckBox;
		private Label DefaultViewerImagePosition_Label;
		private ComboBox DefaultViewerImagePosition_ComboBox;
		private Button ApplyFieldFlowAutomation_Button;
		private Button RemoveFieldFlowAutomation_Button;
		private ListView DataExceptions_ListView;
		private ListView RegoExceptions_ListView;
		private ImagXpress ImagXpress_Control;
		private ImageXView Template_ImageXView;
		private GroupBox PluginsServerSettings_GroupBox;
		private PropertyGrid Plugins_PropertyGrid;
		private RadioButton AlignmentNone_RadioButton;
		private RadioButton AlignmentUseRegoPoints_RadioButton;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
		private DataGridViewComboBoxColumn dataGridViewComboBoxColumn1;
		private ColumnHeader OMRGroups_Column;
		private ToolTip Main_ToolTip;
		private ContextMenuStrip Fields_ContextMenuStrip;
		private ToolStripMenuItem insertANewFieldToolStripMenuItem;
		private ToolStripMenuItem duplicateFieldToolStripMenuItem;
		private ToolStripMenuItem duplicateFieldsToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem deleteFieldToolStripMenuItem;
		private ToolStripMenuItem deleteAllFieldsToolStripMenuItem;
		private ToolStripMenuItem resetFieldSettingsToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripMenuItem moveFieldUpToolStripMenuItem;
		private ToolStripMenuItem moveFieldDownToolStripMenuItem;
		private ToolStripMenuItem moveFieldToFieldNumberToolStripMenuItem;
		private ColumnHeader DataExceptions_Column;
		private ColumnHeader RegoExceptions_Column;
		private FlowLayoutPanel EmailExceptions_FlowLayoutPanel;
		private TableLayoutPanel Main_TableLayoutPanel;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripMenuItem arkAllFieldsMandatoryToolStripMenuItem;
		private ToolStripMenuItem markAllFieldsNotMandatoryToolStripMenuItem;
		private Label MinimumFormRecognitionPoints_Label;
		private TextBox MinimumFormRecognitionPoints_TextBox;
		private TableLayoutPanel tableLayoutPanel1;
		private GroupBox FormRecognitionSettings_GroupBox;
		private TableLayoutPanel tableLayoutPanel3;
		private TableLayoutPanel tableLayoutPanel5;
		private CheckBox SkipMarkupWhenRouting_CheckBox;
		private ToolStripMenuItem markSelectedFieldsMandatoryToolStripMenuItem;
		private ToolStripMenuItem markSelectedFieldsNotMandatoryToolStripMenuItem;
		private TableLayoutPanel SummaryFrameLocation_TableLayoutPanel;
		private Label SummaryFrameLocation_Label;
		private ComboBox SummaryFrameLocation_ComboBox;
		private FlowLayoutPanel ViewerSettings1_FlowLayoutPanel;
		private FlowLayoutPanel ViewerSettings2_FlowLayoutPanel;
		private TableLayoutPanel ProcessingMode_TableLayoutPanel;
		private ComboBox ProcessingMode_ComboBox;
		private Label ProcessingMode_Label;
		private Label ClearResueFields_Label;
		private ComboBox ClearReuseFields_ComboBox;
		private FlowLayoutPanel FontSize_FlowLayoutPanel;
		private FlowLayoutPanel flowLayoutPanel2;
		private Button EditNotes_Button;
		private ToolStripMenuItem CopyFields_ToolStripMenuItem;
		private ToolStripMenuItem PasteFields_ToolStripMenuItem;
		private PropertyGrid Output_PropertyGrid;
		private TableLayoutPanel IndexName_TableLayoutPanel;
		private DropDownButton IndexFile_DropDownButton;
		private Label IndexName_Label;
		private Button EditIndexFileNotes_Button;
		private TextBox Name_TextBox;
		private TablessTabControl Output_TablessTabs;
		private TabPage Csv_TabPage;
		private TabPage Xml_TabPage;
		private CustomXmlEditor CustomXml_Editor;
		private CustomCsvEditor CustomCsv_Editor;
		private GrabHandleSplitContainer Output_HSplitContainer;
		private FlowLayoutPanel LabelFontSize_FlowLayoutPanel;
		private Label LabelFontSize_Label;
		private ComboBox LabelFontSize_ComboBox;
		private CheckBox DisplayGroupNames_CheckBox;
		private CheckBox HighlightQuestionableValues_CheckBox;
		private CheckBox DisableShowButton_CheckBox;
		private CheckBox HideAddZonesButton_CheckBox;
		private CheckBox HidePerformRecognitionButton_CheckBox;
		private Label ExceptionOutputFiles_Label;
		private ComboBox ExceptionOutputFiles_ComboBox;
		private CheckBox MaintainViewedPage_CheckBox;


		/// <summary>
		/// Stores the injected notifier and memory services before InitializeComponent runs. The
		/// application context and logger go to the base class, which exposes them here as
		/// _appContext and _logger.
		/// </summary>
		public Kfi_Form(AppContext app_context, IEventNotifier event_notifier, IMemoryServices memory_services, ILogger logger) : base(app_context, logger)
		{
			_eventNotifier = event_notifier;
			_memoryServices = memory_services;
			InitializeComponent();
		}

		/// <summary>
		/// Runs while the dialog is closing. It stops column-resize handling, forgets the debug
		/// image path and saves the splitter position so that the next showing can restore it.
		/// </summary>
		private void KFI_Form_FormClosing(object sender, FormClosingEventArgs e)
		{
			_ignoreColumnResizeEvents = true; /* this is to avoid the column width change event firing on close */
			_debugImageFilePath = string.Empty;
			// SetSplitterDistances reads this value back. Because it is saved on every close, the
			// last position the user chose wins, even if the dialog was cancelled.
			_appContext.AppConfig.KfiOutputSplitterDistance = Output_HSplitContainer.SplitterDistance;
		}

		/// <summary>
		/// Applies the saved splitter distance again once the form is on screen, in addition to the
		/// call made from LoadAllSettings.
		/// </summary>
		private void KFI_Form_Shown(object sender, EventArgs e)
		{
			SetSplitterDistances();
		}

		/// <summary>
		/// Passes the imaging control to the shared licensing proxy so that it can be unlocked
		/// before any template image is shown.
		/// </summary>
		private void UnlockControls()
		{
			try
			{
				((IImagXpressLicensing)ExternalLicensingProxy.Instance).Unlock(this.ImagXpress_Control);
			}
			catch (Exception ex)
			{
				// The error is only logged and not rethrown, so a licensing failure does not stop
				// SetupForm from going on to load settings.
				_logger.LogError("{ex}", ex);
			}
		}

		/// <summary>
		/// Entry point for callers. active_viewer_document is optional and may be null. The result
		/// comes straight from ShowOIDialog, after which the template viewer's image is released.
		/// </summary>
		internal DialogResult ShowDialog(IWin32Window owner, RestrictionTypes restriction_type, IItemProgressFactory item_progress_factory, ActiveViewerDocument active_viewer_document = null)
		{
			_restrictionType = restriction_type;
			_activeViewerDocument = active_viewer_document;
			_itemProgressFactory = item_progress_factory;
			// A new helper is created on every call, so connection-profile state from an earlier
			// showing is not reused.
			_connectionProfilesHelper = new ConnectionProfilesUIHelper(_appContext);
			// SetupForm is passed as a delegate rather than called here, so ShowOIDialog decides
			// when setup runs and receives its true or false result.
			var dialog_result = ShowOIDialog(owner, SetupForm);
			// Runs after the dialog has returned, whatever DialogResult it gave, so an image
			// loaded into the template viewer is disposed rather than kept alive with the form.
			CloseViewedImage(Template_ImageXView);
			return dialog_result;
		}

		/// <summary>
		/// Does nothing when the control is null or shows no image. Otherwise it disposes the image
		/// and then clears the reference, so the control is not left pointing at a disposed image.
		/// </summary>
		private static void CloseViewedImage(ImageXView image_control)
		{
			if (image_control?.Image != null)
			{
				image_control.Image.Dispose();
				// Clearing the property after Dispose means a later call sees null at the check
				// above and does not dispose the same image twice.
				image_control.Image = null;
			}
		}

		/// <summary>
		/// Returns true when setup finished and false when any exception was thrown. In the false
		/// case the exception has been logged and LoadAllSettings may not have run.
		/// </summary>
		private bool SetupForm()
		{
			try
			{
				_isLoading = true;
				UnlockControls();
				Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - KFI Admin";
				// The result decides whether LoadAllSettings runs below. When it is false the
				// title and tab are still set, but no KFI settings are loaded.
				var controls_loaded = ApplyLicenseSettings();

				// Only indices from 1 to TabCount - 1 are restored. For example, with 7 tabs a
				// stored value of 9 is ignored, and so is 0. This guards against a stored tab that
				// no longer exists on the form.
				if (_appContext.AppConfig.LastKfiTab > 0 && _appContext.AppConfig.LastKfiTab < this.Main_TabControl.TabCount)
				{
					this.Main_TabControl.SelectedIndex = _appContext.AppConfig.LastKfiTab;
				}

				if (controls_loaded)
				{
					LoadAllSettings();
				}

				// Cleared only on the success path; the catch block below returns without touching
				// the flag.
				_isLoading = false;
				return true;
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
				return false;
			}
		}

		/// <summary>
		/// Reloads only the KFI part of the form through LoadKFI. It sets _isLoading around the
		/// call, as SetupForm does, so the loading state applies there as well.
		/// </summary>
		private void ReloadSettings()
		{
			_isLoading = true;
			LoadKFI();
			_isLoading = false;
		}

		/// <summary>
		///     This method does all the loading of settings for this form
		/// </summary>
		/// <remarks>Note Ordering Important First OMR controls for Fields Grid</remarks>
		private void LoadAllSettings()
		{
			// The fields grid is set up before the combo boxes are filled, which is the order the
			// remark above insists on.
			SetupFieldsGrid();
			FillComboBoxes();

			// The encoding mapper is built here on every run of LoadAllSettings, before
			// LoadSettings further down.
			_encodingMapper = new ValueMapper<IndexFileEncoding, string>()
				.Add(IndexFileEncoding.Default, "Default")
				.Add(IndexFileEncoding.Utf8, "UTF8");

			// Load first KFI
			_ignoreKFIChange = true;
			// The KFI name saved in the application configuration is selected by its text. The
			// last argument, 0, is handed to the helper as well.
			var kfi_name = _appContext.AppConfig.CurrentKfiName;
			FormUtil.SafeComboBoxTextSelect(KFI_ComboBox, kfi_name, 0);
			// Lowered straight after the selection, so later KFI changes made by the user are
			// handled normally.
			_ignoreKFIChange = false;

			IndexFile_DropDownButton.ToolTipManager = Main_ToolTip;

			// The menu entries are created in code and appended after any items the drop-down
			// already holds, in the order separator, Add, Delete.
			_indexFileMenuSeparator = new ToolStripSeparator();
			_addIndexFileMenuItem = new ToolStripMenuItem("&Add", null, AddIndexFile_Clicked) { ToolTipText = "Add a new index file" };
			_deleteIndexFileMenuItem = new ToolStripMenuItem("&Delete", null, DeleteIndexFile_Clicked) { ToolTipText = "Delete the currently selected index file" };

			IndexFile_DropDownButton.AddItem(_indexFileMenuSeparator);
			IndexFile_DropDownButton.AddItem(_addIndexFileMenuItem);
			IndexFile_DropDownButton.AddItem(_deleteIndexFileMenuItem);

			// The separator and Delete start hidden, leaving Add as the only visible action added
			// here until something shows the other two.
			_indexFileMenuSeparator.Visible = false;
			_deleteIndexFileMenuItem.Visible = false;

			// The two editors get the same context and logger but different flags: the CSV editor
			// is passed true, and the XML editor is passed false, null and true.
			CustomCsv_Editor.Initialise(_appContext, _logger, true);
			CustomXml_Editor.Initialise(_appContext, _logger, false, null, true);

			// Applied here during setup and again from the Shown handler.
			SetSplitterDistances();

			// LoadSettings runs only after the grid, combo boxes, KFI selection, menu items and
			// editors are in place. Column widths and restrictions are applied after it.
			LoadSettings();
			FillGroupColumnWidth();
			// ApplyRestrictions comes last, so it acts on controls that have already been filled
			// with the loaded settings.
			ApplyRestrictions();
		}

		/// <summary>
		/// Restores the saved output splitter position. A stored value of -1 or lower leaves the
		/// current distance as it is, while for example 250 sets the distance to 250.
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
